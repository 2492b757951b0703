// Stand-in for XNA's input devices (Microsoft.Xna.Framework.Input). GamePad.GetState returns the state that a run
// set for that player (not connected until one is set) and SetVibration keeps the motor speeds; Keyboard and Mouse
// likewise return the state a run set, and Mouse.SetPosition moves that state's cursor.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
  public enum ButtonState { Released = 0, Pressed = 1 }

  [Flags]
  public enum Buttons
  {
    DPadUp = 1, DPadDown = 2, DPadLeft = 4, DPadRight = 8, Start = 16, Back = 32, LeftStick = 64, RightStick = 128,
    LeftShoulder = 256, RightShoulder = 512, BigButton = 2048, A = 4096, B = 8192, X = 16384, Y = 32768,
    RightTrigger = 4194304, LeftTrigger = 8388608
  }

  public enum GamePadDeadZone { None, IndependentAxes, Circular }

  public enum Keys
  {
    None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Escape = 27, Space = 32, PageUp = 33,
    PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38, Right = 39, Down = 40, Insert = 45, Delete = 46,
    D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
    A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    NumPad0 = 96, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
    F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    LeftShift = 160, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
  }

  public struct GamePadThumbSticks
  {
    public Vector2 Left, Right;
    public GamePadThumbSticks(Vector2 left, Vector2 right) { Left = left; Right = right; }
  }

  public struct GamePadTriggers
  {
    public float Left, Right;
    public GamePadTriggers(float left, float right) { Left = left; Right = right; }
  }

  public struct GamePadDPad
  {
    public ButtonState Up, Down, Left, Right;
  }

  public struct GamePadButtons
  {
    public ButtonState A, B, X, Y, Back, Start, LeftShoulder, RightShoulder, LeftStick, RightStick, BigButton;
  }

  public struct GamePadState
  {
    private Buttons down;
    public bool IsConnected;
    public GamePadThumbSticks ThumbSticks;
    public GamePadTriggers Triggers;

    public GamePadState(Vector2 leftStick, Vector2 rightStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
    {
      IsConnected = true;
      ThumbSticks = new GamePadThumbSticks(leftStick, rightStick);
      Triggers = new GamePadTriggers(leftTrigger, rightTrigger);
      down = 0;
      foreach (Buttons b in buttons) down |= b;
    }

    public bool IsButtonDown(Buttons button) { return (down & button) == button; }
    public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }
    private ButtonState State(Buttons b) { return IsButtonDown(b) ? ButtonState.Pressed : ButtonState.Released; }

    public GamePadDPad DPad
    {
      get { return new GamePadDPad { Up = State(Input.Buttons.DPadUp), Down = State(Input.Buttons.DPadDown), Left = State(Input.Buttons.DPadLeft), Right = State(Input.Buttons.DPadRight) }; }
    }

    public GamePadButtons Buttons
    {
      get
      {
        return new GamePadButtons
        {
          A = State(Input.Buttons.A), B = State(Input.Buttons.B), X = State(Input.Buttons.X), Y = State(Input.Buttons.Y),
          Back = State(Input.Buttons.Back), Start = State(Input.Buttons.Start), BigButton = State(Input.Buttons.BigButton),
          LeftShoulder = State(Input.Buttons.LeftShoulder), RightShoulder = State(Input.Buttons.RightShoulder),
          LeftStick = State(Input.Buttons.LeftStick), RightStick = State(Input.Buttons.RightStick)
        };
      }
    }
  }

  public static class GamePad
  {
    private static readonly GamePadState[] states = new GamePadState[4];
    // The motor speeds last sent to each pad: [player][0] left, [player][1] right.
    public static readonly float[][] Vibration = { new float[2], new float[2], new float[2], new float[2] };

    public static void SetState(PlayerIndex index, GamePadState state) { states[(int)index] = state; }
    /// <summary>
    /// Both overloads return the stored sticks unchanged. XNA applies a dead zone, IndependentAxes
    /// unless one is given, so small stick values that XNA reports as zero come through here.
    /// </summary>
    public static GamePadState GetState(PlayerIndex index) { return states[(int)index]; }
    public static GamePadState GetState(PlayerIndex index, GamePadDeadZone deadZone) { return states[(int)index]; }

    public static bool SetVibration(PlayerIndex index, float leftMotor, float rightMotor)
    {
      Vibration[(int)index][0] = leftMotor;
      Vibration[(int)index][1] = rightMotor;
      return states[(int)index].IsConnected;
    }
  }

  public struct KeyboardState
  {
    private readonly Keys[] pressed;
    public KeyboardState(params Keys[] keys) { pressed = keys; }
    public Keys[] GetPressedKeys() { return pressed ?? new Keys[0]; }
    public bool IsKeyDown(Keys key) { return Array.IndexOf(GetPressedKeys(), key) >= 0; }
    public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }
  }

  public static class Keyboard
  {
    private static KeyboardState state;
    public static void SetState(KeyboardState value) { state = value; }
    public static KeyboardState GetState() { return state; }
  }

  public struct MouseState
  {
    public int X, Y, ScrollWheelValue;
    public ButtonState LeftButton, RightButton, MiddleButton;
    /// <summary>
    /// x1 and x2 are dropped, so this MouseState has no XButton1 or XButton2, which XNA keeps.
    /// </summary>
    public MouseState(int x, int y, int scrollWheel, ButtonState left, ButtonState middle, ButtonState right, ButtonState x1, ButtonState x2)
    {
      X = x; Y = y; ScrollWheelValue = scrollWheel; LeftButton = left; MiddleButton = middle; RightButton = right;
    }
  }

  public static class Mouse
  {
    private static MouseState state;
    public static void SetState(MouseState value) { state = value; }
    public static MouseState GetState() { return state; }
    public static void SetPosition(int x, int y) { state.X = x; state.Y = y; }
  }
}
