/*
 * MonoBehaviour view of one CoreBlock on the puzzle board. Instantiate loads a block's prefab, and
 * Init links the wrapper and the block both ways and parents the wrapper under the scene's
 * MoveBlock root. Refresh then syncs sprite, mask, life countdown, buff overlay, combo swell and
 * emotion animation from the block's current data. Pointer down, up, click and drag go to the
 * scene as pick, unpick, click and swap requests unless clicks are disabled. Remove undoes the
 * link and hands the object back to the asset manager, either at once or later through the blocks
 * manager's removal list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

using PelviRio;
using System;


namespace Garvibex.Core
{
	public class PuzzleBlockWrapper : MonoBehaviour, IPointerClickHandler ,IDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// Set to false in Init and Remove; nothing here sets it to true.
		/// </summary>
		public bool IsActive;
        public CoreBlock m_block = null;

        public GameObject m_buff = null;
        public Animator m_emotionAnimator = null;

        public Image m_image = null;
		public Image m_maskImage = null;
		public Image m_subImage = null;

        protected PuzzlePanScene m_panScene = null;
        protected Timer m_timer = null;
        /// <summary>
        /// Scene grid coordinate, set only through SetCoord and Coordinate.Default until then. It
        /// is separate from BlockCoord, which reads the block.
        /// </summary>
        protected Coordinate m_coord = Coordinate.Default;

        /// <summary>
        /// Whether the combo swell loop is running, and the scale that StopExplodeSwellAction
        /// restores.
        /// </summary>
        private bool m_isSwelling = false;
        private Vector3 m_originalScale;

        #region properties

        public CoreBlock Block
        {
            get { return m_block; }
        }

        /// <summary>
        /// Returns Coordinate.Default when no block is attached, for example after Remove.
        /// </summary>
        public Coordinate BlockCoord
        {
            get
            {
                return m_block != null ? m_block.Coord : Coordinate.Default;
            }
        }

		public Coordinate Coord
		{
			get { return m_coord; }
		}

		public Image Image
		{
			get { return m_image; }
		}

        /// <summary>
        /// Cuts the name at the first " (" found by ordinal search, so "Name (2)" becomes "Name". A
        /// name without " (" is returned unchanged.
        /// </summary>
        public string PrefabName
        {
            get
            {
                string prefabName = this.transform.name;
                int bracketIndex = prefabName.IndexOf(" (", StringComparison.Ordinal);
                if (bracketIndex > -1)
                {
                    prefabName = prefabName.Substring(0, bracketIndex);
                }
                return prefabName;
            }
        }

        #endregion

        #region static functions

        /// <summary>
        /// Returns null for a missing block, ID 0, or a prefab without the expected component. A
        /// block that already has a wrapper gets that wrapper back with an error logged, so one
        /// block never gets a second wrapper. Blank-block IDs look up PuzzleBlockBlankWrapper. The
        /// first build in a pan refreshes without animation.
        /// </summary>
        public static PuzzleBlockWrapper Instantiate(BlockWrapperInitArg arg)
        {
            if (arg.Block == null || arg.Block.ID == 0)
            {
                return null;
            }
            if (arg.Block.Wrapper != null)
            {
                GameDebug.LogError("Exist block wrapper :" + arg.Coord.ToString());
                return arg.Block.Wrapper;
            }

            GameObject go = AssetManager.Instance.LoadInstance(arg.Block.Data.Prefab);
            PuzzleBlockWrapper wrapper = null;
            if (CoreDefine.IsBlankBlock(arg.Block.ID))
            {
                wrapper = go.GetComponent<PuzzleBlockBlankWrapper>();
            }
            else
            {
                wrapper = go.GetComponent<PuzzleBlockWrapper>();
            }
            if (wrapper == null)
            {
                GameDebug.LogError("Wrapper not found : " + arg.Block.Data.Prefab);
                return null;
            }
            // Resets the transform before Init. Init reparents the wrapper and, when InitTrans is
            // set, moves it to the block's position.
            wrapper.transform.localPosition = Vector3.zero;
            wrapper.transform.localScale = Vector3.one;
            wrapper.Init(arg);
            if (wrapper.Image != null) wrapper.Image.enabled = true;

            if (arg.isFirstInPan)
            {
                wrapper.Refresh(true);
            }
            else
            {
                wrapper.Refresh();
            }
            
            return wrapper;
        }
        
        #endregion

        protected virtual void Init(BlockWrapperInitArg arg)
        {
		    IsActive = false;
            m_block = arg.Block;
            m_block.SetWrapper(this);
            m_panScene = arg.PanScene;
		    m_coord = Coordinate.Default;
            // The current scale becomes the base that the swell loop grows from and later
            // restores.
            m_originalScale = transform.localScale;
            m_buff = null;

            CoreUtility.AddChild(m_panScene.moveVars.MoveBlock, transform);
            if (arg.InitTrans)
            {
                transform.localPosition = m_block.Position;
            }

            // Each Init makes a new Timer, so events queued on an earlier Timer are no longer
            // ticked by Update.
            m_timer = new Timer();
        }


        #region public functions

        /// <summary>
        /// Logs and returns when no block is attached. The sprite is fetched only when its name
        /// differs from the block's Name. The swell check runs only on wrappers with a main image.
        /// An empty mask name leaves the mask image as it is. Animation checks are skipped when
        /// isIgnoreAnim is true.
        /// </summary>
        public virtual void Refresh(bool isIgnoreAnim = false)
        {
            if (m_block == null)
            {
                Debug.LogError("Error: m_block is null in Wrapper");
                return;
            }

			if (m_image != null)
			{
                string imageName = m_block.Name;
				if (!string.IsNullOrEmpty(imageName) &&
					(m_image.sprite == null || !m_image.sprite.name.Equals(imageName))) 
				{
					m_image.sprite = SpriteUtility.GetSprite(imageName);
                    m_image.enabled = true;
				}
                CheckRefreshExplodeSwellAction();
			}

			if (m_maskImage != null)
			{
                string maskName = m_block.Data.MaskName;
				if (!string.IsNullOrEmpty(maskName)) {
                    if (!m_maskImage.enabled) m_maskImage.enabled = true;
					m_maskImage.sprite = SpriteUtility.GetSprite(maskName);
				}
			}

            CheckLifeCD();
            CheckBuff();

            if (!isIgnoreAnim)
            {
                CheckAnimation();
            }
        }

        public void RefreshPosition()
        {
            transform.localPosition = m_block.Position;
        }

        #region Explode Swell Action

        private void PlayExplodeSwellAction()
        {
            m_isSwelling = true;
            m_originalScale = transform.localScale;
            // Loops forever between the base scale and 110% of it, for example 1 to 1.1 in 0.3 s
            // and back.
            Vector3 scale = m_originalScale * 1.1f;
            transform.DOScale(scale, 0.3f).SetLoops(-1, LoopType.Yoyo);
        }

        private void StopExplodeSwellAction()
        {
            m_isSwelling = false;
            // DOKill(true) completes and kills every tween on the transform, and then the base
            // scale is restored.
            transform.DOKill(true);
            transform.localScale = m_originalScale;
        }

        /// <summary>
        /// Toggles the swell only when combo membership changes, so repeated Refresh calls do not
        /// stack tweens.
        /// </summary>
        public void CheckRefreshExplodeSwellAction()
        {
            bool isInComboBlock = m_panScene.Pan.ExplodeManager.IsInComboBlocks(Block);
            if (isInComboBlock && !m_isSwelling)
            {
                PlayExplodeSwellAction();
            }
            else if (!isInComboBlock && m_isSwelling)
            {
                StopExplodeSwellAction();
            }
        }

        #endregion

        /// <summary>
        /// 播放动画间隔.
        /// </summary>

        private void PlayInitAnimationDelay()
        {
            // Runs only when no animator exists yet. The random delay of 1 to 3.5 s means blocks
            // refreshed together start at different times.
            if (m_emotionAnimator == null)
            {
                float deltaTime = UnityEngine.Random.Range(1.0f, 3.5f);
                UnityTimer.Start(this, deltaTime, new Callback(PlayInitAnimation));
            }
        }

        /// <summary>
        /// Playing None still creates the animator through InitAnimator, then hides it and shows
        /// the image. The method is virtual, so subclasses can change it.
        /// </summary>
        protected virtual void PlayInitAnimation()
        {
            if (m_emotionAnimator == null)
            {
                this.PlayEmotion(EmotionType.None);
            }
        }

        /// <summary>
        /// A LifeCD of zero leaves the text untouched. Any other value is written to the Text on a
        /// child named "LifeCD", which must exist.
        /// </summary>
        public void CheckLifeCD()
        {
            if (this.Block.LifeCD != 0)
            {
                Text textcd = this.transform.FindChild("LifeCD").GetComponent<Text>();
                textcd.text = this.Block.LifeCD.ToString();
            }
        }

        /// <summary>
        /// The buff overlay is loaded once and reused on later refreshes. Its image is hidden only
        /// for block ID 140111 at Life 2. When the block is no longer buff-effected, the overlay is
        /// removed.
        /// </summary>
        public void CheckBuff()
        {
            if (this.m_block == null)
            {
                return;
            }

            if (this.m_block.IsBuffEffected)
            {
                if (m_buff == null)
                {
                    var buffName = m_block.BuffData.Name;
                    m_buff = AssetManager.Instance.LoadInstance(m_block.BuffData.Prefab, transform);
                    m_buff.GetComponent<Image>().sprite = SpriteUtility.GetSprite(buffName);
                }

                m_buff.GetComponent<Image>().enabled = !(m_block.ID == 140111 && m_block.Life == 2);
            }
            else
            {
                RemoveBuff();
            }
        }

        public void RemoveBuff()
        {
            if (m_buff != null)
            {
                // Re-enables the overlay image before handing it back, since CheckBuff may have
                // hidden it.
                m_buff.GetComponent<Image>().enabled = true;
                AssetManager.Instance.DeSpawn(m_buff);
                m_buff = null;
            }
        }

        /// <summary>
        /// An existing animator is kept when its name equals AniName. It is removed when the block
        /// cannot emote or has no AniName, and in that case nothing new is scheduled. When the
        /// names differ, it is removed and a new delayed animation is scheduled. Crystal blocks
        /// never get the delayed animation.
        /// </summary>
        public void CheckAnimation()
        {
            if (m_emotionAnimator != null)
            {
                if (!m_block.Data.CanPlayEmotion
                    || string.IsNullOrEmpty(m_block.Data.AniName))
                {
                    RemoveAnimator(false);
                    return;
                }
                else if (m_block.Data.AniName != m_emotionAnimator.name)
                {
                    RemoveAnimator(false);
                }
                else
                {
                    return;
                }
            }

            if (!CoreDefine.IsCrystal(m_block.ID))
            {
                //满足条件的播放表情（包括子类）
                PlayInitAnimationDelay();
            }
        }

        /// <summary>
        /// Reschedules itself every 4 s on m_timer, so the hint repeats until UnHint removes the
        /// event.
        /// </summary>
        public void Hint()
        {
            PlayEmotion(EmotionType.Emotion_Hint);
            m_timer.AddTimerEvent(4f, Hint);
        }

        public void UnHint()
        {
            PlayEmotion(EmotionType.None);
            m_timer.RemoveTimerEvent(Hint);
        }

		public void Pick()
		{
			// Scales to a fixed 1.2; UnPick goes back to Vector3.one rather than to the stored
			// base scale.
			this.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            m_block.Pick();
		}

		public void UnPick()
		{
			this.transform.localScale = Vector3.one;
            m_block.UnPick();
		}

        public virtual void SetCoord(Coordinate coord)
        {
            m_coord = coord;
        }

        /// <summary>
        /// With a block attached, it unpicks, drops buff, animator and timer events, and unlinks
        /// the block. Then it either despawns at once, or hides the object, despawns it with the
        /// 1.1 and 0.4 arguments, and adds it to the blocks manager's removal list. Without a
        /// block, the GameObject is destroyed instead of despawned.
        /// </summary>
        public virtual void Remove(bool shouldImmediately = true)
        {
		    this.IsActive = false;
            if (m_block != null)
            {
			    UnPick();
			    RemoveBuff();
                RemoveAnimator(shouldImmediately);
                m_timer.RemoveAllTimerEvent();
                this.DOKill(true);
                m_coord = Coordinate.Default;
                m_block.SetWrapper(null);
                m_block = null;
                if (shouldImmediately)
                {
 				    AssetManager.Instance.DeSpawn(this.gameObject);
                }
                else
                {
                    this.gameObject.SetActive(false);
                    AssetManager.Instance.DeSpawn(this.gameObject, 1.1f, 0.4f);
                    m_panScene.BlocksManager.AddRemoveWrapperList(this);
                }
            }
            else
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Creates the animator once from AniName as the first child, so it is drawn behind the
        /// wrapper's later UI siblings.
        /// </summary>
        public void InitAnimator()
        {
            if (m_emotionAnimator == null)
            {
                GameObject fxObj = AssetManager.Instance.LoadInstance(m_block.Data.AniName,
                                                                                    transform,
                                                                                    Vector3.zero,
                                                                                    Vector3.zero,
                                                                                    new Vector3(1, 1, 1));
                fxObj.transform.SetSiblingIndex(0);
                m_emotionAnimator = fxObj.GetComponent<Animator>();
            }
        }

        /// <summary>
        /// Does nothing for a missing block, an empty AniName, or CanPlayEmotion false. None hides
        /// the animator and shows the image. Any other type plays the state named after the enum
        /// value and hides the image.
        /// </summary>
        public void PlayEmotion(EmotionType type)
        {
            if (m_block == null
                || string.IsNullOrEmpty(m_block.Data.AniName)
                || m_block.Data.CanPlayEmotion == false)
            {
                return;
            }

            if (type != EmotionType.None)
            {
                InitAnimator();
                m_emotionAnimator.gameObject.SetActive(true);
                m_emotionAnimator.Play(type.ToString());
                if (m_image != null)
                {
                    m_image.enabled = false;
                }
            }
            else
            {
                InitAnimator();
                HideAnim();
            }
        }

        /// <summary>
        /// Unlike the enum overload, it skips the block and CanPlayEmotion checks and only requires
        /// a non-empty name.
        /// </summary>
        public void PlayEmotion(string animName)
        {
            if (string.IsNullOrEmpty(animName))
            {
                return;
            }

            InitAnimator();
            m_emotionAnimator.gameObject.SetActive(true);
            m_emotionAnimator.Play(animName);
            if (m_image != null)
            {
                m_image.enabled = false;
            }
        }

        public void HideAnim()
        {
            if (m_image != null && m_emotionAnimator != null)
            {
                m_emotionAnimator.gameObject.SetActive(false);
                m_image.enabled = true;
            }
        }

        /// <summary>
        /// Stops coroutines first. The animator is kept for blocks where CoreDefine.IsFive is true.
        /// When it is removed, the main image is shown again.
        /// </summary>
        public void RemoveAnimator(bool shouldImmediately)
        {
            StopAllCoroutines();
            if (m_emotionAnimator != null
                && (m_block == null || !CoreDefine.IsFive(m_block.ID)))
            {
                if (shouldImmediately)
                {
                    AssetManager.Instance.DeSpawn(m_emotionAnimator.gameObject);
                }
                else
                {
                    AssetManager.Instance.DeSpawn(m_emotionAnimator.gameObject, 0, 1);
                }
                m_emotionAnimator = null;
                if (m_image != null)
                {
                    m_image.enabled = true;
                }
            }
        }

        /// <summary>
        /// Ticks this wrapper's Timer every frame, which drives the repeating hint.
        /// </summary>
        public void Update()
        {
            if (m_timer != null)
            {
                m_timer.Update();
            }
        }

        #endregion

        #region IPointer

        /// <summary>
        /// Each pointer callback is ignored while the scene has clicks disabled.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.Pick(m_block);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.UnPick();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.Click(m_block);
            }
        }

        #endregion

        /// <summary>
        /// Acts only while the block is picked. The axis with the larger drag wins, and ties go
        /// vertical. For example, a drag of (30, -10) targets one cell right, and (5, 5) targets
        /// one cell up. TrySwitch is called on every drag event.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
		{
            if (m_block == null || m_panScene.IsClickDisabled)
            {
                return;
            }
            
            if (m_block.IsPicked)
			{
				Vector3 from = (Vector3)eventData.pressPosition;
				Vector3 to = (Vector3)eventData.position;
				Vector3 dir = to - from;
				Coordinate target = m_block.Coord;
				if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
				{
					if (dir.x > 0.0f)
					{
						target = target + new Coordinate(1, 0);
					}
					else
					{
						target = target + new Coordinate(-1, 0);
					}
				}
				else
				{
					if (dir.y > 0.0f)
					{
						target = target + new Coordinate(0, 1);
					}
					else
					{
						target = target + new Coordinate(0, -1);
					}
				}
				m_panScene.TrySwitch(target);
			}
		}

        public void ChooseBlock()
        {
            // Swaps in the ChooseFX sprite when it has one and it is not already shown.
            // UnChooseBlock restores the sprite from Data.Name.
            string chooseFxName = BlockInstanceDataManager.Instance.GetData(this.Block.ID).ChooseFX;

            if (m_image != null && !string.IsNullOrEmpty(chooseFxName))
            {
                if (m_image.sprite == null || !m_image.sprite.name.Equals(chooseFxName))
                {
                    m_image.sprite = SpriteUtility.GetSprite(chooseFxName);
                    m_image.enabled = true;
                }
            }
        }

        public void UnChooseBlock()
        {
            string blockSpriteName = m_block.Data.Name;

            if (m_image != null)
            {
                m_image.sprite = SpriteUtility.GetSprite(blockSpriteName);
            }
        }

        /// <summary>
        /// Uses the block's FallFx sprite during the fall. EndFallAction restores the Data.Name
        /// sprite and snaps the wrapper to the block's position.
        /// </summary>
        public void StartFallAction()
        {
            if (m_image != null)
            {
                string fallFxName = BlockInstanceDataManager.Instance.GetData(this.Block.ID).FallFx;
                if (!string.IsNullOrEmpty(fallFxName))
                {
                    if (m_image.sprite == null || !m_image.sprite.name.Equals(fallFxName))
                    {
                        m_image.sprite = SpriteUtility.GetSprite(fallFxName);
                        m_image.enabled = true;
                    }
                }
            }
        }

        public virtual void EndFallAction()
        {
            if (m_image != null)
            {
                string blockSpriteName = m_block.Data.Name;
                if (!string.IsNullOrEmpty(blockSpriteName))
                {
                    if (m_image.sprite == null || !m_image.sprite.name.Equals(blockSpriteName))
                    {
                        m_image.sprite = SpriteUtility.GetSprite(blockSpriteName);
                    }
                }
            }

            RefreshPosition();
        }

        #region public functions

        /// <summary>
        /// SetParent keeps the world position by default, so the wrapper stays where it is on
        /// screen.
        /// </summary>
        public void MoveToFrontRoot()
        {
            transform.SetParent(m_panScene.FXManager.FrontRoot.transform);
        }

        #endregion
    }
}
