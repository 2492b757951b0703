/*
 * Enumerations naming the bindable button actions, the stick-driven actions, the kinds of setting
 * value and the individual settings.
 */
namespace XInputMod
{
    public enum GameControl
    {
        HotKeySelect1,
        HotKeySelect2,
        HotKeySelect3,
        HotKeySelect4,
        HotKeySelect5,
        HotKeySelect6,
        HotKeySelect7,
        HotKeySelect8,
        HotKeySelect9,
        /// <summary>
        /// HotKeySelect0 follows HotKeySelect9, so its underlying value is 9, not 0.
        /// </summary>
        HotKeySelect0,

        Jump,
        MenuAcceptAlt,
        MenuAccept,
        MainMenuMouseRight,
        MainMenuMouseLeft,
        MainMenuDeleteConfig,
        MenuCancel,
        Inventory,
        HotBar_Next,
        HotBar_Prev,
        Use,
        Use_Alt,
        Interact,
        Grapple,
        Drop,
        AutoTool,
        QuickMana,
        QuickBuff,
        QuickHeal,

        /// <summary>
        /// CursorChange comes after the blank line but is still a GameControl, with value 29.
        /// </summary>
        CursorChange,
    }
    public enum GameControlStick
    {
        MovePlayer,
        MoveCursor,
        InvMove,
        InvScrollRecipes,
        MainMenuMoveSelection,
        MainMenuMoveCursor
    }
    public enum SettingType
    {
        Bool,
        Float,
        /// <summary>
        /// None is declared last, so its value is 2 and the default SettingType is Bool.
        /// </summary>
        None
    };
    public enum Setting
    {
        UsePS3Icons,
        ShowAllIcons,
        IconCycle_Delay,
        IconCycle_FadeLength,
        EnableRumble
    }
}
