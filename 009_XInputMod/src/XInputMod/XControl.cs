/*
 * Enumerations for gamepad buttons, sticks, cursor modes, controller state snapshots and input
 * devices.
 */
using Terraria;

namespace XInputMod
{
    public enum Control
    {
        /// <summary>
        /// Numbering starts at 1, so RS is 16 and None is 17, and the default value 0 matches no
        /// button.
        /// </summary>
        DPad_Up = 1,
        DPad_Down,
        DPad_Left,
        DPad_Right,
        Y,
        X,
        A,
        B,
        LB,
        RB,
        LT,
        RT,
        Back,
        Start,
        LS,
        RS,
        None
    };

    public enum ControlStick
    {
        Left,
        Right,
        None
    }

    public enum CursorState
    {
        Hidden,
        Aim,
        Precise,
        Free,
        Queue
    };

    public enum ControllerState
    {
        Current, Old, Pressed
    };

    public enum InputDevice
    {
        Keyboard, Mouse, GamePad, NonGame
    }
}
