/*
 * Maps an XInput gamepad onto the game's player controls, mouse fields and menus, and draws the
 * matching cursors and on-screen button prompts. All state is static and shared. Init, reached
 * through CheckInit from entry points such as Update, Draw and MenuMouse, loads textures, reads
 * the devices and fills the Settings, Controls and ControlSticks dictionaries from the INI through
 * XInputConfig. Each frame, Update (in play) or MenuMouse (in menus and the inventory) polls the
 * devices through UpdateController and turns bindings into player flags and mouse fields. Each
 * ends with SetOldController, so GetControl(..., true) on the next frame sees only new presses.
 * UpdateAim turns the aim angle into a mouse position; the Draw methods render cursors and prompts
 * from the same fields, and UpdateControlDisplays drives the fading between the icons of controls
 * that have several buttons.
 */
using System;
using System.Collections.Generic;
using ExtensionMethods;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Terraria;

namespace XInputMod
{
	public class XInput
	{
		/// <summary>
		/// Same value that ToggleCursorMode compares against: the state that cycle counts up to
		/// before it wraps back to Hidden.
		/// </summary>
		public const CursorState cursorStateMax = CursorState.Precise;

		public const int siX = 0;

		public const int siY = 1;

		public const int siB = 2;

		public const int siLB = 3;

		public const int siRB = 4;

		/// <summary>
		/// Set to true by Init. LoadSettings posts the "configuration changed" chat messages only
		/// while this is true.
		/// </summary>
		public static bool IS_MOD = false;

		/// <summary>
		/// Compared with the INI's VERSION key on every LoadSettings. Any other stored value, or a
		/// missing key (read as "0.0.0"), makes LoadSettings overwrite the file with defaults.
		/// </summary>
		public static string CONFIG_FILE_VERSION = "1.5";

		/// <summary>
		/// Latest gamepad snapshot, taken by UpdateController or InitController. GetControl,
		/// GetStick and UpdateCurrentDevice all read it.
		/// </summary>
		public static GamePadState controller;

		public static KeyboardState keyboard;

		public static MouseState mouse;

		/// <summary>
		/// Snapshot copied from controller by SetOldController. GetControl(..., true) compares
		/// against it, so a press counts only on the first poll where the button is down here but
		/// was up there.
		/// </summary>
		public static GamePadState oldController;

		public static KeyboardState oldKeyboard;

		public static MouseState oldMouse;

		/// <summary>
		/// Written only by UpdateCurrentDevice. Gamepad activity is checked first and wins over
		/// keyboard or mouse activity in the same poll.
		/// </summary>
		public static bool IsUsingController = true;

		public static int xboxButtonScale = 8;

		public static float itemAim_Rotation = 0f;

		public static Vector2 itemAim_Position = Vector2.Zero;

		/// <summary>
		/// Setting values are kept as strings and parsed on every read by GetSettingBool and
		/// GetSettingFloat. A value that does not parse throws at the read site, not at load time.
		/// </summary>
		public static Dictionary<Setting, string> Settings = new Dictionary<Setting, string>();

		/// <summary>
		/// Filled with Add by LoadConfigSettings, so it must be cleared before each reload, as
		/// LoadSettings does, or the first Add throws on a duplicate key.
		/// </summary>
		public static Dictionary<Setting, SettingType> SettingTypes = new Dictionary<Setting, SettingType>();

		/// <summary>
		/// Each GameControl maps to one or more buttons, and GetControl is true when any of them is
		/// held. A GameControl missing from the INI is also missing here, and GetControl or
		/// DrawGameControl then throws KeyNotFoundException for it.
		/// </summary>
		public static Dictionary<GameControl, Control[]> Controls = new Dictionary<GameControl, Control[]>();

		/// <summary>
		/// Binds each logical stick to a physical one. GetStick indexes this directly, so every
		/// GameControlStick it is asked for must have an entry.
		/// </summary>
		public static Dictionary<GameControlStick, ControlStick> ControlSticks = new Dictionary<GameControlStick, ControlStick>();

		/// <summary>
		/// Rebuilt from empty by SetContexts on every DrawContexts call, so entries added anywhere
		/// else last only until the next draw.
		/// </summary>
		public static List<XInputContext> Contexts = new List<XInputContext>();

		public static Queue<string> Debug = new Queue<string>();

		public static List<string> DebugLog = new List<string>();

		/// <summary>
		/// These three origins are pixel pivots inside their textures. SpriteBatch.Draw places each
		/// pivot on the target position and rotates the sprite around it.
		/// </summary>
		public static readonly Vector2 Origin_CursorModeTexture = new Vector2(101f, 128f);

		public static readonly Vector2 Origin_MouseTextureFree = new Vector2(8f, 8f);

		public static readonly Vector2 Origin_MouseTexturePrecise = new Vector2(32f, 32f);

		/// <summary>
		/// Holds currentCursorState as it was at the end of the last focused Update.
		/// </summary>
		public static CursorState oldCursorState = CursorState.Hidden;

		/// <summary>
		/// Holds queuedCursorState as it was at the end of the last focused Update. The Queue
		/// branch compares against it so the tick sound plays only when the highlighted choice
		/// changes.
		/// </summary>
		public static CursorState oldQueuedCursorState = CursorState.Hidden;

		/// <summary>
		/// Drives which branch Update, UpdateAim and Draw take for cursor placement and drawing.
		/// </summary>
		public static CursorState currentCursorState = CursorState.Hidden;

		/// <summary>
		/// Remembered when CursorChange opens the Queue picker and restored if CursorChange is
		/// pressed again before anything is chosen.
		/// </summary>
		public static CursorState previousCursorState = CursorState.Hidden;

		/// <summary>
		/// Choice currently highlighted in the Queue picker. It is reset to Queue on entry, and the
		/// picker commits only once this differs from Queue.
		/// </summary>
		public static CursorState queuedCursorState = CursorState.Hidden;

		/// <summary>
		/// Opacity of the picker overlay. Each focused Update first clamps it to [0.05, 1], then
		/// multiplies it by queueFadeInc while in Queue or by queueFadeDec otherwise. Example: from
		/// 0.05, repeated ×1.25 reaches 1 after 14 updates (0.05·1.25^14 ≈ 1.14, clamped back to 1
		/// next time). From 1, repeated ×0.75 drops to or below 0.05 after 11 updates, and Draw
		/// skips the overlay at that level.
		/// </summary>
		public static float queueAlpha = 0f;

		public static float queueFadeInc = 1.25f;

		public static float queueFadeDec = 0.75f;

		public static Texture2D contextBackground;

		public static Texture2D buttonTexture;

		/// <summary>
		/// Index into the control's button array of the icon currently fading in. GetNextPhaseInt
		/// advances it, wrapping to 0.
		/// </summary>
		public static Dictionary<GameControl, int> ControlDisplayPhases = new Dictionary<GameControl, int>();

		/// <summary>
		/// Seconds since this control's icon phase last changed. It is reset to 0 when it reaches
		/// IconCycle_Delay.
		/// </summary>
		public static Dictionary<GameControl, float> ControlDisplayTimers = new Dictionary<GameControl, float>();

		/// <summary>
		/// Per-button fade amount in seconds, kept within [0, IconCycle_FadeLength].
		/// DrawGameControl maps it to an opacity between 0 and 1.
		/// </summary>
		public static Dictionary<GameControl, float[]> ControlDisplayAlphas = new Dictionary<GameControl, float[]>();

		/// <summary>
		/// Texture swapped into Main.cursorTexture by HideCursor while playing outside the
		/// inventory.
		/// </summary>
		public static Texture2D mouseTextureHidden;

		/// <summary>
		/// Main.cursorTexture as captured by InitTextures before anything replaced it. ShowCursor
		/// puts it back.
		/// </summary>
		public static Texture2D mouseTextureDefault;

		/// <summary>
		/// The three game logo textures as captured at Init. BlankLogo replaces the live ones
		/// without touching these.
		/// </summary>
		public static Texture2D defaultLogo;

		public static Texture2D defaultLogo2;

		public static Texture2D defaultLogo3;

		public static Texture2D InvHighlightTexture;

		public static Texture2D mouseTexturePrecise;

		public static Texture2D mouseTextureAim;

		public static Texture2D mouseTextureFree;

		public static Texture2D CursorModeTexture_Queue;

		public static Texture2D CursorModeTexture_Free;

		public static Texture2D CursorModeTexture_Precise;

		public static Texture2D CursorModeTexture_Hidden;

		public static Texture2D CursorModeTexture_Aim;

		/// <summary>
		/// Draw records the player's direction here each Aim frame and compares it with
		/// oldPlayerDirection. The gun sprite's flip and origin are updated only when both agree,
		/// so a direction change takes effect one drawn frame later.
		/// </summary>
		public static int currentPlayerDirection = 0;

		public static int oldPlayerDirection = 0;

		/// <summary>
		/// Flip and origin used for the aim sprite when the held item takes the useStyle branch in
		/// Draw. InitOther seeds the origin for right-facing use.
		/// </summary>
		public static SpriteEffects playerGunFlip = SpriteEffects.None;

		public static Vector2 playerGunOrigin;

		public static bool hideMouse = false;

		/// <summary>
		/// Cursor target in screen pixels, moved by the right stick in Precise and Free modes and
		/// recomputed from the player's position in Hidden mode.
		/// </summary>
		public static float aimX = 0f;

		public static float aimY = 0f;

		/// <summary>
		/// In Precise mode, aimX/aimY snapped down to the 16-pixel tile grid in screen space. Draw
		/// uses this for the block frame.
		/// </summary>
		public static float smoothAimX = 0f;

		public static float smoothAimY = 0f;

		/// <summary>
		/// Sprite rotation computed by UpdateAim from the shot direction, used for the gun-style
		/// aim sprite.
		/// </summary>
		public static float drawAngle = 0f;

		/// <summary>
		/// Raw aim angle from the right stick (Aim mode) or from the movement stick (while
		/// grappling). It comes from Atan2(x, -y), so straight up on the stick is π.
		/// </summary>
		public static float angle = 0f;

		/// <summary>
		/// angle eased toward the previous frame's value by UpdateAim. Draw and the mouse placement
		/// use this smoothed value.
		/// </summary>
		public static float smoothAngle = 0f;

		public static float oldAimX = 0f;

		public static float oldAimY = 0f;

		public static float oldAngle = 0f;

		public static float aimAccel = 0f;

		/// <summary>
		/// When true, SetContexts shows the reset-confirmation prompts instead of the normal
		/// main-menu prompts.
		/// </summary>
		public static bool MainMenuDeleteConfigMode = false;

		/// <summary>
		/// Fractional recipe index moved by the right stick in the inventory. Only its clamped
		/// integer part is copied to Main.focusRecipe, so small stick moves build up over several
		/// frames before the highlighted recipe changes.
		/// </summary>
		public static float FocusRecipe = 0;

		/// <summary>
		/// Menu cursor target in screen pixels. smoothMenuMouseX/Y average it with the previous
		/// smoothed position, and that average becomes Main.mouseX/Y on the next frame.
		/// </summary>
		public static float menuMouseX = 0f;

		public static float menuMouseY = 0f;

		public static float smoothMenuMouseX = 0f;

		public static float smoothMenuMouseY = 0f;

		public static float oldMenuMouseX = 0f;

		public static float oldMenuMouseY = 0f;

		/// <summary>
		/// Speed multiplier for the menu cursor. It grows by 0.1 per frame while the stick is held
		/// and resets to 1 when the stick rests.
		/// </summary>
		public static float menuCursorAccel = 0f;

		public static bool ENABLE_DEBUG = false;

		/// <summary>
		/// Cleared only at the end of a full Init. Because of that, an exception inside Init leaves
		/// it set and the next CheckInit retries Init from the start.
		/// </summary>
		public static bool NeedsInit = true;

		/// <summary>
		/// Set when Interact opens the inventory next to a chest. While it is set and no chest is
		/// open, the inventory-open paths assign NearestChest to the player.
		/// </summary>
		public static bool UsingNearestChest = false;

		/// <summary>
		/// -1 means none in range. Otherwise this is the index of the first match that the matching
		/// GetNearest... method found this frame.
		/// </summary>
		public static int NearestChest = -1;

		public static int NearestFriendlyNPC = -1;

		public static int NearestSign = -1;

		public static float elapsedSeconds = 0f;

		/// <summary>
		/// Countdown for repeated MenuAcceptAlt clicks in the inventory. It falls by 0.1 per frame
		/// while held. Each time it reaches 0 a click is sent, it restarts from targetInvGrabTime,
		/// and that target shrinks by invGrabTimeMult.
		/// </summary>
		public static float currentInvGrabTime = 1f;

		/// <summary>
		/// Example: after a release resets things (current 0, target 1), holding the button clicks
		/// at once. The next click comes about 10 frames later, and each gap after that is 5%
		/// shorter. Once the target is at or below 0.1, which takes about 45 repeats since 0.95^45
		/// ≈ 0.099, a click is sent every frame.
		/// </summary>
		public static float targetInvGrabTime = 1f;

		public static float baseInvGrabTimeTarget = 1f;

		public static float invGrabTimeMult = 0.95f;

