using System;
using Microsoft.Xna.Framework.Input;

namespace XInputMod
{
	/// <summary>
	/// Tells which device the player is using: one shows activity when, between its old and new state, a button,
	/// key or mouse button changes or is held, or a stick, trigger or the mouse moves.
	/// </summary>
	public static class Input
	{
		public static bool IsUsingGamePad(GamePadState state, GamePadState oldState)
		{
			if (!state.IsConnected)
			{
				return false;
			}
			foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
			{
				if (state.IsButtonDown(button) || oldState.IsButtonDown(button))
				{
					return true;
				}
			}
			return state.ThumbSticks.Left != oldState.ThumbSticks.Left || state.ThumbSticks.Right != oldState.ThumbSticks.Right
				|| state.Triggers.Left != oldState.Triggers.Left || state.Triggers.Right != oldState.Triggers.Right;
		}

		public static bool IsUsingKeyboard(KeyboardState state, KeyboardState oldState)
		{
			return state.GetPressedKeys().Length > 0 || oldState.GetPressedKeys().Length > 0;
		}

		public static bool IsUsingMouse(MouseState state, MouseState oldState)
		{
			return state.X != oldState.X || state.Y != oldState.Y || state.ScrollWheelValue != oldState.ScrollWheelValue
				|| state.LeftButton == ButtonState.Pressed || state.RightButton == ButtonState.Pressed || state.MiddleButton == ButtonState.Pressed
				|| state.LeftButton != oldState.LeftButton || state.RightButton != oldState.RightButton || state.MiddleButton != oldState.MiddleButton;
		}
	}
}
