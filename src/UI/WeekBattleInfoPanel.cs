/*
 * Declares a panel type that adds nothing to UIPanelBase.
 */
namespace Garvibex.UI
{
    public class WeekBattleInfoPanel : UIPanelBase
    {
    }
}
