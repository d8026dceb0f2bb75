/*
 * Lists Hide and ReadOnly as the two ways of presenting a disabled menu item.
 */
namespace Norrorix.SmartClient.Menu
{
    public enum MenuItemDisabledPolicy
    {
        Hide,
        ReadOnly
    }
}
