/*
 * Holds the gamepad input layer for the mod: enums naming settings, pad controls, stick bindings
 * and game actions, plus one static class that keeps the loaded config and the pad state in shared
 * static fields. LoadSettings reads the "Config", "Controls" and "ControlSticks" sections of
 * XInputConfig into the Settings, Controls and ControlSticks dictionaries, then writes controls
 * and sticks back in normalized form. SaveDefaultSettings writes a full default set. Each frame,
 * SetOldController and then UpdateController refresh the previous and current pad states and drive
 * rumble. GetControl and GetStick resolve a game action through those dictionaries to button or
 * stick values, with an edge test that compares the two states.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using ExtensionMethods;

namespace XInputMod
{
	public enum CursorState
	{
		Hidden,
		Aim,
		Precise,
		Free,
		Queue
	}


	public enum SettingType
	{
		Bool,
		Float,
		None
	}

	/// <summary>
	/// Member names are the keys under the "Config" section and are parsed back with Enum.Parse, so
	/// renaming one leaves any saved value under the old key unread, and that setting falls back to
	/// its default.
	/// </summary>
	public enum Setting
	{
		UsePS3Icons,
		ShowAllIcons,
		IconCycle_Delay,
		IconCycle_FadeLength,
		EnableRumble
	}

	public enum Control //controls (name them like buttons)
	{
		/// <summary>
		/// Numbering starts at 1, so the zero value of Control is no named member. Names are
		/// written to the "Controls" section and parsed from it case-sensitively, so renaming a
		/// member makes saved bindings that use it fail to parse and reverts that action to its
		/// defaults.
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
	}

	/// <summary>
	/// GetControlStickInputX and GetControlStickInputY read None as zero. A stick value in the file
	/// that is no member name makes LoadControlSticks drop that binding.
	/// </summary>
	public enum ControlStick
	{
		Left,
		Right,
		None
	}

	/// <summary>
	/// Each name is a key in the "Controls" section. LoadControls drops keys that name no member,
	/// and GetControl throws KeyNotFoundException for any member the loaded file lacked.
	/// </summary>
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
		HotKeySelect0,
		Jump,
		MenuAcceptAlt,
		MenuAccept,
		MainMenuMouseRight,
		MainMenuMouseLeft,
		MainMenuDeleteConfig,
		MenuCancel,
		Inventory,
		InventoryQuickGrab,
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
		CursorChange
	}

	/// <summary>
	/// Each name is a key in the "ControlSticks" section. GetStick throws KeyNotFoundException for
	/// a member the loaded file did not contain.
	/// </summary>
	public enum GameControlStick
	{
		MovePlayer,
		MoveCursor,
		InvMove,
		InvScrollRecipes,
		MainMenuMoveSelection,
		MainMenuMoveCursor
	}



	public enum ControllerState
	{
		Current,
		Old,
		Pressed
	}

	/// <summary>
	/// All state is static and process-wide. The dictionaries stay empty until LoadSettings runs,
	/// so GetControl, GetStick, GetSettingBool and GetSettingFloat throw KeyNotFoundException
	/// before then.
	/// </summary>
	public static class Lib_XInput
	{
		/// <summary>
		/// Gets the xinput INI section name and description of a setting.
		/// </summary>
		/// <returns>The INI Section name, Setting Name, Description</returns>
		/// <param name="key">Key.</param>
		public static string[] GetConfigSectionNameDesc(string key)
		{
			// Returns four strings: a type label ("Toggle" or "Decimal"), the friendly name, the
			// description, and the default as shown to the user. The two cycle entries call this
			// method again to get the ShowAllIcons name, so renaming that entry updates their text
			// as well.
			switch (key)
			{
				case "UsePS3Icons":
					return new string[]{
						"Toggle",
						"Use PS3 Icons",
						"Use PS3 button icons on-screen instead of Xbox 360 ones.",
						"Disabled"
					};
				case "ShowAllIcons":
					return new string[]{
						"Toggle",
						"Show All Button Icons",
						"When enabled, buttons are displayed on-screen with icons of every button assigned to that action. Otherwise, only the first button assigned will show",
						"Enabled"
					};
				case "IconCycle_Delay":
					return new string[]{
						"Decimal",
						"Button Icon Cycle Delay",
						"Amount of time (in seconds) that passes before changing the button icons. (If '" + GetConfigSectionNameDesc("ShowAllIcons")[1] + "' is enabled)",
						"2.5"
					};
				case "IconCycle_FadeLength":
					return new string[]{
						"Decimal",
						"Button Icon Fade Length",
						"The amount of time (in seconds) it takes for each button icon to fade to the next icon. (If '" + GetConfigSectionNameDesc("ShowAllIcons")[1] + "' is enabled)",
						"1"
					};
				case "EnableRumble":
					return new string[]{
						"Toggle",
						"Enable Rumble",
						"Enables vibration of the controller when you get hurt, hit something, shoot a gun, ect.",
						"Enabled"
					};
			}
			// An unknown key still yields four entries, so callers indexing 1 to 3 never go out of
			// range. For example, "Foo" gives the name "'Foo'".
			return new string[]{ "Unknown", "'" + key + "'", "Invalid Setting.", "?" };
		}

		public static int MyClientNum = 1;

		/// <summary>
		/// Gets the description of a setting. (including the default value)
		/// </summary>
		/// <returns>The setting description.</returns>
		/// <param name="key">Key.</param>
		public static string GetSettingDescription(string key)
		{
			string[] desc = GetConfigSectionNameDesc(key);
			// For "EnableRumble" this gives the description, a line break, then "Default:
			// Enabled". The default here is display text from index 3, not the value that
			// GetSettingDefault stores.
			return desc[2] + "\nDefault: " + desc[3];
		}

		/// <summary>
		/// Gets the type of the setting.
		/// </summary>
		/// <returns>The setting type.</returns>
		/// <param name="key">Key.</param>
		public static SettingType GetSettingType(string key)
		{
			// Keys match the Setting member names, and the answers match the
			// GetSettingType(Setting) overload below. An unknown key gives None.
			switch (key)
			{
				case "UsePS3Icons":
					return SettingType.Bool;
				case "ShowAllIcons":
					return SettingType.Bool;
				case "IconCycle_Delay":
					return SettingType.Float;
				case "IconCycle_FadeLength":
					return SettingType.Float;
				case "EnableRumble":
					return SettingType.Bool;
			}
			return SettingType.None;
		}

		/// <summary>
		/// Gets the friendly setting name.
		/// </summary>
		/// <returns>The setting name.</returns>
		/// <param name="key">Key.</param>
		public static string GetSettingName(string key)
		{
			string[] desc = GetConfigSectionNameDesc(key);
			return desc[1];
		}

		public static Lib_IniFile GetSplitScreenINI()
		{
			// Builds the path from the user's Personal folder plus a fixed relative folder written
			// with backslash separators. Path.Combine only joins strings, so neither the folder
			// nor the file is checked or created here.
			string myDocsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			string TerrariaPath = "My Games\\Terraria\\ModPacks";
			string fileName = "XBCM_Config_SplitScreen.ini";
			string fullDirectory = Path.Combine(myDocsPath, TerrariaPath);
			string fullPath = Path.Combine(fullDirectory, fileName);
			return new Lib_IniFile(fullPath);
		}

		/// <summary>
		/// Gets the control array from the config file.
		/// </summary>
		/// <returns>The control array.</returns>
		/// <param name="key">Key.</param>
		public static Control[] GetControlArray(string key)
		{
			// Spaces are stripped before splitting, so "RT, X" becomes "RT,X" and then [RT, X]. A
			// missing key reads as "None", which gives [None].
			string value = XInputConfig.GetString("Controls", key, "None").Replace(" ", "");
			string[] controls = value.Split(new char[]{ ',' });
			Control[] controls_out = new Control[controls.Length];
			for (int i = 0; i < controls.Length; i++)
			{
				// Parsing is case-sensitive and throws ArgumentException for any unknown name,
				// including the empty entry produced by an empty value or a trailing comma;
				// LoadControls catches this and falls back to defaults. A numeric entry such as
				// "3" parses as that enum value.
				controls_out[i] = (Control)Enum.Parse(typeof(Control), controls[i], false);
			}
			return controls_out;
		}

		/// <summary>
		/// Gets the friendly name of a Control.
		/// </summary>
		/// <returns>The control name.</returns>
		/// <param name="c">C.</param>
		public static string GetControlName(Control c)
		{
			// Display text only. D-pad entries get spaced names, and a value outside the enum
			// gives "???".
			switch (c)
			{
				case Control.None:
					return "None";
				case Control.A:
					return "A";
				case Control.B:
					return "B";
				case Control.X:
					return "X";
				case Control.Y:
					return "Y";
				case Control.LB:
					return "LB";
				case Control.RB:
					return "RB";
				case Control.LT:
					return "LT";
				case Control.RT:
					return "RT";
				case Control.Back:
					return "Back";
				case Control.Start:
					return "Start";
				case Control.LS:
					return "LS";
				case Control.RS:
					return "RS";
				case Control.DPad_Up:
					return "D-Pad Up";
				case Control.DPad_Down:
					return "D-Pad Down";
				case Control.DPad_Left:
					return "D-Pad Left";
				case Control.DPad_Right:
					return "D-Pad Right";
			}
			return "???";
		}

		/// <summary>
		/// Gets the default value of a setting in the config
		/// </summary>
		/// <returns>The default config section value.</returns>
		/// <param name="s">S.</param>
		public static object GetDefaultConfigSectionVal(Setting s)
		{
			// Returns boxed values typed by setting: bool for toggles and float for decimals. An
			// unknown setting gives an empty string. SaveDefaultConfigSection turns these into
			// text with ToString, so the file holds "True", "False", and floats formatted with the
			// current culture.
			switch (s)
			{
				case Setting.UsePS3Icons:
					return false;
				case Setting.ShowAllIcons:
					return true;
				case Setting.IconCycle_Delay:
					return 2.5f;
				case Setting.IconCycle_FadeLength:
					return 1f;
				case Setting.EnableRumble:
					return true;
			}
			return "";
		}

		/// <summary>
		/// Gets the array of slider data for the settings UI
		/// </summary>
		/// <returns>The setting slider units.</returns>
		/// <param name="s">S.</param>
		public static double[] GetSettingSliderValues(Setting s)
		{
			// Three slots, all zero unless set below. The two seconds settings get 5 in slot 1 and
			// 0.5 in slot 2; every other setting returns [0, 0, 0].
			double[] res = new double[3];
			switch (s)
			{
				case Setting.IconCycle_Delay:
					res[1] = 5;
					res[2] = .5;
					break;
				case Setting.IconCycle_FadeLength:
					res[1] = 5;
					res[2] = .5;
					break;
			}
			return res;
		}
			
		/// <summary>
		/// Gets the unit of a setting.
		/// </summary>
		/// <returns>The setting slider units.</returns>
		/// <param name="s">S.</param>
		public static string GetSettingSliderUnits(Setting s)
		{
			switch (s)
			{
				case Setting.IconCycle_Delay:
					return "Second(s)";
				case Setting.IconCycle_FadeLength:
					return "Second(s)";
			}
			// Settings with no unit, such as the toggles, fall through to this placeholder text.
			return "'Error'(s)";
		}

		/// <summary>
		/// Gets the default set of control keys.
		/// </summary>
		/// <returns>The default control keys for the game's controls.</returns>
		/// <param name="gc">Gc.</param>
		public static Control[] GetDefaultControl(GameControl gc)
		{
			// Several actions default to the same control. X fires both HotKeySelect1 and Use, and
			// A fires both Jump and MenuAccept, because GetControl reports an action when any of
			// its bound controls is down. Unbound actions hold [None], which never reads as
			// pressed.
			switch (gc)
			{
				case GameControl.HotKeySelect1:
					return new Control[]{ Control.X };
				case GameControl.HotKeySelect2:
					return new Control[]{ Control.Y };
				case GameControl.HotKeySelect3:
					return new Control[]{ Control.B };
				case GameControl.HotKeySelect4:
					return new Control[]{ Control.LB };
				case GameControl.HotKeySelect5:
					return new Control[]{ Control.RB };
				case GameControl.HotKeySelect6:
					return new Control[]{ Control.None };
				case GameControl.HotKeySelect7:
					return new Control[]{ Control.None };
				case GameControl.HotKeySelect8:
					return new Control[]{ Control.None };
				case GameControl.HotKeySelect9:
					return new Control[]{ Control.None };
				case GameControl.HotKeySelect0:
					return new Control[]{ Control.None };
				case GameControl.Jump:
					return new Control[]{ Control.A };
				case GameControl.MenuAcceptAlt:
					return new Control[]{ Control.X };
				case GameControl.MenuAccept:
					return new Control[]{ Control.A };
				case GameControl.MainMenuMouseRight:
					return new Control[]{ Control.LT };
				case GameControl.MainMenuMouseLeft:
					return new Control[]{ Control.RT };
				case GameControl.MainMenuDeleteConfig:
					return new Control[]{ Control.Y };
				case GameControl.MenuCancel:
					return new Control[]{ Control.B };
				case GameControl.Inventory:
					return new Control[]{ Control.Back, Control.Start };
				case GameControl.InventoryQuickGrab:
					return new Control[]{ Control.Y };
				case GameControl.HotBar_Next:
					return new Control[]{ Control.DPad_Right };
				case GameControl.HotBar_Prev:
					return new Control[]{ Control.DPad_Left };
				case GameControl.Use:
					return new Control[]{ Control.RT, Control.X, Control.Y, Control.B, Control.LB, Control.RB };
				case GameControl.Use_Alt:
					return new Control[]{ Control.LT };
				case GameControl.Interact:
					return new Control[]{ Control.DPad_Up };
				case GameControl.Grapple:
					return new Control[]{ Control.LS };
				case GameControl.Drop:
					return new Control[]{ Control.None };
				case GameControl.AutoTool:
					return new Control[]{ Control.None };
				case GameControl.QuickMana:
					return new Control[]{ Control.None };
				case GameControl.QuickBuff:
					return new Control[]{ Control.None };
				case GameControl.QuickHeal:
					return new Control[]{ Control.DPad_Down };
				case GameControl.CursorChange:
					return new Control[]{ Control.RS };
			}
			// Values outside the enum get [None] rather than an empty array.
			return new Control[]{ Control.None };
		}

		/// <summary>
		/// Gets the default control stick.
		/// </summary>
		/// <returns>The default control stick for the game's control stick.</returns>
		/// <param name="gcs">Gcs.</param>
		public static ControlStick GetDefaultControlStick(GameControlStick gcs)
		{
			// The left stick drives movement and selection; the right stick drives cursors and
			// recipe scrolling. A value outside the enum maps to None, which reads as zero.
			switch (gcs)
			{
				case GameControlStick.MovePlayer:
					return ControlStick.Left;
				case GameControlStick.MoveCursor:
					return ControlStick.Right;
				case GameControlStick.InvMove:
					return ControlStick.Left;
				case GameControlStick.InvScrollRecipes:
					return ControlStick.Right;
				case GameControlStick.MainMenuMoveSelection:
					return ControlStick.Left;
				case GameControlStick.MainMenuMoveCursor:
					return ControlStick.Right;
			}
			return ControlStick.None;
		}

		/// <summary>
		/// Gets the description of a game control.
		/// </summary>
		/// <returns>The game control description.</returns>
		/// <param name="gc">Gc.</param>
		public static string GetGameControlDescription(GameControl gc)
		{
			// Help text only. Values outside the enum return an empty string.
			switch (gc)
			{
				case GameControl.HotKeySelect1:
					return "Press to select item in hotbar slot #1. (Leftmost slot)";
				case GameControl.HotKeySelect2:
					return "Press to select item in hotbar slot #2.";
				case GameControl.HotKeySelect3:
					return "Press to select item in hotbar slot #3.";
				case GameControl.HotKeySelect4:
					return "Press to select item in hotbar slot #4.";
				case GameControl.HotKeySelect5:
					return "Press to select item in hotbar slot #5.";
				case GameControl.HotKeySelect6:
					return "Press to select item in hotbar slot #6.";
				case GameControl.HotKeySelect7:
					return "Press to select item in hotbar slot #7.";
				case GameControl.HotKeySelect8:
					return "Press to select item in hotbar slot #8.";
				case GameControl.HotKeySelect9:
					return "Press to select item in hotbar slot #9.";
				case GameControl.HotKeySelect0:
					return "Press to select item in hotbar slot #0. (Rightmost slot)";
				case GameControl.Jump:
					return "Press to Jump";
				case GameControl.MenuAcceptAlt:
					return "Used mostly like right-clicking in menus.";
				case GameControl.MenuAccept:
					return "Similar to left-clicking in menus.";
				case GameControl.MainMenuMouseRight:
					return "Does anything right-clicking the mouse would normally do in the main menu.";
				case GameControl.MainMenuMouseLeft:
					return "Does anything left-clicking the mouse would normally do in the main menu.";
				case GameControl.MainMenuDeleteConfig:
					return "Press to be asked to delete your configuration and generate a default one.";
				case GameControl.MenuCancel:
					return "Press to go back or close menus.";
				case GameControl.Inventory:
					return "Press to open/close inventory/chest/shop.";
				case GameControl.InventoryQuickGrab:
					return "Press to repeatedly pick up an item in the inventory (Similar to holding down right mouse button for a long time.)";
				case GameControl.HotBar_Next:
					return "Press to select the next item in the hotbar.";
				case GameControl.HotBar_Prev:
					return "Press to select the previous item in the hotbar.";
				case GameControl.Use:
					return "Press to use the selected item.";
				case GameControl.Use_Alt:
					return "Press to perform the alternate action of the selected item if there is one.";
				case GameControl.Interact:
					return "Press to interact with NPCs, chests, etc.";
				case GameControl.Grapple:
					return "Press to use your grappling hook.";
				case GameControl.Drop:
					return "Press to drop the selected item.";
				case GameControl.AutoTool:
					return "Hold to select the best item for the job.";
				case GameControl.QuickMana:
					return "Press to use the leftmost mana-restoring item in inventory.";
				case GameControl.QuickBuff:
					return "Press to use the leftmost buff-inducing item in inventory.";
				case GameControl.QuickHeal:
					return "Press to use the leftmost health-restoring item in inventory.";
				case GameControl.CursorChange:
					return "Press to show the cursor select menu.";
			}
			return "";
		}

		/// <summary>
		/// Gets the name of a GameControl.
		/// </summary>
		/// <returns>The game control name.</returns>
		/// <param name="gc">Gc.</param>
		public static string GetGameControlName(GameControl gc)
		{
			// Labels can differ from member names; for example, Drop shows as "Throw". Config keys
			// come from the member names, not from these labels.
			switch (gc)
			{
				case GameControl.HotKeySelect1:
					return "Hotkey Select #1";
				case GameControl.HotKeySelect2:
					return "Hotkey Select #2";
				case GameControl.HotKeySelect3:
					return "Hotkey Select #3";
				case GameControl.HotKeySelect4:
					return "Hotkey Select #4";
				case GameControl.HotKeySelect5:
					return "Hotkey Select #5";
				case GameControl.HotKeySelect6:
					return "Hotkey Select #6";
				case GameControl.HotKeySelect7:
					return "Hotkey Select #7";
				case GameControl.HotKeySelect8:
					return "Hotkey Select #8";
				case GameControl.HotKeySelect9:
					return "Hotkey Select #9";
				case GameControl.HotKeySelect0:
					return "Hotkey Select #0";
				case GameControl.Jump:
					return "Jump";
				case GameControl.MenuAcceptAlt:
					return "Menu - Accept (Alternate)";
				case GameControl.MenuAccept:
					return "Menu - Accept";
				case GameControl.MainMenuMouseRight:
					return "Main Menu - Right Click Mouse";
				case GameControl.MainMenuMouseLeft:
					return "Main Menu - Left Click Mouse";
				case GameControl.MainMenuDeleteConfig:
					return "Main Menu - Reset to Defaults";
				case GameControl.MenuCancel:
					return "Menu - Cancel";
				case GameControl.Inventory:
					return "Open/Close Inventory";
				case GameControl.InventoryQuickGrab:
					return "Inventory - Quick Grab";
				case GameControl.HotBar_Next:
					return "HotBar - Next";
				case GameControl.HotBar_Prev:
					return "HotBar - Previous";
				case GameControl.Use:
					return "Use Item";
				case GameControl.Use_Alt:
					return "Use Item (Alternate)";
				case GameControl.Interact:
					return "Interact";
				case GameControl.Grapple:
					return "Quick Grapple";
				case GameControl.Drop:
					return "Throw";
				case GameControl.AutoTool:
					return "Auto-Tool";
				case GameControl.QuickMana:
					return "Quick Mana";
				case GameControl.QuickBuff:
					return "Quick Buff";
				case GameControl.QuickHeal:
					return "Quick Health";
				case GameControl.CursorChange:
					return "Cursor Select";
			}
			return "";
		}

		/// <summary>
		/// Sets the config section to the default settings.
		/// </summary>
		public static void SaveDefaultConfigSection()
		{
			// Walks every Setting name and parses each back to its member to fetch the default.
			// Each default is then written under "Config", keyed by the same name.
			string[] names = Enum.GetNames(typeof(Setting));
			for (int i = 0; i < names.Length; i++)
			{
				Setting s = (Setting)Enum.Parse(typeof(Setting), names[i]);
				XInputConfig.Set("Config", names[i], GetDefaultConfigSectionVal(s).ToString());
			}
		}

		/// <summary>
		/// Sets the game controls to the default ones.
		/// </summary>
		public static void SaveDefaultGameControls()
		{
			string[] names = Enum.GetNames(typeof(GameControl));
			for (int i = 0; i < names.Length; i++)
			{
				GameControl gc = (GameControl)Enum.Parse(typeof(GameControl), names[i]);
				// Each action's default bindings are turned into text by the ExtensionMethods
				// helpers ToStringArray and ToIniString before being written under "Controls".
				XInputConfig.Set("Controls", names[i], GetDefaultControl(gc).ToStringArray().ToIniString());
			}
		}

		public static void SaveDefaultGameControlSticks()
		{
			// Writes every stick action's default as a ControlStick member name; for example,
			// MovePlayer gets "Left".
			string[] names = Enum.GetNames(typeof(GameControlStick));
			for (int i = 0; i < names.Length; i++)
			{
				GameControlStick gcs = (GameControlStick)Enum.Parse(typeof(GameControlStick), names[i]);
				XInputConfig.Set("ControlSticks", names[i], GetDefaultControlStick(gcs).ToString());
			}
		}

		/// <summary>
		/// Sets the config section, the game controls and the control sticks in the config file to the default values.
		/// </summary>
		public static void SaveDefaultSettings()
		{
			// Writes all three sections. LoadSettings only loads controls and sticks that are
			// already present in the file, so a freshly written default file defines which exist.
			SaveDefaultConfigSection();
			SaveDefaultGameControls();
			SaveDefaultGameControlSticks();
		}

		#region Controller
		/// <summary>
		/// Holds the current pad state, replaced on each UpdateController call. oldController holds
		/// the state from before that call, and GetControl's pressed test compares the two.
		/// </summary>
		public static GamePadState controller = new GamePadState();
		public static GamePadState oldController = new GamePadState();

		public static Dictionary<GameControl, Control[]> Controls = new Dictionary<GameControl, Control[]>();
		public static Dictionary<GameControlStick, ControlStick> ControlSticks = new Dictionary<GameControlStick, ControlStick>();
		public static Dictionary<Setting, string> Settings = new Dictionary<Setting, string>();
		public static Dictionary<Setting, SettingType> SettingTypes = new Dictionary<Setting, SettingType>();

		/// <summary>
		/// GamePadState is a struct, so this copies the current reading. Called before
		/// UpdateController, it keeps the previous frame. Called after it, both states match and
		/// GetControl with pressed set returns false.
		/// </summary>
		public static void SetOldController()
		{
			oldController = controller;
		}

		/// <summary>
		/// Motor strengths set elsewhere. UpdateController clamps them to 0..1, sends HardRumble to
		/// the left motor and SoftRumble to the right, then decays both.
		/// </summary>
		public static float HardRumble = 0f;
		public static float SoftRumble = 0f;

		public static void UpdateController(bool circularDeadzone, bool fromEditor = false)
		{
			PlayerIndex pi = GetPI();
			
			// The caller picks the dead-zone mode: circular applies one dead zone to each whole
			// stick, while independent axes applies it to each axis separately.
			controller = GamePad.GetState(pi, circularDeadzone ? GamePadDeadZone.Circular : GamePadDeadZone.IndependentAxes);
			HardRumble = MathHelper.Clamp(HardRumble, 0f, 1f);
			SoftRumble = MathHelper.Clamp(SoftRumble, 0f, 1f);
			// GetSettingBool reads Settings, so LoadSettings must run before the first update or
			// this throws KeyNotFoundException. With rumble off, the motors are still stopped on
			// each call while the stored strengths keep decaying.
			if (GetSettingBool(Setting.EnableRumble))
				GamePad.SetVibration(pi, HardRumble, SoftRumble);
			else
				GamePad.SetVibration(pi, 0f, 0f);
			// Decay is per call, not per second. A strength of 1 falls to about 0.49 after 20
			// calls (0.965^20), so the fade time follows the update rate.
			HardRumble *= 0.965f;
			SoftRumble *= 0.965f;
		}

		public static PlayerIndex GetPI()
		{
			// Always player one, so every read and every vibration here goes to the first pad.
			return PlayerIndex.One;
		}

		public static string GetSettingDefault(Setting s)
		{
			// Defaults are strings in the form that bool.Parse and float.Parse read back: "True",
			// "False", "1", and 2.5 formatted with the current culture.
			switch (s)
			{
				case Setting.EnableRumble:
					return true.ToString();
				case Setting.IconCycle_Delay:
					return 2.5f.ToString();
				case Setting.IconCycle_FadeLength:
					return 1.ToString();
				case Setting.ShowAllIcons:
					return true.ToString();
				case Setting.UsePS3Icons:
					return false.ToString();
			}
			return "";
		}

		/// <summary>
		/// Gives the same answers as the string overload above. LoadConfigSettings stores them in
		/// SettingTypes.
		/// </summary>
		public static SettingType GetSettingType(Setting s)
		{
			switch (s)
			{
				case Setting.EnableRumble:
					return SettingType.Bool;
				case Setting.IconCycle_Delay:
					return SettingType.Float;
				case Setting.IconCycle_FadeLength:
					return SettingType.Float;
				case Setting.ShowAllIcons:
					return SettingType.Bool;
				case Setting.UsePS3Icons:
					return SettingType.Bool;
			}
			return SettingType.None;
		}
		
		public static void LoadSettings()
		{
			// SettingTypes must be cleared because LoadConfigSettings adds to that shared
			// dictionary with Add, which throws on a key already present. The other three are
			// replaced by fresh dictionaries below.
			Settings.Clear();
			Controls.Clear();
			ControlSticks.Clear();
			SettingTypes.Clear();
			// Settings must load before Controls, because LoadControls reads
			// IconCycle_FadeLength.
			Settings = LoadConfigSettings();
			Controls = LoadControls();
			// Writing the loaded controls back rewrites each kept action in "A, B" form and stores
			// defaults for actions whose bindings failed to parse. Keys that named no action are
			// not touched.
			SaveControls(Controls);
			ControlSticks = LoadControlSticks();
			SaveControlSticks(ControlSticks);
		}

		public static Dictionary<Setting, string> LoadConfigSettings()
		{
			Dictionary<Setting, string> dict = new Dictionary<Setting, string>();

			// Every setting is loaded; one missing from the file takes its default. Keys in
			// "Config" that name no setting are not read.
			string[] names = Enum.GetNames(typeof(Setting));
			for (int i = 0; i < names.Length; i++)
			{
				Setting s = (Setting)Enum.Parse(typeof(Setting), names[i], false);
				string defaultVal = GetSettingDefault(s);
				// Values are stored as raw text and not checked here. A value that bool.Parse or
				// float.Parse rejects throws only when GetSettingBool or GetSettingFloat reads it.
				string val = XInputConfig.GetString("Config", names[i], defaultVal);
				dict.Add(s, val);
				SettingTypes.Add(s, GetSettingType(s));
			}
			return dict;
		}

		public static Dictionary<GameControlStick, ControlStick> LoadControlSticks()
		{
			Dictionary<GameControlStick, ControlStick> dict = new Dictionary<GameControlStick, ControlStick>();
			// Only keys already in the section are loaded, so a stick action absent from the file
			// stays absent and GetStick throws for it.
			string[] names = XInputConfig.GetIni().GetKeyNames("ControlSticks");
			for (int i = 0; i < names.Length; i++)
			{
				try
				{
					GameControlStick c = (GameControlStick)Enum.Parse(typeof(GameControlStick), names[i], false);
					// A key naming no stick action, or a value naming no ControlStick, throws
					// ArgumentException; the catch turns this into skipping that entry. The
					// missing-key default "None" maps to a zero reading.
					ControlStick stick = (ControlStick)Enum.Parse(typeof(ControlStick), XInputConfig.GetString("ControlSticks", names[i], "None"), false);
					dict.Add(c, stick);
				}
				catch (ArgumentException){}
			}
			return dict;
		}

		public static void SaveControls(Dictionary<GameControl, Control[]> controls)
		{
			// Joins each binding list with ", " using the enum names, so [RT, X] becomes "RT, X",
			// which GetControlArray reads back after stripping spaces. An empty array writes an
			// empty value, which fails to parse on the next load and gives that action its
			// defaults.
			foreach(KeyValuePair<GameControl, Control[]> kvp in controls)
			{
				string value = "";
				for (int i = 0; i < kvp.Value.Length; i++)
				{
					value += (kvp.Value[i]).ToString("G");
					if (i < kvp.Value.Length - 1)
						value += ", ";
				}
				XInputConfig.Set("Controls", kvp.Key.ToString("G"), value);
			}
		}

		public static void SaveSettings(Dictionary<Setting, string> settings)
		{
			foreach (KeyValuePair<Setting, string> kvp in settings)
			{
				// Writes each value's text as-is under its setting name; nothing here checks that
				// it parses.
				XInputConfig.Set("Config", kvp.Key.ToString("G"), kvp.Value);
			}
		}

		public static void SaveControlSticks(Dictionary<GameControlStick, ControlStick> controlSticks)
		{
			foreach (KeyValuePair<GameControlStick, ControlStick> kvp in controlSticks)
			{
				string value = kvp.Value.ToString("G");
				XInputConfig.Set("ControlSticks", kvp.Key.ToString("G"), value);
			}
		}

		public static Dictionary<GameControl, Control[]> LoadControls()
		{
			Dictionary<GameControl, Control[]> dict = new Dictionary<GameControl, Control[]>();

			// Only actions already keyed in the section are loaded. An action missing from the
			// file is absent from the result, so GetControl throws KeyNotFoundException for it.
			string[] names = XInputConfig.GetIni().GetKeyNames("Controls");
			for (int i = 0; i < names.Length; i++)
			{
				try
				{
					// An unknown control name in the list gives the action its default bindings;
					// an unknown action name throws ArgumentException below, skipping it.
					Control[] bindings;
					try
					{
						bindings = GetControlArray(names[i]); //default "None"
					}
					catch (ArgumentException)
					{
						bindings = GetDefaultControl((GameControl)Enum.Parse(typeof(GameControl), names[i], false));
					}

					float[] cycleFades = new float[bindings.Length];
					for (int j = 0; j < bindings.Length; j++)
					{
						if (j > 0)
						{
							cycleFades[j] = 0; //no fade
						}
						else
						{
							float.TryParse(Settings[Setting.IconCycle_FadeLength], out cycleFades[j]); //default 1 second
						}
					}
						
					// An invalid action name lands in the catch below.
					GameControl gc = (GameControl)Enum.Parse(typeof(GameControl), names[i], false);

					dict.Add(gc, bindings);
				}
				catch (ArgumentException){}
			}
			return dict;
		}
		#endregion

		#region Control Getters
		public static bool GetSettingBool(Setting s)
		{
			// bool.Parse accepts "True" or "False" in any letter case and throws FormatException
			// on other text. A setting not in Settings throws KeyNotFoundException.
			return bool.Parse(Settings[s]);
		}

		public static float GetSettingFloat(Setting s)
		{
			// Parses with the current culture, the same culture ToString used when the defaults
			// were written.
			return float.Parse(Settings[s]);
		}

		/// <summary>
		/// Gets a custom defined control (like Jump, or Attack) and sees if it's pressed
		/// </summary>
		/// <returns><c>true</c>, if control was pressed, <c>false</c> otherwise.</returns>
		/// <param name="control">Control.</param>
		/// <param name="pressed">If set to <c>true</c> pressed.</param>
		public static bool GetControl(GameControl control, bool pressed = false)
		{
			// Without pressed, this reports whether any bound control is down now.
			if (!pressed)
			{
				return GetControlInputFromArray(controller, Controls[control]);
			}

			// Edge test over the whole binding set: true only when some bound control is down now
			// and none was down in oldController. With Use bound to RT and X, holding X and then
			// pulling RT gives false, since X already held the action down.
			return GetControlInputFromArray(controller, Controls[control]) && !GetControlInputFromArray(oldController, Controls[control]);
		}

		/// <summary>
		/// Gets a hard-coded control (like the d-pad, start button, ect.) and sees if it's pressed.
		/// </summary>
		/// <returns><c>true</c>, if control was pressed, <c>false</c> otherwise.</returns>
		/// <param name="control">Control.</param>
		public static bool GetControlInput(GamePadState state, Control control)
		{
			switch (control)
			{
				case Control.None:
					return false;
				case Control.A:
					return state.IsButtonDown(Buttons.A);
				case Control.B:
					return state.IsButtonDown(Buttons.B);
				case Control.X:
					return state.IsButtonDown(Buttons.X);
				case Control.Y:
					return state.IsButtonDown(Buttons.Y);
				case Control.LB:
					return state.IsButtonDown(Buttons.LeftShoulder);
				case Control.RB:
					return state.IsButtonDown(Buttons.RightShoulder);
				case Control.LT:
					// Triggers are analog from 0 to 1. A value above 0.5 counts as down, so
					// exactly 0.5 does not.
					return (state.Triggers.Left > 0.5f);
				case Control.RT:
					return  (state.Triggers.Right > 0.5f);
				case Control.Back:
					return state.IsButtonDown(Buttons.Back);
				case Control.Start:
					return state.IsButtonDown(Buttons.Start);
				case Control.LS:
					return state.IsButtonDown(Buttons.LeftStick);
				case Control.RS:
					return state.IsButtonDown(Buttons.RightStick);
				case Control.DPad_Up:
					return state.IsButtonDown(Buttons.DPadUp);
				case Control.DPad_Down:
					return state.IsButtonDown(Buttons.DPadDown);
				case Control.DPad_Left:
					return state.IsButtonDown(Buttons.DPadLeft);
				case Control.DPad_Right:
					return state.IsButtonDown(Buttons.DPadRight);
			}
			// Values outside the enum read as not pressed.
			return false;
		}

		/// <summary>
		/// Sees if an array of controls is down
		/// </summary>
		/// <returns><c>true</c>, if any part of the control was pressed, <c>false</c> otherwise.</returns>
		/// <param name="controls">Controls.</param>
		public static bool GetControlInputFromArray(GamePadState state, Control[] controls)
		{
			// Returns on the first control that reads down. An empty array gives false.
			foreach (Control c in controls)
				if (GetControlInput(state, c))
					return true;
					
			return false;
		}

		public static Vector2 GetControlStickInput(ControlStick stick, bool isOld)
		{
			// The pad reports thumbstick axes from -1 to 1, with Y positive upward.
			return new Vector2(GetControlStickInputX(stick, isOld), GetControlStickInputY(stick, isOld));
		}

		public static float GetControlStickInputX(ControlStick stick, bool isOld)
		{
			// isOld picks the previous frame's state. None, or any other value, falls through to
			// 0.
			if (isOld == false)
				switch (stick)
				{
					case ControlStick.Left:
						return controller.ThumbSticks.Left.X;
					case ControlStick.Right:
						return controller.ThumbSticks.Right.X;
				}
			else
				switch (stick)
				{
					case ControlStick.Left:
						return oldController.ThumbSticks.Left.X;
					case ControlStick.Right:
						return oldController.ThumbSticks.Right.X;
				}
			return 0f;
		}

		public static float GetControlStickInputY(ControlStick stick, bool isOld)
		{
			// Uses the same state and stick selection as the X reader, for the vertical axis.
			if (isOld == false)
				switch (stick)
				{
					case ControlStick.Left:
						return controller.ThumbSticks.Left.Y;
					case ControlStick.Right:
						return controller.ThumbSticks.Right.Y;
				}
			else
				switch (stick)
				{
					case ControlStick.Left:
						return oldController.ThumbSticks.Left.Y;
					case ControlStick.Right:
						return oldController.ThumbSticks.Right.Y;
				}
			return 0f;
		}

		/// <summary>
		/// Gets the control stick position.
		/// </summary>
		/// <returns>The stick.</returns>
		/// <param name="stick">Stick.</param>
		/// <param name="isOld">If set to <c>true</c> is old.</param>
		public static Vector2 GetStick(GameControlStick stick, bool isOld = false)
		{
			// ControlSticks maps the action to a physical stick; an action not loaded from the
			// file throws KeyNotFoundException. Passing isOld lets callers compare the stick
			// between frames.
			return GetControlStickInput(ControlSticks[stick], isOld);
		}
		#endregion
	}
}