		/// <summary>
		/// Vibration strengths set from outside. UpdateController clamps both to [0, 1], sends them
		/// to the pad, then multiplies them by 0.965. A pulse therefore halves in about 20 polls
		/// (0.965^20 ≈ 0.49).
		/// </summary>
		public static float HardRumble = 0f;

		public static float SoftRumble = 0f;

		/// <summary>
		/// True exactly when Main.netMode is 0 or 1.
		/// </summary>
		public static bool IsClient { get { return Main.netMode == 0 || Main.netMode == 1; } }

		/// <summary>
		/// Any exception during the lookup prints a red chat message and returns a brand-new Player
		/// that is not stored in Main.player. Anything written through that fallback object is not
		/// kept.
		/// </summary>
		public static Player MyPlayer
		{
			get
			{
				try { return Main.player[Main.myPlayer]; }
				catch { Main.NewText("XINPUT_ERR:VALUE_NULL(Main.player[Main.myPlayer])",255,0,0); return new Player(false); }
			}
			set
			{
				Main.player[Main.myPlayer] = value;
			}
		}

		/// <summary>
		/// Returns four strings in fixed positions: kind, display name, description, and default as
		/// text. GetSettingName and GetSettingDescription depend on those positions. The two
		/// icon-cycle entries call this method again to embed the ShowAllIcons display name. Any
		/// unknown key gets an "Unknown"/"Invalid Setting." entry instead of throwing.
		/// </summary>
		public static string[] GetConfigSectionNameDesc(string key)
		{
			switch (key)
			{
				default: { return new string[] { "Unknown", "'" + key + "'", "Invalid Setting.", "?" }; }
				case "UsePS3Icons": { return new string[] { "Toggle", "Use PS3 Icons", "Use PS3 button icons on-screen instead of Xbox 360 ones.", "Disabled" }; }
				case "ShowAllIcons": { return new string[] { "Toggle", "Show All Button Icons", "When enabled, buttons are displayed on-screen with icons of every button assigned to that action. Otherwise, only the first button assigned will show", "Enabled" }; }
				case "IconCycle_Delay": { return new string[] { "Decimal", "Button Icon Cycle Delay", "Amount of time (in seconds) that passes before changing the button icons. (If '" + GetConfigSectionNameDesc("ShowAllIcons")[1] + "' is enabled)", "2.5" }; }
				case "IconCycle_FadeLength": { return new string[] { "Decimal", "Button Icon Fade Length", "The amount of time (in seconds) it takes for each button icon to fade to the next icon. (If '" + GetConfigSectionNameDesc("ShowAllIcons")[1] + "' is enabled)", "1" }; }
				case "EnableRumble": { return new string[] { "Toggle", "Enable Rumble", "Enables vibration of the controller when you get hurt, hit something, shoot a gun, ect.", "Enabled" }; }
			}
		}

		/// <summary>
		/// Joins position 2 (description) and position 3 (default text) of the entry. Example:
		/// "EnableRumble" gives its description followed by a new line and "Default: Enabled".
		/// </summary>
		public static string GetSettingDescription(string key)
		{
			string[] desc = GetConfigSectionNameDesc(key);
			return desc[2] + "\nDefault: " + desc[3];
		}

		public static string GetSettingName(string key)
		{
			string[] desc = GetConfigSectionNameDesc(key);
			return desc[1];
		}

		/// <summary>
		/// String-keyed counterpart of GetSettingType(Setting). Any key not listed maps to
		/// SettingType.None.
		/// </summary>
		public static SettingType GetSettingType(string key)
		{
			switch (key)
			{
				default: { return SettingType.None; }
				case "UsePS3Icons": { return SettingType.Bool; }
				case "ShowAllIcons": { return SettingType.Bool; }
				case "IconCycle_Delay": { return SettingType.Float; }
				case "IconCycle_FadeLength": { return SettingType.Float; }
				case "EnableRumble": { return SettingType.Bool; }
			}
		}

		/// <summary>
		/// Points all three live logos at the same "blankLogo" gore texture. The originals stay in
		/// defaultLogo, defaultLogo2 and defaultLogo3. The lookup throws if Config.goreID has no
		/// such name.
		/// </summary>
		public static void BlankLogo()
		{
			Main.logoTexture = Main.goreTexture[Config.goreID["blankLogo"]];
			Main.logo2Texture = Main.goreTexture[Config.goreID["blankLogo"]];
			Main.logo3Texture = Main.goreTexture[Config.goreID["blankLogo"]];
		}

		/// <summary>
		/// Cheap guard that most entry points call first. Init runs at most once successfully,
		/// since it clears NeedsInit only after every step has finished.
		/// </summary>
		public static void CheckInit()
		{
			if (NeedsInit)
			{
				Init();
			}
		}

		/// <summary>
		/// Keeps every cursor coordinate at least 4 pixels inside the screen (for example [4, 796]
		/// on an 800-pixel-wide screen). It then recomputes the targeted tile from the clamped
		/// mouse. Example: mouseX 100 with screenPosition.X 1600 gives (100 + 1600) / 16 = 106.25,
		/// truncated to tile 106.
		/// </summary>
		public static void ClampCursor()
		{
			CheckInit();
            smoothMenuMouseX = MathHelper.Clamp(smoothMenuMouseX, 4f, Main.screenWidth - 4);
            smoothMenuMouseY = MathHelper.Clamp(smoothMenuMouseY, 4f, Main.screenHeight - 4);
            menuMouseX = MathHelper.Clamp(menuMouseX, 4f, Main.screenWidth - 4);
            menuMouseY = MathHelper.Clamp(menuMouseY, 4f, Main.screenHeight - 4);
            aimX = MathHelper.Clamp(aimX, 4f, Main.screenWidth - 4);
            aimY = MathHelper.Clamp(aimY, 4f, Main.screenHeight - 4);
            smoothAimX = MathHelper.Clamp(smoothAimX, 4f, Main.screenWidth - 4);
            smoothAimY = MathHelper.Clamp(smoothAimY, 4f, Main.screenHeight - 4);
            Main.mouseX = (int)MathHelper.Clamp(Main.mouseX, 4f, Main.screenWidth - 4);
            Main.mouseY = (int)MathHelper.Clamp(Main.mouseY, 4f, Main.screenHeight - 4);
            Player.tileTargetX = (int)((Main.mouseX + Main.screenPosition.X) / 16.0f);
            Player.tileTargetY = (int)((Main.mouseY + Main.screenPosition.Y) / 16.0f);
		}

