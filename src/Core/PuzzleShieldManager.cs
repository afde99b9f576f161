/*
 * Plays the shield absorb visuals after an elimination. A shield type qualifies when it still has
 * blocks in the core shield manager and its mapped block id was counted in the given
 * CoreBlockCounter. For each such type, copies of eliminated blocks with the matching match type
 * fly toward the first shield block, and that shield then shows a coloured shine FX. m_shieldTime
 * sets the flight, the shine and the image hiding, so all three last equally long.
 */
using PelviRio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class PuzzleShieldManager
    {
        public const float m_shieldTime = 0.8f;

        private PuzzlePanScene m_panScene;
        private CoreShieldManager m_coreShieldManager;
        /// <summary>
        /// Shine FX names are keyed by match type; a shield block of any other match type throws at
        /// the lookup.
        /// </summary>
        private Dictionary<MatchType, string> m_matchStringList = new Dictionary<MatchType, string>();

        public PuzzleShieldManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_coreShieldManager = pan.Pan.ShieldManager;
            initMatchStringList();
        }

        private void initMatchStringList()
        {
            m_matchStringList.Add(MatchType.Warrior, "FX_Shield_Absorb_Green");
            m_matchStringList.Add(MatchType.Sniper, "FX_Shield_Absorb_Yellow");
            m_matchStringList.Add(MatchType.Wizard, "FX_Shield_Absorb_White");
            m_matchStringList.Add(MatchType.Healer, "FX_Shield_Absorb_Blue");
            m_matchStringList.Add(MatchType.Supporter, "FX_Shield_Absorb_Red");
            m_matchStringList.Add(MatchType.Assassin, "FX_Shield_Absorb_Black");
        }

        public void CheckPlayShieldEffect(CoreBlockCounter counter)
        {
            if (counter != null && m_coreShieldManager.ShieldDict.Count > 0)
            {
                foreach (var pair in m_coreShieldManager.ShieldDict)
                {
                    if (pair.Value.Count > 0)
                    {
                        var type = pair.Key;
                        var blocks = pair.Value;

                        var blockId = CoreDefine.GetIdFromType(type);
                        if (blockId > 0)
                        {
                            // Example: if TotalCounter holds 12 for blockId, the effect plays once
                            // for this shield type, on blocks[0] only.
                            if (counter.TotalCounter.ContainsKey(blockId))
                            {
                                var curCount = counter.TotalCounter[blockId];
                                if (curCount > 0)
                                {
                                    var firstBlock = blocks[0];
                                    var node = m_panScene[firstBlock.Coord];
                                    // The shine waits for the shortest flight delay returned here.
                                    var delay = PlayAbsorbBlockEffect(node);
                                    PlayShieldShineEffect(node, delay);
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool IsBlockedByShield(int id)
        {
            return m_coreShieldManager.IsBlockedByShield(id);
        }

        private void PlayShieldShineEffect(PuzzleBlockWrapper node, float delay)
        {
            var block = node.Block;

            var call = new PelviRio.Callback(() =>
            {
                var type = block.Data.MatchData.MatchType;
                var fxName = m_matchStringList[type];
                var shield = Singleton<AssetManager>.Instance.LoadInstance(fxName, block.Wrapper.transform, Vector3.zero, Vector3.zero, Vector3.one);
                // The block image is hidden while the shine FX plays. After m_shieldTime the FX is
                // despawned and the image is shown again.
                block.Wrapper.Image.enabled = false;
                Singleton<AssetManager>.Instance.DeSpawn(shield, m_shieldTime);
                Singleton<UnityTimer>.Instance.StartTimer(m_shieldTime, () =>
                {
                    block.Wrapper.Image.enabled = true;
                });
            });

            // A zero or negative delay runs the effect at once instead of through the timer.
            if (delay > 0)
            {
                Singleton<UnityTimer>.Instance.StartTimer(delay, call);
            }
            else
            {
                call();
            }
        }

        /// <summary>
        /// Walks every eliminated cell of every eliminate unit and keeps those whose block match
        /// type equals the shield's. It starts a flying copy for each and returns the smallest of
        /// their delays, or 0 when none qualify. A delay comes from GetOffsetDelay only for cells
        /// eliminated through a trigger method. Example: delays of 0.4, 0 and 0.25 return 0.
        /// </summary>
        private float PlayAbsorbBlockEffect(PuzzleBlockWrapper node)
        {
            var delayList = new List<float>();
            var eliminateUnits = m_panScene.Pan.EliminateUnits;
            for (int i = 0; i < eliminateUnits.Count; ++i)
            {
                var unit = eliminateUnits[i];
                var target = unit.EliTarget;

                foreach (var kvp in target.EliminatedInfos)
                {
                    var coord = kvp.Key;
                    var info = kvp.Value;

                    var method = FindBlockMethods.None;
                    if (info.TriggerInfo != null)
                    {
                        method = info.TriggerInfo.Method;
                    }

                    var block = info.GetBlock();
                    if (block != null)
                    {
                        var thatNode = m_panScene[coord];
                        var matchType = CoreDefine.ShieldTypeToMatchType(node.Block.Type);
                        var thatType = thatNode.Block.Data.MatchData.MatchType;

                        if (matchType == thatType)
                        {
                            var thatDelay = 0f;
                            if (method != FindBlockMethods.None)
                            {
                                thatDelay = m_panScene.GetOffsetDelay(method, 0);
                            }
                            delayList.Add(thatDelay);

                            PlaySingleFlyBlockEffect(thatNode, node, thatDelay);
                        }
                    }
                }
            }

            var resultDelay = 0f;
            if (delayList.Count > 0)
            {
                delayList.Sort();
                resultDelay = delayList[0];
            }

            return resultDelay;
        }

        private void PlaySingleFlyBlockEffect(PuzzleBlockWrapper fromNode, PuzzleBlockWrapper toNode, float delay)
        {
            // The coordinates are read when the flight is scheduled, not when a delayed callback
            // runs.
            Coordinate fromCoord = fromNode.Block.Coord;
            Coordinate toCoord = toNode.Block.Coord;
            var call = new PelviRio.Callback(() =>
            {
                // Unity's null comparison also catches a wrapper destroyed during the delay.
                if (fromNode == null)
                {
                    return;
                }
                // A clone of the block's object flies on the front FX root, so the real cell is
                // untouched; its scale is reset after reparenting.
                var newObj = GameObject.Instantiate(fromNode.gameObject) as GameObject;
                var fromPoint = m_panScene.CoordinateToWorldPosition(fromCoord);
                newObj.transform.SetParent(m_panScene.FXManager.FrontRoot.transform);
                newObj.transform.localScale = Vector3.one;
                newObj.transform.position = fromPoint;

                var toPoint = m_panScene.CoordinateToWorldPosition(toCoord);
                var path = TweenUtility.GetBezierMovePath(fromPoint, toPoint, true);

                var seq = DOTween.Sequence();

                // The clone follows a Bezier-derived path while shrinking to 0.2 over the same
                // time, and it is destroyed when the path ends.
                var tween1 = newObj.transform.DOPath(path, m_shieldTime, PathType.CatmullRom, PathMode.Full3D).OnComplete(() =>
                {
                    GameObject.Destroy(newObj);
                });
                var tween2 = newObj.transform.DOScale(0.2f, m_shieldTime);

                seq.Append(tween1).Join(tween2);
            });

            if (delay > 0)
            {
                Singleton<UnityTimer>.Instance.StartTimer(delay, call);
            }
            else
            {
                call();
            }
        }
    }
}
