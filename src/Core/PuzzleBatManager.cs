/*
 * Drives the on-screen side of bat turns in a puzzle pan. It reads the flies and moves that the
 * core bat manager has computed, animates them with DOTween, and commits the results to the pan
 * and scene. After a timer it hands control on to the next check node. A fly breaks the fence,
 * adds a NotMatch spawn restriction at that cell and fires a level-fail event; moves end with an
 * angry-bat check and ready the eliminate check. On bat levels the fence switches between normal,
 * broken and re-forming objects, and buying extra moves through the refresh-limit event repairs
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using PelviRio;


namespace Garvibex.Core
{
    public class PuzzleBatManager
    {
        private PuzzlePanScene m_panScene;
        private CoreBatManager m_coreManager;

        /// <summary>
        /// Read once from the pan config. Every fence and event method does nothing when it is
        /// false, so non-bat levels never touch the fence objects.
        /// </summary>
        private bool m_isBatLevel;

        private GameObject m_fenceNormalFx;
        private GameObject m_fenceBreakFx;
        private GameObject m_fenceFormFx;

        #region con/des tructor

        /// <summary>
        /// The fields are set before RegisterEvents and InitBatFence run, because both of them read
        /// m_isBatLevel.
        /// </summary>
        public PuzzleBatManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_coreManager = m_panScene.Pan.BatManager;
            m_isBatLevel = m_panScene.Pan.PanConfig.IsLevelHadBet;

            RegisterEvents();
            InitBatFence();
        }

        #endregion

        #region event

        /// <summary>
        /// Subscribes only on bat levels. UnregisterEvents checks the same flag, so it only
        /// detaches a handler that was attached.
        /// </summary>
        private void RegisterEvents()
        {
            if (m_isBatLevel)
            {
                EventSystem.Instance.RefreshLimitHandler += RefreshLimitEvent;
            }
        }

        public void UnregisterEvents()
        {
            if (m_isBatLevel)
            {
                EventSystem.Instance.RefreshLimitHandler -= RefreshLimitEvent;
            }
        }

        #endregion

        #region public function

        public void Reset()
        {
            if (m_isBatLevel)
            {
                ShowFenceNormal();
            }
        }

        /// <summary>
        /// Shared timings in seconds. m_totalMoveTime is 0.2 + 0.6 = 0.8, the wait before a move
        /// tween plus its length. The timers below add 0.05 s, so their callbacks run after the
        /// tweens finish: 0.45 s for flies and 0.85 s for moves.
        /// </summary>
        private static readonly float m_moveTime = 0.6f;
        private static readonly float m_flyTime = 0.4f;
        private static readonly float m_waitTimeBeforeMove = 0.2f;
        private static readonly float m_totalMoveTime = m_waitTimeBeforeMove + m_moveTime;

        /// <summary>
        /// Delegates entirely to the core bat manager, whose FliedCoords and MovedPairs
        /// PerformBatMove then reads.
        /// </summary>
        public bool CheckBatMove()
        {
            return m_coreManager.CheckMove();
        }

        private void FireLevelFail()
        {
            LevelFailArg failArg = new LevelFailArg();
            failArg.failReason = LevelFailReasonType.BatFly;
            EventSystem.Instance.FireLevelFailEvent(this, failArg);
        }

        /// <summary>
        /// Flies take priority: if any bat flies, the moved pairs of that turn are not animated.
        /// The node is ended only from a timer callback, and only if something was actually
        /// animated.
        /// </summary>
        public void PerformBatMove(CheckNode node)
        {
            bool hasSingleBatFly = false;
            bool hasSingleBatMove = false;

            if (m_coreManager.FliedCoords.Count > 0)
            {
                // Walks a snapshot of FliedCoords. After each fly, a NotMatch spawn restriction is
                // set on the cell the bat leaves.
                List<Coordinate> flyCoordList = new List<Coordinate>(m_coreManager.FliedCoords);
                for (int i = 0; i < flyCoordList.Count; i++)
                {
                    var coord = flyCoordList[i];
                    PerformSingleBatFly(coord);
                    var arg = new SpawnRestrictArg(SpawnRestrictType.NotMatch);
                    m_panScene.Pan.Spawner.AddSpawnRestriction(coord, arg);
                }

                // The fence is broken once for the whole batch of flies, not once per bat.
                ShowFenceBreak();
                hasSingleBatFly = true;
            }
            else if (m_coreManager.MovedPairs.Count > 0)
            {
                foreach(var pair in m_coreManager.MovedPairs)
                {
                    // MovedPairs is keyed by destination and holds the source as its value. A pair
                    // whose source cell is empty in the pan is skipped and does not set
                    // hasSingleBatMove.
                    var fromCoord = pair.Value;
                    var toCoord = pair.Key;
                    if (m_panScene.Pan[fromCoord] != null)
                    {
                        PerformSingleBatMove(fromCoord, toCoord);
                        hasSingleBatMove = true;
                    }
                }
            }
            else
            {
                // When both lists are empty, an error is logged and no timer starts below, so
                // node.SetEnd is not called on this path.
                Debug.LogError("PerformBatMove: shouldn't be here");
            }

            // The core state is cleared right away. The running tweens and callbacks have already
            // captured the coordinates and wrappers they need.
            m_coreManager.Clear();

            if (hasSingleBatFly)
            {
                // Fly path: after 0.4 + 0.05 = 0.45 s the node ends, the fall check is made ready,
                // and the level fails with reason BatFly.
                UnityTimer.Instance.StartTimer(m_flyTime + 0.05f,
                                               () => {
                                                        node.SetEnd();
                                                        m_panScene.CheckNodes[CheckTag.FallCheck].SetReady(true);
                                                        FireLevelFail();
                                                     });
            }
            else if(hasSingleBatMove)
            {
                // Move path: after 0.85 s the tweens have placed the wrappers at their
                // destinations, so CheckAngryBat finds each bat at its new coordinate.
                UnityTimer.Instance.StartTimer(m_totalMoveTime + 0.05f,
                                               () =>{
                                                        CheckAngryBat();
                                                        node.SetEnd();
                                                        m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(true);
                                                    });
            }
        }

        #endregion

        /// <summary>
        /// Flies a bat one row up (y + 1) on a linear 0.4 s move. moveTime = 0.8 × 0.4 = 0.32 and
        /// fadeTime = 0.08, so the fade to alpha 0.1 is inserted at 0.08 s and lasts 0.08 s. When
        /// the sequence completes, the wrapper and its block are removed from the scene.
        /// </summary>
        private void PerformSingleBatFly(Coordinate coord)
        {
            PuzzleBlockBatWrapper fromWrapper = m_panScene[coord] as PuzzleBlockBatWrapper;
            Coordinate toCoord = new Coordinate(coord.x, coord.y + 1);
            Vector2 toPos = CoreUtility.CoordinateToPosition(toCoord);

            fromWrapper.SetFly();

            float moveTime = 0.8f * m_flyTime;
            float fadeTime = m_flyTime - moveTime;

            Sequence seq = DOTween.Sequence();
            Tweener moveTween = fromWrapper.transform.DOLocalMove(toPos, m_flyTime).SetEase(Ease.Linear);
            seq.Insert(0, moveTween);
            Tweener fadeTween = fromWrapper.Image.DOFade(0.1f, fadeTime);
            seq.Insert(fadeTime, fadeTween);

            seq.OnComplete(() => {
                // Restores full opacity before removal, undoing the fade.
                fromWrapper.Image.color = Color.white;
                m_panScene.RemoveWrapperAndBlock(coord);
            });
        }

        /// <summary>
        /// Slides the source wrapper onto the destination wrapper's local position, so toCoord must
        /// hold a wrapper. Only a bat source gets SetMove and the trail effect; other blocks just
        /// slide. The tween starts after 0.2 s and lasts 0.6 s. The block and wrapper are
        /// registered at toCoord only on completion.
        /// </summary>
        private void PerformSingleBatMove(Coordinate fromCoord, Coordinate toCoord)
        {
            PuzzleBlockWrapper fromWrapper = m_panScene[fromCoord];
            PuzzleBlockWrapper toWrapper = m_panScene[toCoord];

            if (CoreDefine.IsBat(fromWrapper.Block.ID))
            {
                PuzzleBlockBatWrapper batWrapper = fromWrapper as PuzzleBlockBatWrapper;
                batWrapper.SetMove();
                PlayMoveFx(fromCoord, toCoord);
            }

            Sequence seq = DOTween.Sequence();
            Tweener moveTween = fromWrapper.transform.DOLocalMove(toWrapper.transform.localPosition, m_moveTime).SetEase(Ease.Linear);
            seq.Insert(m_waitTimeBeforeMove, moveTween);
            seq.OnComplete(() => {
                m_panScene.Pan.PlaceBlock(fromWrapper.Block, toCoord);
                m_panScene.PlaceWrapper(fromWrapper, toCoord);
            });
        }

        /// <summary>
        /// Places the trail effect midway between the two world positions and scales its Y and Z by
        /// the row difference. For example, a move from y = 3 to y = 5 gives scale (1, 2, 2); a
        /// downward move gives a negative scale, and a move within one row gives 0. The effect is
        /// despawned after 0.8 s, the length of the move.
        /// </summary>
        private void PlayMoveFx(Coordinate from, Coordinate to)
        {
            Vector3 fromPos = m_panScene.CoordinateToWorldPosition(from);
            Vector3 toPos = m_panScene.CoordinateToWorldPosition(to);
            GameObject fxObj = AssetManager.Instance.LoadInstance("FX_Block_Bat_Fly", 
                                                        m_panScene.FXManager.FrontRoot.transform, 
                                                        Vector3.zero, 
                                                        Vector3.zero, 
                                                        Vector3.one);
            fxObj.transform.position = (fromPos + toPos) * 0.5f;
            float scaleY = to.y - from.y;
            fxObj.transform.localScale = new Vector3(1f, scaleY, scaleY);
            AssetManager.Instance.DeSpawn(fxObj, m_totalMoveTime);
        }

        /// <summary>
        /// Looks up the wrapper at each core bat block's current coordinate. A cell that holds no
        /// bat wrapper is logged as an error and skipped.
        /// </summary>
        private void CheckAngryBat()
        {
            for (int i = 0; i < m_coreManager.BatBlocks.Count; i++)
            {
                CoreBlock batBlock = m_coreManager.BatBlocks[i];
                PuzzleBlockBatWrapper wrapper = m_panScene[batBlock.Coord] as PuzzleBlockBatWrapper;
                if (wrapper != null)
                {
                    wrapper.CheckAngry();
                }
                else
                {
                    Debug.LogError("shouldn't be here");
                }
            }
        }

        #region Fence

        /// <summary>
        /// Only a refresh that reports BuyAddMove repairs the fence; other limit refreshes are
        /// ignored.
        /// </summary>
        private void RefreshLimitEvent(object obj, RefreshLimitArg arg)
        {
            if (arg.BuyAddMove)
            {
                FenceRepaired();
            }
        }

        private void FenceRepaired()
        {
            AudioManager.Instance.Play(AudioType.Audio_BatRailRepaired);
            ShowFenceForm();
        }

        /// <summary>
        /// On bat levels, takes the three fence objects from the scene. On other levels, destroys
        /// the fence root if there is one and clears the scene's reference to it.
        /// </summary>
        private void InitBatFence()
        {
            if (m_isBatLevel)
            {
                m_fenceNormalFx = m_panScene.BatFenceNormal;
                m_fenceBreakFx = m_panScene.BatFenceBreak;
                m_fenceFormFx = m_panScene.BatFenceForm;

                // The cast throws if the normal fence's parent is not a RectTransform.
                RectTransform panel = (RectTransform)m_fenceNormalFx.transform.parent;
                if (panel)
                {
                    //解决UI平铺问题
                    float factorX = Screen.width / 640f;
                    // factorX = (width / 640) × (1136 / height). A 640×1136 screen gives exactly 1
                    // and is left alone. A 750×1334 screen gives 1.171875 × 0.8516 ≈ 0.998, so the
                    // panel is resized to the screen width and 100 high, and scaled on X by that
                    // factor.
                    factorX *= 1136f / Screen.height;
                    if (factorX != 1)
                    {
                        panel.sizeDelta = new Vector2(Screen.width, 100);
                        panel.localScale = new Vector3(factorX, 1);
                    }
                }

                ShowFenceNormal();
            }
            else if (m_panScene.BatFenceRoot != null)
            {
                Object.Destroy(m_panScene.BatFenceRoot);
                m_panScene.BatFenceRoot = null;
            }
        }

        /// <summary>
        /// Each Show method activates exactly one of the three fence objects.
        /// </summary>
        private void ShowFenceNormal()
        {
            if (m_isBatLevel)
            {
                m_fenceNormalFx.SetActive(true);
                m_fenceBreakFx.SetActive(false);
                m_fenceFormFx.SetActive(false);
            }
        }

        private void ShowFenceBreak()
        {
            if (m_isBatLevel)
            {
                m_fenceNormalFx.SetActive(false);
                m_fenceBreakFx.SetActive(true);
                m_fenceFormFx.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the forming fence, then switches to the normal fence after 2 s. The timer fires
        /// even if another fence state was set in between.
        /// </summary>
        private void ShowFenceForm()
        {
            if (m_isBatLevel)
            {
                m_fenceNormalFx.SetActive(false);
                m_fenceBreakFx.SetActive(false);
                m_fenceFormFx.SetActive(true);
                UnityTimer.Instance.StartTimer(2,
                                                () => {
                                                        m_fenceNormalFx.SetActive(true);
                                                        m_fenceFormFx.SetActive(false);
                                                      });
            }
        }

        #endregion
    }
}