		/// <summary>
		/// Draws nothing while the inventory is open. Otherwise it draws the cursor for the current
		/// mode, then the Queue picker overlay for as long as its alpha is above 0.05, which lets
		/// the overlay fade out after the picker closes.
		/// </summary>
		public static void Draw(SpriteBatch sb)
		{
			CheckInit();

			if (!Main.playerInventory)
			{
				if (currentCursorState == CursorState.Aim)
				{
					// The aim sprite is anchored at the centre of the player's hitbox in screen
					// space, with its origin on the texture's left edge so it extends outward from
					// the player.
					currentPlayerDirection = MyPlayer.direction;
					Vector2 aim_origin = new Vector2(0, mouseTextureAim.Height / 2);
					Vector2 aim_position = new Vector2(MyPlayer.position.X + MyPlayer.width / 2 - Main.screenPosition.X, MyPlayer.position.Y + MyPlayer.height / 2 - Main.screenPosition.Y);
					float sinAngle = (float)Math.Sin(smoothAngle);
					float cosAngle = (float)Math.Cos(smoothAngle);
					// Turns smoothAngle into a sprite rotation. Example: smoothAngle 0 gives
					// Atan2(0, -1) = π, minus π/2, so the sprite is rotated by π/2. WrapAngle
					// keeps the result within [-π, π].
					float aim_rotation = MathHelper.WrapAngle((float)(Math.Atan2(sinAngle, -cosAngle) - MathHelper.PiOver2));
					// Items with useStyle 5 take drawAngle from UpdateAim together with the
					// direction-based flip. All other items use aim_rotation with no flip.
					if (MyPlayer.inventory[MyPlayer.selectedItem].useStyle == 5)
					{
						if (currentPlayerDirection == oldPlayerDirection)
						{
							if (MyPlayer.direction >= 0)
							{
								playerGunOrigin = new Vector2(0, mouseTextureAim.Height / 2);
								playerGunFlip = SpriteEffects.None;
							}
							else if (MyPlayer.direction < 0)
							{
								playerGunOrigin = new Vector2(mouseTextureAim.Width, mouseTextureAim.Height / 2);
								playerGunFlip = SpriteEffects.FlipHorizontally;
							}
						}
						sb.Draw(mouseTextureAim, aim_position, mouseTextureAim.SourceRect(), Main.cursorColor * 0.5f, drawAngle, playerGunOrigin, 1.0f, playerGunFlip, 0); // Cursor - Aiming outside range
					}
					else
					{
						sb.Draw(mouseTextureAim, aim_position, mouseTextureAim.SourceRect(), Main.cursorColor * 0.5f, aim_rotation, aim_origin, 1.0f, SpriteEffects.None, 0); // Cursor - Aiming outside range
					}
					oldPlayerDirection = currentPlayerDirection;
				}
				else if (currentCursorState == CursorState.Precise)
				{
					MyPlayer.showItemIcon = true;
					// Snaps the smoothed aim to the tile grid in world space, then converts back
					// to screen space. Example: screenPosition.X 1000 and smoothAimX 250 give 1250
					// / 16 = 78, then 78·16 − 1000 = 248.
					float smoothXPos = (int)(((int)(Main.screenPosition.X + smoothAimX) / 16) * 16 - Main.screenPosition.X);
					float smoothYPos = (int)(((int)(Main.screenPosition.Y + smoothAimY) / 16) * 16 - Main.screenPosition.Y);
					Vector2 aim_position = new Vector2(smoothXPos, smoothYPos);
					Vector2 pinpointPosition = new Vector2(aimX, aimY);
					// Layer depths 0.05 and 0 order the block frame and the pinpoint within the
					// batch, which matters only when the batch sorts by depth.
					sb.Draw(mouseTexturePrecise, aim_position, mouseTexturePrecise.SourceRect(), Main.cursorColor * 0.5f, 0, Origin_MouseTexturePrecise, 1.0f, SpriteEffects.None, 0.05f); // Cursor - Frame of block
					sb.Draw(mouseTextureFree, pinpointPosition, mouseTextureFree.SourceRect(), Main.cursorColor, 0, Origin_MouseTextureFree, 1.0f, SpriteEffects.None, 0); // Cursor - Pinpoint
				}
				else if (currentCursorState == CursorState.Free)
				{
					Vector2 aim_position = new Vector2(Main.mouseX, Main.mouseY);
					sb.Draw(mouseTextureFree, aim_position, mouseTextureFree.SourceRect(), Main.cursorColor, 0, Origin_MouseTextureFree, 1.0f, SpriteEffects.None, 0); // Cursor - Pinpoint
				}
				// The alpha test uses the fading queueAlpha, not the mode. The picker therefore
				// keeps drawing after a choice is made, showing the chosen mode's texture until
				// the fade drops it to 0.05 or below.
				if (queueAlpha > 0.05f)
				{
					Vector2 origin = Origin_CursorModeTexture;
					Rectangle sourceRect = CursorModeTexture_Queue.SourceRect();
					// The overlay is centred horizontally and placed three quarters of the way
					// down the screen. DrawContexts positions its prompt row relative to this same
					// point.
					Vector2 screenCenter = new Vector2(Main.screenWidth / 2, Main.screenHeight * 0.75f);

					Texture2D tex = CursorModeTexture_Queue;
					if (queuedCursorState == CursorState.Queue)
						tex = CursorModeTexture_Queue;
					else if (queuedCursorState == CursorState.Free)
						tex = CursorModeTexture_Free;
					else if (queuedCursorState == CursorState.Hidden)
						tex = CursorModeTexture_Hidden;
					else if (queuedCursorState == CursorState.Aim)
						tex = CursorModeTexture_Aim;
					else if (queuedCursorState == CursorState.Precise)
						tex = CursorModeTexture_Precise;

					// Draws the chosen texture 360 times, rotated in 1-degree steps from −180° to
					// 179° around Origin_CursorModeTexture. Every copy uses the same alpha, so the
					// overlaps build up.
					for (int i = -180; i < 180; i++)
					{
						float rotation = MathHelper.ToRadians(i);
						sb.Draw(tex, screenCenter, sourceRect, Color.White * queueAlpha, rotation, origin, 1f, SpriteEffects.None, 0);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the prompts for the current situation and lays them out in one horizontally
		/// centred row. Each box is the text width plus 76 pixels, with 4 pixels between boxes.
		/// Example: text widths 40 and 60 give boxes 116 and 136. totalWidth is 260, which includes
		/// a 4-pixel gap after each box. The row starts at screenWidth/2 − 130 and the second box
		/// starts 120 pixels later.
		/// </summary>
		public static void DrawContexts(SpriteBatch sb)
		{
			SetContexts();
			float padding = 4;
			// Places the row halfway between the picker overlay's centre plus half its texture
			// height and the bottom of the screen, then raises it by half the 48-pixel box height.
			// Example: screenHeight 600 and a 200-pixel texture give 450 + (150 + 100)/2 − 24 =
			// 551. With the inventory open it is fixed 64 pixels above the bottom.
			float top = Main.screenHeight * 0.75f + (Main.screenHeight - (Main.screenHeight * 0.75f) + CursorModeTexture_Queue.Height / 2) / 2 - 24;
			if (Main.playerInventory)
			{
				top = Main.screenHeight - 64;
			}
			float height = 48;
			float totalWidth = 0;
			int contextCount = Contexts.Count;
			List<float> contextWidths = new List<float>();
			for (int i = 0; i < contextCount; i++)
			{
				float width = Main.fontItemStack.MeasureString(Contexts[i].Text).X + 64 + 12;
				totalWidth += width + padding;
				contextWidths.Add(width);
			}
			float total = 0;
			for (int i = 0; i < contextCount; i++)
			{
				Rectangle destRect = new Rectangle((int)((Main.screenWidth / 2) - totalWidth / 2 + total), (int)top, (int)contextWidths[i], (int)height);
				total += contextWidths[i] + padding;
				Contexts[i].Draw(sb, destRect);
			}
		}

		/// <summary>
		/// Logo brightness follows the world tile colour. col = (255 + 2·R)/3, so R 0 gives 85 and
		/// R 255 gives 255. The colour is then scaled by LogoA/255 for the first layer and
		/// LogoB/255 for the second. Main.LogoT chooses between the "Logo" and "Logo3" gore
		/// textures for the first layer, and "Logo2" is drawn over it. Both layers use the "Logo"
		/// size for the source rectangle and Main.logoTexture's centre as the origin.
		/// </summary>
		public static void DrawCustomLogo(SpriteBatch sb)
		{
			byte col = (byte)((255 + (Main.tileColor.R * 2)) / 3);
			Color logocolor = new Color(col, col, col);
			Color color = new Color((byte)((float)logocolor.R * (float)(Main.LogoA / 255.0)), (byte)((float)logocolor.G * (float)(Main.LogoA / 255.0)), (byte)((float)logocolor.B * (float)(Main.LogoA / 255.0)), (byte)((float)logocolor.A * (float)(Main.LogoA / 255.0)));
			Color color2 = new Color((byte)((float)logocolor.R * (float)(Main.LogoB / 255.0)), (byte)((float)logocolor.G * (float)(Main.LogoB / 255.0)), (byte)((float)logocolor.B * (float)(Main.LogoB / 255.0)), (byte)((float)logocolor.A * (float)(Main.LogoB / 255.0)));
			if (!Main.LogoT)
				sb.Draw(Main.goreTexture[Config.goreID["Logo"]], new Vector2(Main.screenWidth / 2, 85f), new Rectangle(0, 0, Main.goreTexture[Config.goreID["Logo"]].Width, Main.goreTexture[Config.goreID["Logo"]].Height), color, Config.mainInstance.logoRotation, new Vector2(Main.logoTexture.Width / 2, Main.logoTexture.Height / 2), Config.mainInstance.logoScale * 0.85f, SpriteEffects.None, 0f);
			else
				sb.Draw(Main.goreTexture[Config.goreID["Logo3"]], new Vector2(Main.screenWidth / 2, 85f), new Rectangle(0, 0, Main.goreTexture[Config.goreID["Logo"]].Width, Main.goreTexture[Config.goreID["Logo"]].Height), color, Config.mainInstance.logoRotation, new Vector2(Main.logoTexture.Width / 2, Main.logoTexture.Height / 2), Config.mainInstance.logoScale * 0.85f, SpriteEffects.None, 0f);
			sb.Draw(Main.goreTexture[Config.goreID["Logo2"]], new Vector2(Main.screenWidth / 2, 85f), new Rectangle(0, 0, Main.goreTexture[Config.goreID["Logo"]].Width, Main.goreTexture[Config.goreID["Logo"]].Height), color2, Config.mainInstance.logoRotation, new Vector2(Main.logoTexture.Width / 2, Main.logoTexture.Height / 2), Config.mainInstance.logoScale * 0.85f, SpriteEffects.None, 0f);
		}

		/// <summary>
		/// Follows the game's hotbar layout: 10 slots starting at x = 20. A slot moves down as its
		/// scale shrinks (scale 1 gives y = 20, scale 0.75 gives y = 25.5 truncated to 25). A
		/// button icon of 32·scale pixels is centred just below each slot. The slot index is cast
		/// straight to GameControl, so slot i shows the icons bound to the GameControl whose value
		/// is i.
		/// </summary>
		public static void DrawHotBar(SpriteBatch sb)
		{
			int x = 20;
			for (int index = 0; index < 10; ++index)
			{
				float scale = Main.hotbarScale[index];
				int y = (int)(20f + 22f * (1f - scale));
				Rectangle destRect = new Rectangle(x, y, (int)((double)Main.inventoryBackTexture.Width * (double)scale), (int)((double)Main.inventoryBackTexture.Height * (double)scale));
				float iconSize = scale * 32f;
				Rectangle rect = new Rectangle((int)((double)destRect.Center.X - (double)iconSize / 2.0), destRect.Bottom, (int)iconSize, (int)iconSize);
				DrawGameControl(sb, (GameControl)index, rect);
				x += (int)((double)Main.inventoryBackTexture.Width * (double)scale) + 4;
			}
		}

		/// <summary>
		/// Walks the same 4×10 grid the inventory uses, advancing by each slot's size plus 4
		/// pixels. Icons are drawn only above the first row, sized 20·inventoryScale and sitting on
		/// the slot's top edge, with column i showing the GameControl whose value is i.
		/// </summary>
		public static void DrawInventoryButtons(SpriteBatch sb)
		{
			int x = 20;
			int y = 20;
			float inventoryScale = Main.inventoryScale;
			for (int row = 0; row < 4; ++row)
			{
				for (int column = 0; column < 10; ++column)
				{
					Rectangle destRect = new Rectangle(x, y, (int)(Main.inventoryBackTexture.Width * inventoryScale), (int)(Main.inventoryBackTexture.Height * inventoryScale));
					if (row == 0)
					{
						float iconSize = inventoryScale * 20f;
						Rectangle rect = new Rectangle((int)(destRect.Center.X - (double)iconSize / 2.0), (int)(destRect.Top - (double)iconSize), (int)iconSize, (int)iconSize);
						DrawGameControl(sb, (GameControl)column, rect);
					}
					x += (int)(Main.inventoryBackTexture.Width * inventoryScale) + 4;
				}
				y += (int)(Main.inventoryBackTexture.Height * inventoryScale) + 4;
			}
		}

		/// <summary>
		/// Only reads the devices. It leaves NeedsInit set, so the first CheckInit still runs a
		/// full Init.
		/// </summary>
		public static void Editor_CheckInit()
		{
			if (NeedsInit)
			{
				InitController();
			}
		}

		/// <summary>
		/// The button sheet is a grid of 15×15 cells, one column per Control value. Example: a
		/// Control whose value is 3 starts at x = 45. The top row is used when UsePS3Icons is true
		/// and the row at y = 15 otherwise. This needs Settings to be loaded.
		/// </summary>
		public static Rectangle GetButtonRect(Control button)
		{
			int x = (int)button * 15;
			int y = 0;
			if (!GetSettingBool(Setting.UsePS3Icons))
			{
				y = 15;
			}
			return new Rectangle(x, y, 15, 15);
		}

		/// <summary>
		/// Reads a comma-separated list such as "RT, X" under [Controls], removes every space and
		/// parses each name. A missing key reads as "None" and gives [None]. An unknown or empty
		/// name makes Enum.Parse throw ArgumentException, which LoadControls catches to fall back
		/// to the default binding.
		/// </summary>
		public static Control[] GetControlArray(string key)
		{
			string ini = XInputConfig.GetString("Controls", key, "None").Replace(" ", "");
			string[] controls_raw_string = ini.Split(new char[] { ',' });
			Control[] controls = new Control[controls_raw_string.Length];
			for (int i = 0; i < controls_raw_string.Length; i++)
			{
				controls[i] = (Control)Enum.Parse(typeof(Control), controls_raw_string[i]);
			}
			return controls;
		}

		/// <summary>
		/// Display text for a button. Any Control value not listed gives "???".
		/// </summary>
		public static string GetControlName(Control c)
		{
			switch (c)
			{
				default: { return "???"; }
				case Control.None: { return "None"; }
				case Control.A: { return "A"; }
				case Control.B: { return "B"; }
				case Control.X: { return "X"; }
				case Control.Y: { return "Y"; }
				case Control.LB: { return "LB"; }
				case Control.RB: { return "RB"; }
				case Control.LT: { return "LT"; }
				case Control.RT: { return "RT"; }
				case Control.Back: { return "Back"; }
				case Control.Start: { return "Start"; }
				case Control.LS: { return "LS"; }
				case Control.RS: { return "RS"; }
				case Control.DPad_Up: { return "D-Pad Up"; }
				case Control.DPad_Down: { return "D-Pad Down"; }
				case Control.DPad_Left: { return "D-Pad Left"; }
				case Control.DPad_Right: { return "D-Pad Right"; }
			}
		}

		/// <summary>
		/// Typed defaults. SaveDefaultConfigSection stores them with ToString, so booleans become
		/// "True"/"False", which bool.Parse in GetSettingBool reads back without regard to case.
		/// </summary>
		public static object GetDefaultConfigSectionVal(Setting s)
		{
			switch (s)
			{
				default: { return ""; }
				case Setting.UsePS3Icons: { return false; }
				case Setting.ShowAllIcons: { return true; }
				case Setting.IconCycle_Delay: { return 2.5f; }
				case Setting.IconCycle_FadeLength: { return 1f; }
				case Setting.EnableRumble: { return true; }
			}
		}

		/// <summary>
		/// Binding used when the INI has none or cannot be parsed. Use shares X, Y, B, LB and RB
		/// with hotkeys 1–5, so in Update one press of such a button both selects its hotbar slot
		/// and sets the use flags on the same frame. Inventory answers to either Back or Start.
		/// </summary>
		public static Control[] GetDefaultControl(GameControl gc)
		{
			switch (gc)
			{
				default: { return new Control[] { Control.None }; }
				case GameControl.HotKeySelect1: { return new Control[] { Control.X }; }
				case GameControl.HotKeySelect2: { return new Control[] { Control.Y }; }
				case GameControl.HotKeySelect3: { return new Control[] { Control.B }; }
				case GameControl.HotKeySelect4: { return new Control[] { Control.LB }; }
				case GameControl.HotKeySelect5: { return new Control[] { Control.RB }; }
				case GameControl.HotKeySelect6: { return new Control[] { Control.None }; }
				case GameControl.HotKeySelect7: { return new Control[] { Control.None }; }
				case GameControl.HotKeySelect8: { return new Control[] { Control.None }; }
				case GameControl.HotKeySelect9: { return new Control[] { Control.None }; }
				case GameControl.HotKeySelect0: { return new Control[] { Control.None }; }
				case GameControl.Jump: { return new Control[] { Control.A }; }
				case GameControl.MenuAcceptAlt: { return new Control[] { Control.X }; }
				case GameControl.MenuAccept: { return new Control[] { Control.A }; }
				case GameControl.MainMenuMouseRight: { return new Control[] { Control.LT }; }
				case GameControl.MainMenuMouseLeft: { return new Control[] { Control.RT }; }
				case GameControl.MainMenuDeleteConfig: { return new Control[] { Control.Y }; }
				case GameControl.MenuCancel: { return new Control[] { Control.B }; }
				case GameControl.Inventory: { return new Control[] { Control.Back, Control.Start }; }
				case GameControl.HotBar_Next: { return new Control[] { Control.DPad_Right }; }
				case GameControl.HotBar_Prev: { return new Control[] { Control.DPad_Left }; }
				case GameControl.Use: { return new Control[] { Control.RT, Control.X, Control.Y, Control.B, Control.LB, Control.RB }; }
				case GameControl.Use_Alt: { return new Control[] { Control.LT }; }
				case GameControl.Interact: { return new Control[] { Control.DPad_Up }; }
				case GameControl.Grapple: { return new Control[] { Control.LS }; }
				case GameControl.Drop: { return new Control[] { Control.None }; }
				case GameControl.AutoTool: { return new Control[] { Control.None }; }
				case GameControl.QuickMana: { return new Control[] { Control.None }; }
				case GameControl.QuickBuff: { return new Control[] { Control.None }; }
				case GameControl.QuickHeal: { return new Control[] { Control.DPad_Down }; }
				case GameControl.CursorChange: { return new Control[] { Control.RS }; }
			}
		}

		/// <summary>
		/// Any GameControlStick not listed gets ControlStick.None, which GetControlStickInputX/Y
		/// read as zero on both axes.
		/// </summary>
		public static ControlStick GetDefaultControlStick(GameControlStick gcs)
		{
			switch (gcs)
			{
				default: { return ControlStick.None; }
				case GameControlStick.MovePlayer: { return ControlStick.Left; }
				case GameControlStick.MoveCursor: { return ControlStick.Right; }
				case GameControlStick.InvMove: { return ControlStick.Left; }
				case GameControlStick.InvScrollRecipes: { return ControlStick.Right; }
				case GameControlStick.MainMenuMoveSelection: { return ControlStick.Left; }
				case GameControlStick.MainMenuMoveCursor: { return ControlStick.Right; }
			}
		}

		/// <summary>
		/// Help text per GameControl. Any value not listed gives an empty string.
		/// </summary>
		public static string GetGameControlDescription(GameControl gc)
		{
			switch (gc)
			{
				default: { return ""; }
				case GameControl.HotKeySelect1: { return "Press to select item in hotbar slot #1. (Leftmost slot)"; }
				case GameControl.HotKeySelect2: { return "Press to select item in hotbar slot #2."; }
				case GameControl.HotKeySelect3: { return "Press to select item in hotbar slot #3."; }
				case GameControl.HotKeySelect4: { return "Press to select item in hotbar slot #4."; }
				case GameControl.HotKeySelect5: { return "Press to select item in hotbar slot #5."; }
				case GameControl.HotKeySelect6: { return "Press to select item in hotbar slot #6."; }
				case GameControl.HotKeySelect7: { return "Press to select item in hotbar slot #7."; }
				case GameControl.HotKeySelect8: { return "Press to select item in hotbar slot #8."; }
				case GameControl.HotKeySelect9: { return "Press to select item in hotbar slot #9."; }
				case GameControl.HotKeySelect0: { return "Press to select item in hotbar slot #0. (Rightmost slot)"; }
				case GameControl.Jump: { return "Press to Jump"; }
				case GameControl.MenuAcceptAlt: { return "Used mostly like right-clicking in menus."; }
				case GameControl.MenuAccept: { return "Similar to left-clicking in menus."; }
				case GameControl.MainMenuMouseRight: { return "Does anything right-clicking the mouse would normally do in the main menu."; }
				case GameControl.MainMenuMouseLeft: { return "Does anything left-clicking the mouse would normally do in the main menu."; }
				case GameControl.MainMenuDeleteConfig: { return "Press to be asked to delete your configuration and generate a default one."; }
				case GameControl.MenuCancel: { return "Press to go back or close menus."; }
				case GameControl.Inventory: { return "Press to open/close inventory/chest/shop."; }
				case GameControl.HotBar_Next: { return "Press to select the next item in the hotbar."; }
				case GameControl.HotBar_Prev: { return "Press to select the previous item in the hotbar."; }
				case GameControl.Use: { return "Press to use the selected item."; }
				case GameControl.Use_Alt: { return "Press to perform the alternate action of the selected item if there is one."; }
				case GameControl.Interact: { return "Press to interact with NPCs, chests, etc."; }
				case GameControl.Grapple: { return "Press to use your grappling hook."; }
				case GameControl.Drop: { return "Press to drop the selected item."; }
				case GameControl.AutoTool: { return "Hold to select the best item for the job."; }
				case GameControl.QuickMana: { return "Press to use the leftmost mana-restoring item in inventory."; }
				case GameControl.QuickBuff: { return "Press to use the leftmost buff-inducing item in inventory."; }
				case GameControl.QuickHeal: { return "Press to use the leftmost health-restoring item in inventory."; }
				case GameControl.CursorChange: { return "Press to show the cursor select menu."; }
			}
		}

		/// <summary>
		/// Display names per GameControl. Any value not listed gives an empty string.
		/// </summary>
		public static string GetGameControlName(GameControl gc)
		{
			switch (gc)
			{
				default: { return ""; }
				case GameControl.HotKeySelect1: { return "Hotkey Select #1"; }
				case GameControl.HotKeySelect2: { return "Hotkey Select #2"; }
				case GameControl.HotKeySelect3: { return "Hotkey Select #3"; }
				case GameControl.HotKeySelect4: { return "Hotkey Select #4"; }
				case GameControl.HotKeySelect5: { return "Hotkey Select #5"; }
				case GameControl.HotKeySelect6: { return "Hotkey Select #6"; }
				case GameControl.HotKeySelect7: { return "Hotkey Select #7"; }
				case GameControl.HotKeySelect8: { return "Hotkey Select #8"; }
				case GameControl.HotKeySelect9: { return "Hotkey Select #9"; }
				case GameControl.HotKeySelect0: { return "Hotkey Select #0"; }
				case GameControl.Jump: { return "Jump"; }
				case GameControl.MenuAcceptAlt: { return "Menu - Accept (Alternate)"; }
				case GameControl.MenuAccept: { return "Menu - Accept"; }
				case GameControl.MainMenuMouseRight: { return "Main Menu - Right Click Mouse"; }
				case GameControl.MainMenuMouseLeft: { return "Main Menu - Left Click Mouse"; }
				case GameControl.MainMenuDeleteConfig: { return "Main Menu - Reset to Defaults"; }
				case GameControl.MenuCancel: { return "Menu - Cancel"; }
				case GameControl.Inventory: { return "Open/Close Inventory"; }
				case GameControl.HotBar_Next: { return "HotBar - Next"; }
				case GameControl.HotBar_Prev: { return "HotBar - Previous"; }
				case GameControl.Use: { return "Use Item"; }
				case GameControl.Use_Alt: { return "Use Item (Alternate)"; }
				case GameControl.Interact: { return "Interact"; }
				case GameControl.Grapple: { return "Quick Grapple"; }
				case GameControl.Drop: { return "Throw"; }
				case GameControl.AutoTool: { return "Auto-Tool"; }
				case GameControl.QuickMana: { return "Quick Mana"; }
				case GameControl.QuickBuff: { return "Quick Buff"; }
				case GameControl.QuickHeal: { return "Quick Health"; }
				case GameControl.CursorChange: { return "Cursor Select"; }
			}
		}

		/// <summary>
		/// Returns the first chest in array order whose area overlaps the player, not the closest
		/// one. Everything is in whole tiles. Example: a chest at x = 100 matches while the
		/// player's right tile is at least 99 and left tile at most 103, with the same test
		/// vertically. Any exception ends the search with -1.
		/// </summary>
		public static void GetNearestChest()
		{
			int tileRangeV = 1;
			int tileRangeH = 1;

			try
			{
				for (int x = 0; x < Main.chest.Length; x++)
				{
					if (Main.chest[x] == null) continue;
					// Integer division turns the player's pixel edges into tile indices before
					// comparing them with the chest's tile coordinates.
					bool isRightOfChestX = MyPlayer.PlayerRect.Right / 16 >= Main.chest[x].x - tileRangeH;
					bool isLeftOfChestX = MyPlayer.PlayerRect.Left / 16 <= Main.chest[x].x + (2 + tileRangeH);
					bool isBelowChestY = MyPlayer.PlayerRect.Bottom / 16 >= Main.chest[x].y - tileRangeV;
					bool isAboveChestY = MyPlayer.PlayerRect.Top / 16 <= Main.chest[x].y + (2 + tileRangeV);

					if (isBelowChestY && isAboveChestY && isRightOfChestX && isLeftOfChestX)
					{
						NearestChest = x;
						return;
					}
				}
			}
			catch { }
			NearestChest = -1;
		}

		/// <summary>
		/// Same overlap test as GetNearestChest, done in pixels with the range multiplied by 16,
		/// and limited to entries whose townNPC flag is set. Example: an NPC at position.X 1600
		/// matches while the player's right edge is at least 1584 and left edge at most 1648. The
		/// first match in array order wins, and any exception gives -1.
		/// </summary>
		public static void GetNearestFriendlyNPC()
		{
			int tileRangeV = 1;
			int tileRangeH = 1;

			try
			{
				for (int x = 0; x < Main.npc.Length; x++)
				{
					if (Main.npc[x].townNPC)
					{
						bool isRightOfChestX = MyPlayer.PlayerRect.Right >= Main.npc[x].position.X - tileRangeH * 16;
						bool isLeftOfChestX = MyPlayer.PlayerRect.Left <= Main.npc[x].position.X + ((2 + tileRangeH) * 16);
						bool isBelowChestY = MyPlayer.PlayerRect.Bottom >= Main.npc[x].position.Y - tileRangeV * 16;
						bool isAboveChestY = MyPlayer.PlayerRect.Top <= Main.npc[x].position.Y + ((2 + tileRangeV) * 16);

						if (isBelowChestY && isAboveChestY && isRightOfChestX && isLeftOfChestX)
						{
							NearestFriendlyNPC = x;
							return;
						}
					}
				}
			}
			catch { }
			NearestFriendlyNPC = -1;
		}

		/// <summary>
		/// Same tile-space overlap test and first-match rule as GetNearestChest, applied to
		/// Main.sign, with null slots skipped.
		/// </summary>
		public static void GetNearestSign()
		{
			int tileRangeV = 1;
			int tileRangeH = 1;

			try
			{
				for (int x = 0; x < Main.sign.Length; x++)
				{
					if (Main.sign[x] == null) continue;
					bool isRightOfChestX = MyPlayer.PlayerRect.Right / 16 >= Main.sign[x].x - tileRangeH;
					bool isLeftOfChestX = MyPlayer.PlayerRect.Left / 16 <= Main.sign[x].x + (2 + tileRangeH);
					bool isBelowChestY = MyPlayer.PlayerRect.Bottom / 16 >= Main.sign[x].y - tileRangeV;
					bool isAboveChestY = MyPlayer.PlayerRect.Top / 16 <= Main.sign[x].y + (2 + tileRangeV);

					if (isBelowChestY && isAboveChestY && isRightOfChestX && isLeftOfChestX)
					{
						NearestSign = x;
						return;
					}
				}
			}
			catch { }
			NearestSign = -1;
		}

		/// <summary>
		/// Swaps in the blank cursor texture. It calls CheckInit first so that InitTextures has
		/// already captured the game's own cursor before it is replaced.
		/// </summary>
		public static void HideCursor()
		{
			CheckInit();
			if (Main.cursorTexture != mouseTextureHidden)
			{
				Main.cursorTexture = mouseTextureHidden;
			}
		}

		/// <summary>
		/// Order matters. InitOther reads mouseTextureAim, which InitTextures sets, and NeedsInit
		/// is cleared only after everything has loaded.
		/// </summary>
		public static void Init()
		{
			IS_MOD = true;
			InitTextures();
			InitOther();
			InitController();
			LoadSettings();
			NeedsInit = false;
		}

		/// <summary>
		/// True when every item slot reports IsBlankItem. The chest index must refer to an existing
		/// chest; SetContexts calls this only when NearestChest is not -1.
		/// </summary>
		public static bool IsChestEmpty(int chest)
		{
			for (int i = 0; i < Main.chest[chest].item.Length; i++)
			{
				if (!Main.chest[chest].item[i].IsBlankItem())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Interpolates between two angles in radians. Negative inputs are first moved into [0,
		/// 2π). When they are within π of each other, a plain Lerp is used. Otherwise both are
		/// shifted by π, interpolated, and π is taken off again. Example: a = 0.1, b = 6.0 become
		/// 3.2416 and 2.8584; t = 0.5 gives 3.05, and minus π that is −0.0916.
		/// </summary>
		public static float LerpAngle(float a, float b, float t)
		{
			// The assignment inside the ternary adds 2π to a and then stores the same value, so
			// the effect is a = a + 2π for negative a.
			a = a < 0 ? a += MathHelper.TwoPi : a;
			b = b < 0 ? b += MathHelper.TwoPi : b;
			if (Math.Abs(a - b) < Math.PI)
			{
				return MathHelper.Lerp(a, b, t);
			}
			a = a > MathHelper.Pi ? a - MathHelper.Pi : a + MathHelper.Pi;
			b = b > MathHelper.Pi ? b - MathHelper.Pi : b + MathHelper.Pi;
			return (MathHelper.Lerp(a, b, t) - MathHelper.Pi);
		}

		/// <summary>
		/// Linear rescale from one range to another. Example: DrawGameControl maps a fade of 0.5
		/// seconds in [0, 2] to an opacity of 0.25. If in_min equals in_max the division is by zero
		/// and the float result is not finite.
		/// </summary>
		public static float MapRange(float x, float in_min, float in_max, float out_min, float out_max)
		{
			return ((((x) - (in_min)) * ((out_max) - (out_min))) / ((in_max) - (in_min)) + (out_min));
		}

		/// <summary>
		/// Per-frame cursor and click handling for the main menu (inventory false) and the
		/// inventory (inventory true). It polls first and ends with SetOldController, so the
		/// pressed checks inside are true only on the first frame of a press. The work that depends
		/// on focus is skipped when the window is unfocused, but the old-position and controller
		/// bookkeeping after it still runs.
		/// </summary>
		public static void MenuMouse(bool inventory)
		{
			CheckInit();
			UpdateController(false);

			if (Main.gameMenu || Main.gamePaused || Main.playerInventory)
			{
				ShowCursor();
			}

			// In the main menu the InvScrollRecipes stick moves the cursor, and in the inventory
			// the InvMove stick does. Both are read here before deciding which one applies.
			Vector2 invScrollDirection = GetStick(GameControlStick.InvScrollRecipes);
			float scrollX = invScrollDirection.X;
			float scrollY = invScrollDirection.Y;

			Vector2 invMoveDirection = GetStick(GameControlStick.InvMove);
			float invMoveX = invMoveDirection.X;
			float invMoveY = invMoveDirection.Y;

			bool scrollMovedZero = (Math.Abs(scrollX) == 0f && Math.Abs(scrollY) == 0f);
			bool invMovedZero = (Math.Abs(invMoveX) == 0f && Math.Abs(invMoveY) == 0f);
			if (Main.hasFocus)
			{
				// The mouse is placed from the smoothed position of the previous frame. The new
				// stick input below only affects the next frame.
				Main.mouseX = (int)smoothMenuMouseX;
				Main.mouseY = (int)smoothMenuMouseY;

				if (!inventory)
				{
					Main.mouseLeft = GetControl(GameControl.MainMenuMouseLeft);
					Main.mouseRight = GetControl(GameControl.MainMenuMouseRight);
				}
				else
				{
					// In the inventory, the MenuAccept-based assignments further down overwrite
					// this mouseLeft.
					Main.mouseLeft = GetControl(GameControl.MenuAccept);

					bool useOther = GetControl(GameControl.MenuAcceptAlt);

					// Once the repeat interval has shrunk to 0.1 or below, a held MenuAcceptAlt
					// clicks every frame. Until then it counts currentInvGrabTime down by 0.1 per
					// frame.
					if (useOther && targetInvGrabTime <= 0.1f)
					{
						Main.mouseRight = true;
					}
					else if (useOther)
					{
						if (currentInvGrabTime <= 0)
						{
							Main.mouseRight = true;
							currentInvGrabTime = targetInvGrabTime;
							targetInvGrabTime *= invGrabTimeMult;
						}
						else
						{
							currentInvGrabTime -= 0.1f;
						}
					}
					else
					{
						// Releasing the button makes the next press click immediately and restores
						// the full repeat interval.
						currentInvGrabTime = 0f;
						targetInvGrabTime = baseInvGrabTimeTarget;
					}

					bool menuAccept = GetControl(GameControl.MenuAccept);
					bool menuAcceptAlt = GetControl(GameControl.MenuAcceptAlt);

					// Main.mouseRight keeps the repeated clicks set above; the rest follow the raw
					// button state.
					MyPlayer.controlUseItem = menuAccept;
					Main.mouseLeft = menuAccept;
					Main.mouseHC = menuAccept;
					Main.mouseReforge = menuAccept;
					MyPlayer.mouseInterface = menuAccept;

					MyPlayer.controlUseTile = menuAcceptAlt;

					// Reads the physical right stick's Y axis directly, not through ControlSticks,
					// so remapping InvScrollRecipes does not move this. Pushing up lowers the
					// index.
					FocusRecipe -= controller.ThumbSticks.Right.Y * 0.1f;

					// Opening the inventory with Interact near a chest (see Update) only sets
					// UsingNearestChest. The chest itself is attached here, or in Update's
					// inventory branch, once no chest is open.
					if (UsingNearestChest && MyPlayer.chest == -1 && NearestChest != -1)
					{
						MyPlayer.chest = NearestChest;
						MyPlayer.chestX = Main.chest[NearestChest].x;
						MyPlayer.chestY = Main.chest[NearestChest].y;
					}

					// Example with 5 recipes: Main.focusRecipe is clamped to 0–4, while
					// FocusRecipe is kept in [0.5, 4.5] so it can never drift far past either end.
					Main.focusRecipe = (int)MathHelper.Clamp(FocusRecipe, 0, Main.numAvailableRecipes - 1);
					FocusRecipe = MathHelper.Clamp(FocusRecipe, 0.5f, (float)Main.numAvailableRecipes - 0.5f);
				}

				if (!inventory)
				{
					if (!scrollMovedZero)
					{
						// Acceleration starts at 0.1 and is clamped up to 1, then grows by 0.1 per
						// held frame. It caps at 20 in the main menu, which takes 190 frames, and
						// at 10 in the inventory. Each step is stick × 1.5 × acceleration pixels.
						// The Y input is negated because the stick's Y grows upward while screen Y
						// grows downward.
						menuCursorAccel += 0.1f;
						menuCursorAccel = MathHelper.Clamp(menuCursorAccel, 1f, 20f);
						menuMouseX += scrollX * 1.5f * menuCursorAccel;
						menuMouseY += -scrollY * 1.5f * menuCursorAccel;
					}
					else
					{
						menuCursorAccel = 1f;
					}
				}
				else
				{
					if (!invMovedZero)
					{
						menuCursorAccel += 0.1f;
						menuCursorAccel = MathHelper.Clamp(menuCursorAccel, 1f, 10f);
						menuMouseX += invMoveX * 1.5f * menuCursorAccel;
						menuMouseY += -invMoveY * 1.5f * menuCursorAccel;
					}
					else
					{
						menuCursorAccel = 1f;
					}
				}

				// Averages the new target with the previous smoothed position. Example: target 100
				// and previous 80 give 90, so the cursor covers half of the remaining distance
				// each frame.
				smoothMenuMouseX = MathHelper.Lerp(menuMouseX, oldMenuMouseX, 0.5f);
				smoothMenuMouseY = MathHelper.Lerp(menuMouseY, oldMenuMouseY, 0.5f);

				// Closing the inventory copies the controller state at once, so no later pressed
				// check in this frame sees the same press.
				if (inventory && GetControl(GameControl.Inventory, true))
				{
					MyPlayer.toggleInv();
					SetOldController();
				}

				ClampCursor();
			}
			// The smoothed position is stored even without focus, so the average starts from the
			// last shown position when focus returns.
			oldMenuMouseX = smoothMenuMouseX;
			oldMenuMouseY = smoothMenuMouseY;

			SetOldController();
		}

		/// <summary>
		/// Writes the default for every name in the Setting enum to [Config], using the enum name
		/// as the key.
		/// </summary>
		public static void SaveDefaultConfigSection()
		{
			string[] names = Enum.GetNames(typeof(Setting));
			for (int i = 0; i < names.Length; i++)
			{
				Setting setting = (Setting)Enum.Parse(typeof(Setting), names[i]);
				XInputConfig.Set("Config", names[i], GetDefaultConfigSectionVal(setting).ToString());
			}
		}

		/// <summary>
		/// Writes the default binding for every name in the GameControl enum to [Controls].
		/// </summary>
		public static void SaveDefaultGameControls()
		{
			string[] names = Enum.GetNames(typeof(GameControl));
			for (int i = 0; i < names.Length; i++)
			{
				GameControl gc = (GameControl)Enum.Parse(typeof(GameControl), names[i]);
				XInputConfig.Set("Controls", names[i], GetDefaultControl(gc).ToStringArray().ToIniString());
			}
		}

		/// <summary>
		/// Writes the default stick for every name in the GameControlStick enum to [ControlSticks].
		/// </summary>
		public static void SaveDefaultGameControlSticks()
		{
			string[] names = Enum.GetNames(typeof(GameControlStick));
			for (int i = 0; i < names.Length; i++)
			{
				GameControlStick gcs = (GameControlStick)Enum.Parse(typeof(GameControlStick), names[i]);
				XInputConfig.Set("ControlSticks", names[i], GetDefaultControlStick(gcs).ToString());
			}
		}

		/// <summary>
		/// Overwrites all three sections with defaults. Nothing here reloads the dictionaries;
		/// LoadSettings does that.
		/// </summary>
		public static void SaveDefaultSettings()
		{
			SaveDefaultConfigSection();
			SaveDefaultGameControls();
			SaveDefaultGameControlSticks();
		}

		/// <summary>
		/// Only the first matching situation adds prompts, checked in this order: game menu,
		/// inventory, NPC in range, chest in range, sign in range. In play with nothing in range
		/// the list stays empty.
		/// </summary>
		public static void SetContexts()
		{
			Contexts.Clear();
			if (Main.gameMenu)
			{
				if (!MainMenuDeleteConfigMode)
				{
					Contexts.Add(new XInputContext(GameControl.MenuAccept, "Accept"));
					// A menuMode other than 0 gets an extra Back prompt.
					if (Main.menuMode != 0)
					{
						Contexts.Add(new XInputContext(GameControl.MenuCancel, "Back"));
					}
					Contexts.Add(new XInputContext(GameControl.MainMenuMouseLeft, "Left Click"));
					Contexts.Add(new XInputContext(GameControl.MainMenuMouseRight, "Right Click"));
					Contexts.Add(new XInputContext(GameControl.MainMenuDeleteConfig, "Restore Default Config"));
				}
				else
				{
					Contexts.Add(new XInputContext(GameControl.MainMenuDeleteConfig, "Are you sure you want to restore the default config, losing any custom settings?"));
					Contexts.Add(new XInputContext(GameControl.MenuAccept, "Yes"));
					Contexts.Add(new XInputContext(GameControl.MenuCancel, "No"));
				}
			}
			else if (Main.playerInventory)
			{
				Contexts.Add(new XInputContext(GameControl.MenuAccept, "Accept"));
				if (MyPlayer.chest != -1)
				{
					Contexts.Add(new XInputContext(GameControl.Inventory, "Close"));
				}
				else
				{
					Contexts.Add(new XInputContext(GameControl.Inventory, "Close Inventory"));
				}
			}
			else if (NearestFriendlyNPC != -1)
			{
				// While a conversation is open, the NPC prompts show the chat actions. Otherwise
				// they show Speak, but only when Main.npcShop is 0.
				if (MyPlayer.talkNPC != -1)
				{
					Contexts.Add(new XInputContext(GameControl.MenuAcceptAlt, "Other"));
					Contexts.Add(new XInputContext(GameControl.MenuAccept, "Shop"));
					Contexts.Add(new XInputContext(GameControl.MenuCancel, "Close"));
				}
				else
				{
					if (Main.npcShop == 0)
					{
						Contexts.Add(new XInputContext(GameControl.Interact, "Speak"));
					}
				}
			}
			else if (NearestChest != -1)
			{
				string ChestContext = "Open Chest";
				if (IsChestEmpty(NearestChest))
				{
					ChestContext = "Open Chest (Empty)";
				}
				Contexts.Add(new XInputContext(GameControl.Interact, ChestContext));
			}
			else if (NearestSign != -1)
			{
				// A sign that is open offers Close together with Save or Edit, depending on
				// Main.editSign. A sign that is in range but closed offers View Text.
				if (MyPlayer.sign != -1)
				{
					if (Main.editSign)
					{
						Contexts.Add(new XInputContext(GameControl.MenuCancel, "Close"));
						Contexts.Add(new XInputContext(GameControl.MenuAcceptAlt, "Save"));
					}
					else
					{
						Contexts.Add(new XInputContext(GameControl.MenuCancel, "Close"));
						Contexts.Add(new XInputContext(GameControl.MenuAcceptAlt, "Edit"));
					}
				}
				else
				{
					Contexts.Add(new XInputContext(GameControl.Interact, "View Text"));
				}
			}
		}

		/// <summary>
		/// Copying the current states makes every GetControl(..., true) return false until the next
		/// poll. Update uses this mid-frame so that one press triggers only one action.
		/// </summary>
		public static void SetOldController()
		{
			oldController = controller;
			oldKeyboard = keyboard;
			oldMouse = mouse;
		}

		public static void ShowCursor()
		{
			CheckInit();
			if (Main.cursorTexture != mouseTextureDefault)
			{
				Main.cursorTexture = mouseTextureDefault;
			}
		}

		/// <summary>
		/// Steps the mode to the next CursorState value in enum order, and jumps back to Hidden
		/// once Precise is reached.
		/// </summary>
		public static void ToggleCursorMode()
		{
			CheckInit();
			if (currentCursorState < CursorState.Precise)
			{
				currentCursorState++;
			}
			else if (currentCursorState >= CursorState.Precise)
			{
				currentCursorState = CursorState.Hidden;
			}
		}

		/// <summary>
		/// Per-frame gameplay input. It fades the picker overlay, polls the pad, handles the
		/// inventory toggle and proximity interactions, then movement, cursor mode, hotbar and use
		/// buttons. Edge checks made after any SetOldController call in the same frame are false,
		/// so the order of the blocks below decides which press wins.
		/// </summary>
		public static void Update()
		{
			CheckInit();

			// Everything except the final SetOldController is skipped while the game window is
			// unfocused.
			if (Main.hasFocus)
			{
				// Clamp queue alpha
				try
				{
					// Clamping comes before the fade multiply, so the alpha can go slightly
					// outside [0.05, 1] until the next Update clamps it again.
					queueAlpha = MathHelper.Clamp(queueAlpha, 0.05f, 1f);
				} catch { Main.NewText("XINPUT_ERR::VAR_NOT_LOADED(XInputControl.queueAlpha); [Contact Mod Author!]", 255, 0, 0); }

				// Set queue display alpha
				if (currentCursorState == CursorState.Queue)
				{
					// Increase queue alpha
					if (queueAlpha < 1f)
					{
						try
						{
							queueAlpha *= queueFadeInc;
						}
						catch { Main.NewText("XINPUT_ERR::VAR_NOT_LOADED(XInputControl.queueFadeInc); [Contact Mod Author!]", 255, 0, 0); }
					}
				}
				else if (currentCursorState != CursorState.Queue)
				{
					// Decrease queue alpha
					if (queueAlpha > 0f)
					{
						try
						{
							queueAlpha *= queueFadeDec;
						}
						catch { Main.NewText("XINPUT_ERR::VAR_NOT_LOADED(XInputControl.queueFadeDec); [Contact Mod Author!]", 255, 0, 0); }
					}
				}

				// Get new controller state
				UpdateController(false);

				// Get cursor (Right Stick) direction and distance (magnitude)
				Vector2 moveCursorDirection = GetStick(GameControlStick.MoveCursor);
				float cursorX = moveCursorDirection.X;
				float cursorY = moveCursorDirection.Y;

				// Get player movement (Left Stick) direction and distance (magnitude)
				Vector2 movePlayerDirection = GetStick(GameControlStick.MovePlayer);
				float x = movePlayerDirection.X;
				float y = movePlayerDirection.Y;

				// Check if player is not moving.
				bool cursorMovedZero = ((Math.Abs(cursorX) == 0f) && (Math.Abs(cursorY) == 0f));
				// Works as a square deadzone of 0.5 on each axis. Aim and Queue respond only to a
				// firm push, while Precise and Free react to any non-zero value.
				bool cursorMovedWeakly = ((Math.Abs(cursorX) < 0.5f) && (Math.Abs(cursorY) < 0.5f));
				bool playerMovedZero = ((Math.Abs(x) == 0f) && (Math.Abs(y) == 0f));

				// Opens or closes the inventory on the first frame of the press, and clears the
				// game's hovered-NPC index.
				if (GetControl(GameControl.Inventory, true))
				{
					MyPlayer.toggleInv();
					Config.mainInstance.mouseNPC = -1;
					SetOldController();
				}

				// While the inventory is closed, proximity scans run every frame so that the
				// prompts and Interact see up-to-date targets.
				if (!Main.playerInventory)
				{
					GetNearestChest();
					GetNearestFriendlyNPC();
					GetNearestSign();

					try
					{
						HideCursor();
					}
					catch
					{
						Main.NewText("XINPUT_ERR::TEXTURE2D_VALUE_NULL(XInputControl.mouseTextureHidden); [Ensure the latest GFX drivers and XNA framework are properly installed!]",255,0,0);
					}

					// During a conversation the three chat choices follow first-frame presses of
					// Cancel, Accept and AcceptAlt before NativeMethods.NPC_Shop runs.
					if (MyPlayer.talkNPC > -1)
					{
						Main.npcChatFocus1 = GetControl(GameControl.MenuCancel, true);
						Main.npcChatFocus2 = GetControl(GameControl.MenuAccept, true);
						Main.npcChatFocus3 = GetControl(GameControl.MenuAcceptAlt, true);
						NativeMethods.NPC_Shop();
						SetOldController();
					}
					// This is a separate if, not an else-if. While talking to an NPC with no sign
					// open, the gameplay block below still runs in the same frame.
					if (MyPlayer.sign > -1)
					{
						Main.npcChatFocus2 = GetControl(GameControl.MenuAcceptAlt, true);
						Main.npcChatFocus1 = GetControl(GameControl.MenuCancel, true);
						NativeMethods.NPC_Shop();
						SetOldController();
					}
					else
					{
						// Handle simple controls

						MyPlayer.controlJump = GetControl(GameControl.Jump);
						MyPlayer.controlHook = GetControl(GameControl.Grapple);
						MyPlayer.controlThrow = GetControl(GameControl.Drop);

						if (GetControl(GameControl.QuickBuff))
						{
							MyPlayer.QuickBuff();
						}

						if (GetControl(GameControl.QuickHeal))
						{
							MyPlayer.QuickHeal();
						}

						if (GetControl(GameControl.QuickMana))
						{
							MyPlayer.QuickMana();
						}

						// When a sign, a chest and an NPC are all in range, this order gives the
						// sign first claim on an Interact press. SetOldController after it stops
						// the chest and NPC blocks from also firing.
						if (NearestSign != -1 && GetControl(GameControl.Interact, true))
						{
							Main.signX = Main.sign[NearestSign].x;
							Main.signY = Main.sign[NearestSign].y;
							Main.npcShop = 0;
							Main.craftGuide = false;
							MyPlayer.dropItemCheck();
							Recipe.FindRecipes();
							MyPlayer.sign = NearestSign;
							Main.editSign = false;
							MyPlayer.talkNPC = -1;
							Main.playerInventory = false;
							MyPlayer.chest = -1;
							Main.npcChatText = "";
							Main.PlaySound(12, -1, -1, 1);
							SetOldController();
						}

						// Only opens the inventory and raises UsingNearestChest. The chest is
						// attached on a later frame by the inventory-open paths.
						if (NearestChest != -1 && GetControl(GameControl.Interact, true))
						{
							Main.playerInventory = true;
							UsingNearestChest = true;
							SetOldController();
						}

						// Starts a conversation with the NPC found this frame and fills the chat
						// text from its GetChat. It resets sign, chest and shop state first, the
						// same way the sign block does.
						if (NearestFriendlyNPC != -1 && GetControl(GameControl.Interact, true))
						{
							Main.npcShop = 0;
							Main.craftGuide = false;
							MyPlayer.dropItemCheck();
							Recipe.FindRecipes();
							MyPlayer.sign = -1;
							Main.editSign = false;
							MyPlayer.talkNPC = NearestFriendlyNPC;
							Main.playerInventory = false;
							MyPlayer.chest = -1;
							Main.npcChatText = Main.npc[NearestFriendlyNPC].GetChat();
							Main.PlaySound(24, -1, -1, 1);
							SetOldController();
						}

						// The first press remembers the current mode and opens the picker. A
						// second press before a choice restores the remembered mode.
						if (GetControl(GameControl.CursorChange, true))
						{
							if (currentCursorState != CursorState.Queue)
							{
								previousCursorState = currentCursorState;
								currentCursorState = CursorState.Queue;
								queuedCursorState = CursorState.Queue;
								try
								{
									Main.soundMenuOpen.Play();
								} catch { Main.NewText("XINPUT_ERR::SOUND_NOT_LOADED(Main.soundMenuOpen); [Ensure there is an active audio device!]",255,0,0); }
							}
							else
							{
								currentCursorState = previousCursorState;
							}

							SetOldController();
						}

						// Handle movement controls

						if (!playerMovedZero)
						{
							// Only written while the movement stick is off centre, so at rest
							// these flags are left untouched here. Up and down need more than half
							// tilt; left and right react to any horizontal tilt.
							MyPlayer.controlUp = y > 0.5f;
							MyPlayer.controlDown = y < -0.5f;
							MyPlayer.controlLeft = x < 0f;
							MyPlayer.controlRight = x > 0f;
						}

						// Horizontal tilt sets the run speed, so a half push gives a move speed of
						// 0.5.
						MyPlayer.moveSpeed = Math.Abs(x);

						// Handle cursor movement
						if (currentCursorState == CursorState.Aim)
						{
							// Polls again with a circular deadzone for cleaner angles. Stick right
							// (1, 0) gives angle π/2 and stick up (0, 1) gives π. UpdateAim turns
							// that into a mouse offset using sin for X and cos for Y, so up places
							// the mouse above the player.
							MyPlayer.showItemIcon = false;
							UpdateController(true);
							if (!cursorMovedWeakly)
							{
								angle = (float)Math.Atan2(cursorX, -cursorY);
							}
						}
						else if (currentCursorState == CursorState.Precise)
						{
							// Moves up to 2.5 pixels per frame at full tilt, then keeps the point
							// within the player's tile range around the screen centre. Example:
							// screenWidth 800 with tileRangeX 5 limits aimX to [720/2... no: to
							// [400 − 80, 400 + 80] = [320, 480].
							if (!cursorMovedZero)
							{
								aimX += cursorX * 2.5f;
								aimY -= cursorY * 2.5f;
							}
							else
							{
								aimAccel = 1f;
							}
							aimX = MathHelper.Clamp(aimX, Main.screenWidth / 2 - Player.tileRangeX * 16, Main.screenWidth / 2 + Player.tileRangeX * 16);
							aimY = MathHelper.Clamp(aimY, Main.screenHeight / 2 - Player.tileRangeY * 16, Main.screenHeight / 2 + Player.tileRangeY * 16);

							// Snaps the aim to the tile grid the same way Draw does, but with
							// truncated integer coordinates, and stores the result as the
							// block-frame position.
							float smoothXPos = (int)(((int)Main.screenPosition.X + (int)aimX) / 16) * 16 - (int)Main.screenPosition.X;
							float smoothYPos = (int)(((int)Main.screenPosition.Y + (int)aimY) / 16) * 16 - (int)Main.screenPosition.Y;
							smoothAimX = smoothXPos;
							smoothAimY = smoothYPos;

							Main.mouseX = (int)aimX;
							Main.mouseY = (int)aimY;
						}
						else if (currentCursorState == CursorState.Hidden)
						{
							// With no visible cursor, the mouse sits 8 pixels beyond the player's
							// front edge at mid-height, so item use points the way the player
							// faces. When direction is 0, aimX keeps its previous value.
							MyPlayer.showItemIcon = false;
							MyPlayer.showItemIcon2 = -1;
							if (MyPlayer.direction < 0)
							{
								aimX = (int)MyPlayer.ScreenPosition.X - 8;
							}
							else if (MyPlayer.direction > 0)
							{
								aimX = (int)MyPlayer.ScreenPosition.X + MyPlayer.width + 8;
							}

							aimY = MyPlayer.ScreenPosition.Y + MyPlayer.height / 2;

							Main.mouseX = (int)aimX;
							Main.mouseY = (int)aimY;
						}
						else if (currentCursorState == CursorState.Free)
						{
							// Free mode moves up to 5 pixels per frame with no range limit.
							// ClampCursor at the end of Update keeps it on screen.
							aimX += cursorX * 5;
							aimY -= cursorY * 5;

							Main.mouseX = (int)aimX;
							Main.mouseY = (int)aimY;
						}
						else if (currentCursorState == CursorState.Queue)
						{
							// A firm push chooses: up Free, down Hidden, left Aim, right Precise.
							// The Y axis is checked first, so a diagonal picks the vertical
							// choice. Letting the stick go back into the deadzone commits the
							// highlighted choice and plays the close sound; if nothing was
							// highlighted, the picker stays open.
							MyPlayer.showItemIcon = false;

							if (!cursorMovedWeakly)
							{
								if (cursorY > 0.5f)
								{
									queuedCursorState = CursorState.Free;
								}
								else if (cursorY < -0.5f)
								{
									queuedCursorState = CursorState.Hidden;
								}
								else if (cursorX < -0.5f)
								{
									queuedCursorState = CursorState.Aim;
								}
								else if (cursorX > 0.5f)
								{
									queuedCursorState = CursorState.Precise;
								}

								if (queuedCursorState != oldQueuedCursorState)
								{
									try
									{
										Main.soundMenuTick.Play();
									}
									catch { Main.NewText("XINPUT_ERR::SOUND_NOT_LOADED(Main.soundMenuTick); [Ensure there is an active audio device!]",255,0,0); }
								}
							}
							else
							{
								if (queuedCursorState != CursorState.Queue)
								{
									currentCursorState = queuedCursorState;
									try
									{
										Main.soundMenuClose.Play();
									}
									catch { Main.NewText("XINPUT_ERR::SOUND_NOT_LOADED(Main.soundMenuClose); [Ensure there is an active audio device!]",255,0,0); }
								}
							}
						}

						// Previous and next wrap around the 10 hotbar slots, so Previous from slot
						// 0 goes to 9 and Next from slot 9 goes to 0.
						if (GetControl(GameControl.HotBar_Prev, true))
						{
							if (MyPlayer.selectedItem >= 1)
							{
								MyPlayer.selectedItem -= 1;
							}
							else
							{
								MyPlayer.selectedItem = 9;
							}
						}
						if (GetControl(GameControl.HotBar_Next, true))
						{
							if (MyPlayer.selectedItem <= 8)
							{
								MyPlayer.selectedItem += 1;
							}
							else
							{
								MyPlayer.selectedItem = 0;
							}
						}

						// These checks see held buttons, not new presses, and the else-if chain
						// means the lowest-numbered hotkey held wins each frame.
						if (GetControl(GameControl.HotKeySelect1))
						{
							MyPlayer.selectedItem = 0;
						}
						else if (GetControl(GameControl.HotKeySelect2))
						{
							MyPlayer.selectedItem = 1;
						}
						else if (GetControl(GameControl.HotKeySelect3))
						{
							MyPlayer.selectedItem = 2;
						}
						else if (GetControl(GameControl.HotKeySelect4))
						{
							MyPlayer.selectedItem = 3;
						}
						else if (GetControl(GameControl.HotKeySelect5))
						{
							MyPlayer.selectedItem = 4;
						}
						else if (GetControl(GameControl.HotKeySelect6))
						{
							MyPlayer.selectedItem = 5;
						}
						else if (GetControl(GameControl.HotKeySelect7))
						{
							MyPlayer.selectedItem = 6;
						}
						else if (GetControl(GameControl.HotKeySelect8))
						{
							MyPlayer.selectedItem = 7;
						}
						else if (GetControl(GameControl.HotKeySelect9))
						{
							MyPlayer.selectedItem = 8;
						}
						else if (GetControl(GameControl.HotKeySelect0))
						{
							MyPlayer.selectedItem = 9;
						}

						// Use feeds the player's item-use flag and the mouse-left family together,
						// so world clicks and UI clicks follow the same buttons. Use_Alt feeds
						// both the tile-use flag and the right mouse button.
						bool use = GetControl(GameControl.Use);
						bool use_alt = GetControl(GameControl.Use_Alt);

						MyPlayer.controlUseItem = use;
						Main.mouseLeft = use;
						Main.mouseHC = use;
						Main.mouseReforge = use;
						MyPlayer.mouseInterface = use;

						MyPlayer.controlUseTile = use_alt;
						Main.mouseRight = use_alt;

						SetOldController();
					}
					SetOldController();
				}
				else
				{
					// Attaches the chest opened by Interact once the inventory is showing and no
					// chest is assigned yet.
					if (UsingNearestChest && MyPlayer.chest == -1 && NearestChest != -1)
					{
						MyPlayer.chest = NearestChest;
						MyPlayer.chestX = Main.chest[NearestChest].x;
						MyPlayer.chestY = Main.chest[NearestChest].y;
					}
					SetOldController();
				}

				// Runs after every cursor mode has moved the cursor, so the mouse and the targeted
				// tile are clamped and recomputed before the game reads them.
				ClampCursor();

				// Set Old Values

				oldCursorState = currentCursorState;
				// Saved here so the Queue branch can detect a change of highlighted choice on the
				// next frame.
				oldQueuedCursorState = queuedCursorState;
			}
			SetOldController();
		}

		/// <summary>
		/// Only makes sure Init has run; the main parameter is not read.
		/// </summary>
		public static void Update_Menu(global::Terraria.Main main)
		{
			CheckInit();
		}

		/// <summary>
		/// Polls with a circular deadzone, then works out the aim angle and, in Aim mode only,
		/// places the mouse along that angle. The distance is twice (tileRange + blockRange) tiles.
		/// Example: tileRangeX 5 and blockRange 0 give a reach of (5·16)·2 = 160 pixels
		/// horizontally from the player's centre. Outside Aim mode, holding the hook with the
		/// movement stick off centre only updates angle.
		/// </summary>
		public static void UpdateAim()
		{
			UpdateController(true);

			Vector2 movePlayerDirection = GetStick(GameControlStick.MovePlayer);
			float x = movePlayerDirection.X;
			float y = movePlayerDirection.Y;
			bool playerMovedZero = ((Math.Abs(x) == 0f) && (Math.Abs(y) == 0f));
			float sinAngle = 0;
			float cosAngle = 0;
			if (currentCursorState == CursorState.Aim)
			{
				// Weighted 75% toward last frame's angle, so each call closes a quarter of the
				// gap. LerpAngle picks the short way around when the two angles straddle the wrap
				// point.
				smoothAngle = LerpAngle(angle, oldAngle, 0.75f);
				sinAngle = (float)Math.Sin(smoothAngle);
				cosAngle = (float)Math.Cos(smoothAngle);
			}
			else if (!playerMovedZero && MyPlayer.controlHook)
			{
				angle = (float)Math.Atan2(x, -y);
				sinAngle = (float)Math.Sin(angle);
				cosAngle = (float)Math.Cos(angle);
			}
			if (currentCursorState == CursorState.Aim)
			{
				Main.mouseX = (int)(MyPlayer.position.X + MyPlayer.width / 2 - Main.screenPosition.X + (int)(sinAngle * (((Player.tileRangeX + MyPlayer.blockRange) * 16) * 2)));
				Main.mouseY = (int)(MyPlayer.position.Y + MyPlayer.height / 2 - Main.screenPosition.Y + (int)(cosAngle * (((Player.tileRangeY + MyPlayer.blockRange) * 16) * 2)));

				Vector2 shootOffset = new Vector2(MyPlayer.position.X + (float)MyPlayer.width * 0.5f, (float)MyPlayer.position.Y + (float)MyPlayer.height * 0.5f);
				// Two projectile types move the reference point. Type 9 picks a random point up to
				// 600 pixels behind the player and 300–399 pixels above. Type 51 shifts it by 6
				// pixels along the player's gravity direction.
				if (MyPlayer.inventory[MyPlayer.selectedItem].shoot == 9)
				{
					shootOffset = new Vector2(MyPlayer.position.X + (float)(MyPlayer.width * 0.5f) + Main.rand.Next(601) * (float)(-(float)MyPlayer.direction), MyPlayer.position.Y + (float)(MyPlayer.height * 0.5f) - 300f - Main.rand.Next(100));
				}
				else if (MyPlayer.inventory[MyPlayer.selectedItem].shoot == 51)
				{
					shootOffset.Y -= 6f * MyPlayer.gravDir;
				}
				float unitX = Main.mouseX + Main.screenPosition.X - shootOffset.X;
				float unitY = (Main.mouseY + Main.screenPosition.Y - shootOffset.Y);
				// The distance, then replaced by shootSpeed / distance, so the vector below has
				// length shootSpeed.
				float dist = (float)Math.Sqrt((double)(unitX * unitX + unitY * unitY));
				// If the mouse lands exactly on shootOffset the distance is zero, and this
				// division produces a value that is not finite.
				dist = (float)MyPlayer.inventory[MyPlayer.selectedItem].shootSpeed / dist;
				unitX *= dist;
				unitY *= dist;
				// Both components are multiplied by the facing direction, so for a left-facing
				// player the angle is mirrored to match the horizontal flip Draw applies to the
				// gun sprite.
				drawAngle = (float)Math.Atan2(unitY * MyPlayer.direction, unitX * MyPlayer.direction);
				oldAngle = smoothAngle;
				oldAimX = smoothAimX;
				oldAimY = smoothAimY;
			}
		}

		/// <summary>
		/// Takes fresh device snapshots, with the stick deadzone chosen by the caller, then applies
		/// rumble and works out which device is active. fromEditor skips CheckInit. The
		/// EnableRumble read still needs Settings to be loaded, so this must not run before
		/// LoadSettings.
		/// </summary>
		public static void UpdateController(bool circularDeadzone, bool fromEditor = false)
		{
			if (!fromEditor)
			{
				CheckInit();
			}
			controller = GamePad.GetState(PlayerIndex.One, circularDeadzone ? GamePadDeadZone.Circular : GamePadDeadZone.IndependentAxes);
			keyboard = Keyboard.GetState();
			mouse = Mouse.GetState();

			// Strength is clamped before it is sent and decayed after, so a value set once drops
			// by 3.5% per poll until it is overwritten.
			HardRumble = MathHelper.Clamp(HardRumble, 0f, 1f);
			SoftRumble = MathHelper.Clamp(SoftRumble, 0f, 1f);

			if (GetSettingBool(Setting.EnableRumble))
			{
				GamePad.SetVibration(PlayerIndex.One, HardRumble, SoftRumble);
			}
			else
			{
				GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
			}

			HardRumble *= 0.965f;
			SoftRumble *= 0.965f;

			// Compares the new snapshots with the old ones, so it must run before SetOldController
			// copies them over.
			UpdateCurrentDevice();
		}

		public static void UpdateCurrentDevice()
		{
			// Gamepad activity is checked first and returns early, so in a poll where both kinds
			// of device are used the gamepad wins.
			if (Input.IsUsingGamePad(controller, oldController))
			{
				IsUsingController = true;
				return;
			}

			if (Input.IsUsingKeyboard(keyboard, oldKeyboard) || Input.IsUsingMouse(mouse, oldMouse))
			{
				IsUsingController = false;
			}
		}

		public static void UpdateMainMenu()
		{

		}

		/// <summary>
		/// Copies the first snapshots into the old states as well, so the very first poll reports
		/// no fresh presses.
		/// </summary>
		private static void InitController()
		{
			controller = GamePad.GetState(PlayerIndex.One);
			keyboard = Keyboard.GetState();
			mouse = Mouse.GetState();
			SetOldController();
		}

		/// <summary>
		/// Depends on mouseTextureAim, so it must run after InitTextures.
		/// </summary>
		private static void InitOther()
		{
			playerGunOrigin = new Vector2(0, mouseTextureAim.Height / 2);
		}

		private static void InitTextures()
		{
			// From Main.cs, used for resetting.
			mouseTextureDefault = Main.cursorTexture;
			defaultLogo = Main.logoTexture;
			defaultLogo2 = Main.logo2Texture;
			defaultLogo3 = Main.logo3Texture;

			// Every texture here is looked up by name in Config.goreID. A missing name throws and
			// stops Init before NeedsInit is cleared.
			InvHighlightTexture = Main.goreTexture[Config.goreID["invHighlight"]];

			mouseTextureHidden = Main.goreTexture[Config.goreID["blank"]];
			mouseTexturePrecise = Main.goreTexture[Config.goreID["mousePrecise"]];
			mouseTextureAim = Main.goreTexture[Config.goreID["mouseAim"]];
			mouseTextureFree = Main.goreTexture[Config.goreID["CursorFree"]];

			CursorModeTexture_Queue = Main.goreTexture[Config.goreID["CursorQueue_Queue"]];
			CursorModeTexture_Free = Main.goreTexture[Config.goreID["CursorQueue_Free"]];
			CursorModeTexture_Precise = Main.goreTexture[Config.goreID["CursorQueue_Precise"]];
			CursorModeTexture_Hidden = Main.goreTexture[Config.goreID["CursorQueue_Hidden"]];
			CursorModeTexture_Aim = Main.goreTexture[Config.goreID["CursorQueue_Directional"]];

			contextBackground = Main.goreTexture[Config.goreID["contextBackground"]];
			buttonTexture = Main.goreTexture[Config.goreID["ControllerButtons"]];
		}

		/// <summary>
		/// Defaults as strings for LoadConfigSettings. The bool.ToString and float.ToString results
		/// are what GetSettingBool and GetSettingFloat later parse.
		/// </summary>
		public static string GetSettingDefault(Setting s)
		{
			switch (s)
			{
				default: { return ""; }
				case Setting.EnableRumble: { return true.ToString(); }
				case Setting.IconCycle_Delay: { return 2.5f.ToString(); }
				case Setting.IconCycle_FadeLength: { return 1.0f.ToString(); }
				case Setting.ShowAllIcons: { return true.ToString(); }
				case Setting.UsePS3Icons: { return false.ToString(); }
			}
		}

		/// <summary>
		/// Setting-keyed counterpart of GetSettingType(string). Any value not listed maps to
		/// SettingType.None.
		/// </summary>
		public static SettingType GetSettingType(Setting s)
		{
			switch (s)
			{
				default: { return SettingType.None; }
				case Setting.EnableRumble: { return SettingType.Bool; }
				case Setting.IconCycle_Delay: { return SettingType.Float; }
				case Setting.IconCycle_FadeLength: { return SettingType.Float; }
				case Setting.ShowAllIcons: { return SettingType.Bool; }
				case Setting.UsePS3Icons: { return SettingType.Bool; }
			}
		}

		/// <summary>
		/// Rebuilds every dictionary from the INI. The clears come first because the loaders fill
		/// the dictionaries with Add, which throws on duplicates. Settings are loaded before
		/// controls because LoadControls reads IconCycle_FadeLength to seed the icon alphas.
		/// Controls and sticks are written back straight after loading, so the file keeps only the
		/// entries that were accepted, in normalised form.
		/// </summary>
		public static void LoadSettings()
		{
			// Clear out all dictionaries
			Settings.Clear();
			Controls.Clear();
			ControlSticks.Clear();
			SettingTypes.Clear();
			ControlDisplayPhases.Clear();
			ControlDisplayTimers.Clear();
			ControlDisplayAlphas.Clear();

			// Regenerate the file with defaults if its version doesn't match
			if (XInputConfig.GetString("INI", "VERSION", "0.0.0") != CONFIG_FILE_VERSION)
			{
				if (IS_MOD)
				{
					// Next(0, 100) returns 0–99, so values 95–99 give a 5-in-100 chance of the
					// extra lines.
					if (Main.rand.Next(0, 100) >= 95)
					{
						Config.messages.Add("(>'_')># I was gonna give you this waffle...");
						Config.messages.Add("#<('_'<) But then I was like,");
						Config.messages.Add("(>'#'<) \"I'm hungry.\"");
						Config.messages.Add("(>'-'<) So I ate it.");
						Config.messages.Add("(>^-^<)");
						Config.messages.Add(" ");
						Config.messages.Add("Congratulations! There's only a 5% chance of seeing this joke!");
						Config.messages.Add(" ");
						Config.messages.Add("But seriously though...");
						Config.messages.Add(" ");
					}

					Config.messages.Add("The structure of XInput: Total Conversion configuration files has changed. :D");
					Config.messages.Add("Any previous settings have been replaced with defaults, sorry. D:");
				}
				// Overwrites the file with defaults before anything is read, so the loads below
				// always see the current layout after a version change.
				XInputConfig.SaveDefaultFile();
			}

			// Load settings in INI into appropriate dictionaries
			Settings = LoadConfigSettings();

			// Load controls into their dictionary
			Controls = LoadControls();

			// Save controls created by client by resaving the whole file (Clears out old controls)
			SaveControls(Controls);

			// Load control sticks into their dictionary
			ControlSticks = LoadControlSticks();

			// Save control sticks created by client by resaving the whole file (Clears out old control sticks)
			SaveControlSticks(ControlSticks);
		}

		/// <summary>
		/// Every setting is loaded; one missing from the Config section takes its default.
		/// </summary>
		public static Dictionary<Setting, string> LoadConfigSettings()
		{
			Dictionary<Setting, string> dic = new Dictionary<Setting, string>();
			string[] key_names = Enum.GetNames(typeof(Setting));
			for (int i = 0; i < key_names.Length; i++)
			{
				Setting setting = (Setting)Enum.Parse(typeof(Setting), key_names[i]);
				// Keys come from the Setting enum, not from the file, so every setting has an
				// entry; the file value is used only when its key is present.
				dic.Add(setting, XInputConfig.GetString("Config", key_names[i], GetSettingDefault(setting)));
				SettingTypes.Add(setting, GetSettingType(setting));
			}
			return dic;
		}

		public static Dictionary<GameControlStick, ControlStick> LoadControlSticks()
		{
			Dictionary<GameControlStick, ControlStick> dic = new Dictionary<GameControlStick, ControlStick>();

			// Keys come from the file here. A name that is not a GameControlStick, or a value that
			// is not a ControlStick, is reported in chat and left out of the result.
			string[] key_names = XInputConfig.GetIni().GetKeyNames("ControlSticks");

			for (int i = 0; i < key_names.Length; i++)
			{
				try
				{
					GameControlStick controlStick = (GameControlStick)Enum.Parse(typeof(GameControlStick), key_names[i]);
					ControlStick stick = (ControlStick)Enum.Parse(typeof(ControlStick), XInputConfig.GetString("ControlSticks", key_names[i], "None"));

					dic.Add(controlStick, stick);
				}
				catch (ArgumentException)
				{
					Main.NewText(string.Format("'{0}' in 'XInput_Config.ini' is not a valid GameControlStick.", key_names[i]),255,0,0);
				}
			}
			return dic;
		}

		/// <summary>
		/// Joins buttons with ", ", for example [RT, X] becomes "RT, X". GetControlArray removes
		/// the spaces again when reading.
		/// </summary>
		public static void SaveControls(Dictionary<GameControl, Control[]> controls)
		{
			foreach (KeyValuePair<GameControl, Control[]> kv in controls)
			{
				string props = "";
				for (int i = 0; i < kv.Value.Length; i++)
				{
					props += kv.Value[i].ToString("G");
					if (i < kv.Value.Length - 1)
					{
						props += ", ";
					}
				}
				XInputConfig.Set("Controls", kv.Key.ToString("G"), props);
			}
		}

		public static void SaveSettings(Dictionary<Setting, string> settings)
		{
			foreach (KeyValuePair<Setting, string> kv in settings)
			{
				XInputConfig.Set("Config", kv.Key.ToString("G"), kv.Value);
			}
		}

		/// <summary>
		/// One stick name per key, written with its enum name.
		/// </summary>
		public static void SaveControlSticks(Dictionary<GameControlStick, ControlStick> controlSticks)
		{
			foreach (KeyValuePair<GameControlStick, ControlStick> kv in controlSticks)
			{
				string props = "";
				props += kv.Value.ToString("G");
				XInputConfig.Set("ControlSticks", kv.Key.ToString("G"), props);
			}
		}

		/// <summary>
		/// Unknown controls are skipped silently, and a control whose binding names no button
		/// takes its default. The display dictionaries are filled only for the controls kept.
		/// </summary>
		public static Dictionary<GameControl, Control[]> LoadControls()
		{
			// The inner catch handles an unparsable button list by using the GameControl's
			// default. The outer catch drops keys that are not GameControl names, including the
			// case where the fallback's own Enum.Parse throws.
			Dictionary<GameControl, Control[]> dic = new Dictionary<GameControl, Control[]>();

			string[] key_names = XInputConfig.GetIni().GetKeyNames("Controls");

			for (int i = 0; i < key_names.Length; i++)
			{
				try
				{
					Control[] controls;
					try
					{
						controls = GetControlArray(key_names[i]);
					}
					catch (ArgumentException)
					{
						controls = GetDefaultControl((GameControl)Enum.Parse(typeof(GameControl), key_names[i]));
					}
					// The first button starts fully shown (fade = IconCycle_FadeLength) and the
					// rest start hidden, so before any cycling only the first icon is visible.
					float[] alphas = new float[controls.Length];

					for (int p = 0; p < controls.Length; p++)
					{
						if (p > 0)
						{
							alphas[p] = 0f;
						}
						else
						{
							alphas[p] = GetSettingFloat(Setting.IconCycle_FadeLength);
						}
					}

					GameControl gc = (GameControl)Enum.Parse(typeof(GameControl), key_names[i]);

					// The result and the three display dictionaries get entries for the same keys.
					// UpdateControlDisplays indexes all four with each key of Controls, so they
					// must stay in step.
					dic.Add(gc, controls);
					ControlDisplayPhases.Add(gc, 0);
					ControlDisplayTimers.Add(gc, 0f);
					ControlDisplayAlphas.Add(gc, alphas);
				}
				catch (ArgumentException)
				{
				}
			}
			return dic;
		}

		/// <summary>
		/// Every icon is drawn into the same rectangle. With ShowAllIcons on, their opacities,
		/// mapped from fade seconds to 0–1, cross-fade from one button to the next; with it off
		/// only the first button is drawn. None bindings are skipped, and a control missing from
		/// Controls throws.
		/// </summary>
		public static void DrawGameControl(SpriteBatch sb, GameControl control, Rectangle destRect)
		{
			Control[] controls = Controls[control];

			for (int i = 0; i < controls.Length; i++)
			{
				if (i == 0 || GetSettingBool(Setting.ShowAllIcons))
				{
					if (controls[i] != Control.None)
					{
						Rectangle srcRect = GetButtonRect(controls[i]);
						Color col = Color.White * MapRange(ControlDisplayAlphas[control][i], 0, GetSettingFloat(Setting.IconCycle_FadeLength), 0, 1);

						sb.Draw(buttonTexture, destRect, srcRect, col);
					}
				}
			}
		}

		/// <summary>
		/// Throws if the setting is missing or its text is not a boolean.
		/// </summary>
		public static bool GetSettingBool(Setting s)
		{
			return bool.Parse(Settings[s]);
		}

		/// <summary>
		/// Throws if the setting is missing or its text is not a number in the current culture's
		/// format.
		/// </summary>
		public static float GetSettingFloat(Setting s)
		{
			return float.Parse(Settings[s]);
		}

		/// <summary>
		/// With pressed set, true only on the first poll where a bound button is down after the old
		/// snapshot had none of them down. Holding the button stays false until it is released and
		/// pressed again.
		/// </summary>
		public static bool GetControl(GameControl control, bool pressed = false)
		{
			if (!pressed)
			{
				return GetControlInputFromArray(controller, Controls[control]);
			}
			else
			{
				return GetControlInputFromArray(controller, Controls[control]) && !GetControlInputFromArray(oldController, Controls[control]);
			}
		}

		/// <summary>
		/// Triggers count as pressed above half travel. A Control value not listed adds a chat
		/// message every time it is tested and reads as not pressed.
		/// </summary>
		public static bool GetControlInput(GamePadState state, Control control)
		{
			switch (control)
			{
				default: { Config.messages.Add(String.Format("{0} Is not found in the list of controls!", control.ToString())); return false; }
				case Control.None: { return false; }
				case Control.A: { return state.IsButtonDown(Buttons.A); }
				case Control.B: { return state.IsButtonDown(Buttons.B); }
				case Control.X: { return state.IsButtonDown(Buttons.X); }
				case Control.Y: { return state.IsButtonDown(Buttons.Y); }
				case Control.LB: { return state.IsButtonDown(Buttons.LeftShoulder); }
				case Control.RB: { return state.IsButtonDown(Buttons.RightShoulder); }
				case Control.LT: { return state.Triggers.Left > 0.50f; }
				case Control.RT: { return state.Triggers.Right > 0.50f; }
				case Control.Back: { return state.IsButtonDown(Buttons.Back); }
				case Control.Start: { return state.IsButtonDown(Buttons.Start); }
				case Control.LS: { return state.IsButtonDown(Buttons.LeftStick); }
				case Control.RS: { return state.IsButtonDown(Buttons.RightStick); }
				case Control.DPad_Up: { return state.IsButtonDown(Buttons.DPadUp); }
				case Control.DPad_Down: { return state.IsButtonDown(Buttons.DPadDown); }
				case Control.DPad_Left: { return state.IsButtonDown(Buttons.DPadLeft); }
				case Control.DPad_Right: { return state.IsButtonDown(Buttons.DPadRight); }
			}
		}

		/// <summary>
		/// True as soon as any listed button is down; an empty array is always false.
		/// </summary>
		public static bool GetControlInputFromArray(GamePadState state, Control[] controls)
		{
			for (int i = 0; i < controls.Length; i++)
			{
				if (GetControlInput(state, controls[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the bound physical stick from either the current snapshot or the old one.
		/// </summary>
		public static Vector2 GetControlStickInput(ControlStick stick, bool isOld)
		{
			return new Vector2(GetControlStickInputX(stick, isOld), GetControlStickInputY(stick, isOld));
		}

		/// <summary>
		/// None, and any other value that is not a stick, reads as 0 on this axis.
		/// </summary>
		public static float GetControlStickInputX(ControlStick stick, bool isOld)
		{
			if (!isOld)
			{
				switch (stick)
				{
					default: { return 0f; }
					case ControlStick.Left: { return controller.ThumbSticks.Left.X; }
					case ControlStick.Right: { return controller.ThumbSticks.Right.X; }
				}
			}
			else
			{
				switch (stick)
				{
					default: { return 0f; }
					case ControlStick.Left: { return oldController.ThumbSticks.Left.X; }
					case ControlStick.Right: { return oldController.ThumbSticks.Right.X; }
				}
			}
		}

		/// <summary>
		/// Same selection as the X reader. Stick Y is positive when pushed up.
		/// </summary>
		public static float GetControlStickInputY(ControlStick stick, bool isOld)
		{
			if (!isOld)
			{
				switch (stick)
				{
					default: { return 0f; }
					case ControlStick.Left: { return controller.ThumbSticks.Left.Y; }
					case ControlStick.Right: { return controller.ThumbSticks.Right.Y; }
				}
			}
			else
			{
				switch (stick)
				{
					default: { return 0f; }
					case ControlStick.Left: { return oldController.ThumbSticks.Left.Y; }
					case ControlStick.Right: { return oldController.ThumbSticks.Right.Y; }
				}
			}
		}

		/// <summary>
		/// Wraps around the control's button count. Example: with 3 buttons the phases go 0, 1, 2,
		/// 0; with one button it always stays 0.
		/// </summary>
		public static int GetNextPhaseInt(GameControl control, int current)
		{
			if (current < Controls[control].Length - 1)
			{
				return current + 1;
			}
			return 0;
		}

		/// <summary>
		/// Indexes ControlSticks directly, so a stick that is missing from the INI throws
		/// KeyNotFoundException here.
		/// </summary>
		public static Vector2 GetStick(GameControlStick stick, bool isOld = false)
		{
			return GetControlStickInput(ControlSticks[stick], isOld);
		}

		/// <summary>
		/// Call once per frame with the elapsed seconds. Example with Delay 2.5, FadeLength 1 and
		/// two buttons: button 0 starts at full opacity. After about 2.5 seconds the phase moves to
		/// 1, and over the next second button 1's fade rises from 0 to 1 while button 0's falls
		/// from 1 to 0. On the frame the phase changes, the timer is reset instead of advanced.
		/// </summary>
		public static void UpdateControlDisplays(float elapsedGameTime)
		{
			foreach (KeyValuePair<GameControl, Control[]> kv in Controls)
			{
				if (ControlDisplayTimers[kv.Key] >= GetSettingFloat(Setting.IconCycle_Delay))
				{
					ControlDisplayPhases[kv.Key] = GetNextPhaseInt(kv.Key, ControlDisplayPhases[kv.Key]);
					ControlDisplayTimers[kv.Key] = 0f;
				}
				else
				{
					ControlDisplayTimers[kv.Key] += elapsedGameTime;
				}

				for (int i = 0; i < kv.Value.Length; i++)
				{
					// Only the current phase's fade grows; every other button fades out at the
					// same rate, and all stay within [0, IconCycle_FadeLength].
					if (i == ControlDisplayPhases[kv.Key])
					{
						ControlDisplayAlphas[kv.Key][i] += elapsedGameTime;
						ControlDisplayAlphas[kv.Key][i] = MathHelper.Clamp(ControlDisplayAlphas[kv.Key][i], 0, GetSettingFloat(Setting.IconCycle_FadeLength));
					}
					else
					{
						ControlDisplayAlphas[kv.Key][i] -= elapsedGameTime;
						ControlDisplayAlphas[kv.Key][i] = MathHelper.Clamp(ControlDisplayAlphas[kv.Key][i], 0, GetSettingFloat(Setting.IconCycle_FadeLength));
					}
				}
			}
		}
	}
}
