using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// 签到描述界面
    /// </summary>
    public class SignDesPanel : UIPanelBase
    {
    }
}
