/*
 * Base panel type for activity-specific screens hosted inside ActivePanel.
 */
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// 场景活动界面的基类
    /// </summary>
    public class BaseActiveUI : UIPanelBase
    {
        public virtual void InitPanel(ActivePanel manager, ActiveData activedata)
        {
         
        }
    }
}
