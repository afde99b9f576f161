/*
 * Drives the "new" marker on a UI object, which has three states: no marker, a point marker or an
 * effect marker. A Single item follows one NewMaskType; a Multi item combines several, with the
 * effect marker outranking the point marker. The state is computed from GameUIManager on Start and
 * when the app resumes, and is updated step by step from RefreshNewMask events. SetNewMask changes
 * the object only when the new state differs from m_NowHadNewMask.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class NewMaskItem : MonoBehaviour
    {
        public NewMaskItemType m_Type;
        public NewMaskType m_SignType;
        /// <summary>
        /// Types watched when m_Type is Multi; ignored for Single.
        /// </summary>
        public List<NewMaskType> m_MultiType = new List<NewMaskType>();
        /// <summary>
        /// Last state applied, used to skip repeat work and to merge Multi events.
        /// </summary>
        private NewMaskShowType m_NowHadNewMask;

        void Start()
        {
            RefreshNewMask();
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        /// <summary>
        /// Recomputes the state from scratch when the app resumes.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                RefreshNewMask();
            }
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshNewMaskHandler += RefreshNewMaskEvent;
        }

        private void UnRegistEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshNewMaskHandler -= RefreshNewMaskEvent;
            }
        }

        private void RefreshNewMask()
        {
            NewMaskShowType showtype = NewMaskShowType.NoMask;
            if (m_Type == NewMaskItemType.Single)
            {
                showtype = GameUIManager.Instance.GetNewMaskShowType(m_SignType);
            }
            else if (m_Type == NewMaskItemType.Multi)
            {
                // Scans in list order: an effect marker stops the scan at once, otherwise the last
                // non-NoMask type wins. For example, [Point, NoMask, Point] gives Point and
                // [Point, Fx, Point] gives Fx.
                for (int i = 0; i < m_MultiType.Count; i++)
                {
                    NewMaskShowType mbtype = GameUIManager.Instance.GetNewMaskShowType(m_MultiType[i]);
                    if (mbtype != NewMaskShowType.NoMask)
                    {
                        showtype = mbtype;
                        if (showtype == NewMaskShowType.FxMask)
                        {
                            break;
                        }
                    }
                }
            }
            SetNewMask(showtype);
        }

        private void RefreshNewMaskEvent(object obj, RefreshNewMaskArg arg)
        {
            if (m_Type == NewMaskItemType.Single)
            {
                if (m_SignType == arg.type)
                {
                    SetNewMask(arg.showType);
                }
            }
            else if (m_Type == NewMaskItemType.Multi)
            {
                // Events for types outside the list are ignored.
                if (m_MultiType.Contains(arg.type))
                {
                    NewMaskShowType showtype = NewMaskShowType.NoMask;
                    // A new mark never downgrades an effect marker already shown; otherwise the
                    // event's show type is taken.
                    if (arg.HadNew)
                    {
                        if (m_NowHadNewMask != NewMaskShowType.FxMask)
                        {
                            showtype = arg.showType;
                        }
                        else
                        {
                            showtype = NewMaskShowType.FxMask;
                        }
                    }
                    else
                    {
                        // When a mark clears, the whole list is rescanned so the other types can
                        // keep a marker; if nothing was shown, the state stays NoMask.
                        if (m_NowHadNewMask != NewMaskShowType.NoMask)
                        {
                            for (int i = 0; i < m_MultiType.Count; i++)
                            {
                                NewMaskShowType mbtype = GameUIManager.Instance.GetNewMaskShowType(m_MultiType[i]);
                                if (mbtype != NewMaskShowType.NoMask)
                                {
                                    showtype = mbtype;
                                    if (showtype == NewMaskShowType.FxMask)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    SetNewMask(showtype);
                }
            }
        }

        /// <summary>
        /// NoMask removes both markers, PointMask shows only the point marker, and any other value
        /// shows only the first-open effect.
        /// </summary>
        private void SetNewMask(NewMaskShowType showtype)
        {
            if(m_NowHadNewMask != showtype)
            {
                m_NowHadNewMask = showtype;
                if (showtype == NewMaskShowType.NoMask)
                {
                    GameUtility.AddNewMask(gameObject, false);
                    GameUtility.AddFirstOpenFx(gameObject, false);
                }
                else if (showtype == NewMaskShowType.PointMask)
                {
                    GameUtility.AddNewMask(gameObject, true);
                    GameUtility.AddFirstOpenFx(gameObject, false);
                }
                else
                {
                    GameUtility.AddNewMask(gameObject, false);
                    GameUtility.AddFirstOpenFx(gameObject, true);
                }
            }
        }
    }
}
