/*
 * Loads board effects from the AssetManager pool, places them on FrontRoot at a cell or point, and
 * gives them back to the pool. Every effect goes through Play. Effects with a positive life are
 * despawned by the pool after that many seconds. Effects with life 0 are despawned by whatever
 * holds them: a tween's end in Fly, a timer in PlayGeneralBlockFXFromPool, or HideBlockChooseFX
 * for the selection marker. AtStart must run first, because cell positions come from the pan
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// The board's effects: FrontRoot lies over the blocks and BackRoot under them. Each effect is
    /// a pooled prefab placed at its cell and given back to the pool when it has played.
    /// </summary>
    public class PuzzleFXManager : MonoBehaviour
    {
        public GameObject FrontRoot;
        public GameObject BackRoot;

        /// <summary>
        /// ScoreFXTime is the score popup's life, CollectTime is the length of a collect flight,
        /// and FlyCharTime is both the life and the rise time of FX_FlyChar.
        /// </summary>
        public float ScoreFXTime = 0.8f;
        public float CollectTime = 0.6f;
        public float FlyCharTime = 0.5f;

        /// <summary>
        /// Set by AtStart. PlayAt and PlayGeneralBlockFXFromPool turn coordinates into positions
        /// through it.
        /// </summary>
        private PuzzlePanScene m_panScene;
        /// <summary>
        /// The one selection marker, if any. It has no life of its own and stays until
        /// HideBlockChooseFX despawns it.
        /// </summary>
        private GameObject m_chooseFX;

        public void AtStart(PuzzlePanScene panScene)
        {
            m_panScene = panScene;
        }

        public void Reset()
        {
            HideBlockChooseFX();
        }

        private GameObject Play(string name, Transform root, Vector3 localPos, float life)
        {
            // A null or empty name loads nothing and returns null.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            GameObject fx = AssetManager.Instance.LoadInstance(name, root, localPos, Vector3.zero, Vector3.one);
            // Only a positive life schedules the despawn. With life 0 the effect stays until the
            // caller despawns it.
            if (fx != null && life > 0)
            {
                AssetManager.Instance.DeSpawn(fx, life);
            }
            return fx;
        }

        private GameObject PlayAt(string name, Coordinate coord, float life)
        {
            // Every cell effect placed this way goes on FrontRoot, at the pan scene's FX position
            // for the coordinate.
            return Play(name, FrontRoot.transform, m_panScene.CoordinateToFXPostion(coord), life);
        }

        /// <summary>
        /// A picture flies from the board to a goal of the top bar, then the callback runs.
        /// </summary>
        private void Fly(Sprite sprite, Vector3 fxPos, Vector3 toWorldPos, Callback callback)
        {
            // Life 0, because the tween's OnComplete despawns it; with CollectTime 0.6 the despawn
            // and the callback run 0.6 seconds after the start.
            GameObject fx = Play("FX_BlockCollect", FrontRoot.transform, fxPos, 0);
            Image image = fx.GetComponent<Image>();
            if (image != null)
            {
                image.sprite = sprite;
            }
            // DOLocalMove works in the parent's local space, so the world target is first
            // converted into FrontRoot's local space.
            Vector3 toPos = FrontRoot.transform.InverseTransformPoint(toWorldPos);
            fx.transform.DOLocalMove(toPos, CollectTime).OnComplete(() =>
            {
                AssetManager.Instance.DeSpawn(fx);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void PlayEliminateFX(BlockEffectData data, Vector3 fxPos)
        {
            // The plain case: no explode effect.
            PlayEliminateFXWithBuff(data, fxPos, false);
        }

        /// <summary>
        /// A buffed block plays its explode effect over the eliminate ones.
        /// </summary>
        public void PlayEliminateFXWithBuff(BlockEffectData data, Vector3 fxPos, bool isBuffEffected)
        {
            if (data == null)
            {
                return;
            }
            // Each name in EliNames plays at the same point. With EliTime 0.3, each is despawned
            // after 0.8 seconds.
            for (int i = 0; i < data.EliNames.Count; i++)
            {
                Play(data.EliNames[i], FrontRoot.transform, fxPos, data.EliTime + 0.5f);
            }
            if (isBuffEffected)
            {
                Play(data.ExplodeName, FrontRoot.transform, fxPos, data.EliTime + 0.5f);
            }
        }

        public void PlaySkillFX(SkillFXArg arg)
        {
            // The effect name is "FX_Skill_" followed by the skill's Method, played at the skill's
            // centre cell for one second.
            PlayAt("FX_Skill_" + arg.Method, arg.Center, 1f);
        }

        public void PlayAddScoreFX(Vector3 worldPos, int score, Coordinate coord)
        {
            // The world point is converted into FrontRoot's local space before placing.
            GameObject fx = Play("FX_Score", FrontRoot.transform, FrontRoot.transform.InverseTransformPoint(worldPos), ScoreFXTime);
            Text text = fx.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = score.ToString();
            }
        }

        public void PlayComboFX(int combo)
        {
            // Combos of 0 or 1 show nothing. A combo of 3 loads "FX_Combo_3" at FrontRoot's origin
            // for one second.
            if (combo > 1)
            {
                Play("FX_Combo_" + combo, FrontRoot.transform, Vector3.zero, 1f);
            }
        }

        public void PlayBlockChooseFX(Coordinate coord)
        {
            // The old marker is removed first, so at most one marker exists.
            HideBlockChooseFX();
            m_chooseFX = PlayAt("FX_BlockChoose", coord, 0);
        }

        public void HideBlockChooseFX()
        {
            // The null check makes repeated calls harmless, and clearing the field keeps the same
            // object from being despawned twice.
            if (m_chooseFX != null)
            {
                AssetManager.Instance.DeSpawn(m_chooseFX);
                m_chooseFX = null;
            }
        }

        public void PlaySwitchFailFX(Coordinate from, Coordinate to)
        {
            // Two separate effects, one on each cell of the failed swap, each lasting half a
            // second.
            PlayAt("FX_SwitchFail", from, 0.5f);
            PlayAt("FX_SwitchFail", to, 0.5f);
        }

        public void PlayCrystalSwitchFX(Coordinate coord)
        {
            PlayAt("FX_CrystalSwitch", coord, 1f);
        }

        public void PlayAppearGrassAction(Coordinate coord, float time)
        {
            PlayAt("FX_MoleGrass", coord, time);
        }

        public void PlayBigBlockGenerateBlock(CoreBigBlock bigBlock)
        {
            PlayAt("FX_BigBlockGenerate", bigBlock.GiftCoord, 1f);
        }

        /// <summary>
        /// A coloured block cleared in play flies up to the characters it powers.
        /// </summary>
        public void PlayFlyCharBlockFX(CoreBlock block)
        {
            GameObject fx = PlayAt("FX_FlyChar", block.Coord, FlyCharTime);
            // Rises 300 local units over FlyCharTime, the same span as its life, so it is
            // despawned as the rise ends.
            fx.transform.DOLocalMoveY(fx.transform.localPosition.y + 300f, FlyCharTime);
        }

        public void CollectBuff(CoreBlockBuff buff, Vector3 fxPos, Vector3 toWorldPos, Callback callback)
        {
            // The buff's picture is looked up by its data Name.
            Fly(SpriteUtility.GetSprite(buff.Data.Name), fxPos, toWorldPos, callback);
        }

        public void CollcetBigBlock(Sprite sprite, Vector3 fxPos, Vector3 toWorldPos, Callback callback)
        {
            Fly(sprite, fxPos, toWorldPos, callback);
        }

        /// <summary>
        /// A cell effect on the given root; the callback gets the effect when it has played.
        /// </summary>
        public void PlayGeneralBlockFXFromPool(Coordinate coord, string name, Transform root, float time, Callback<GameObject> callback)
        {
            // Placed relative to the given root, not FrontRoot: the cell's world position is
            // converted into that root's local space.
            Vector3 pos = root.InverseTransformPoint(m_panScene.CoordinateToWorldPosition(coord));
            GameObject fx = Play(name, root, pos, 0);
            // After the given time the callback receives the effect, then the effect goes back to
            // the pool, so the callback must not keep it.
            UnityTimer.Start(this, time, () =>
            {
                if (callback != null)
                {
                    callback(fx);
                }
                AssetManager.Instance.DeSpawn(fx);
            });
        }
    }
}
