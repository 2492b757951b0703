/*
 * Saves the local player's file on a repeating timer, after a delay following item pickups, on
 * death, on inventory toggles and on a key press, and then animates a save icon. Update is called
 * once per tick. Each call advances the timers by a fixed 1/60 second and compares key and
 * inventory state with the previous call. Every trigger passes through SaveMyPlayer, which checks
 * that trigger's config flag, and then SavePlayer, which writes the file and restarts the icon
 * fade that DrawSaveIcon renders.
 */
using System;
using Terraria;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using System.IO;

namespace AutoSavePlayer
{
	public enum PlayerSaveType
	{
		Timer = 0,
		Inventory = 1,
		ItemGrab = 2,
		Death = 3,
		Key = 4
	}
	public enum SaveIconState
	{
		FadeIn = 0,
		Show = 1,
		FadeOut = 2
	}
	public class AutoSaveMod
	{
		public static bool Config_SaveOnTimer = true;
		public static bool Config_SaveOnInventory = true;
		public static bool Config_SaveOnItemGrab = false;
		public static bool Config_SaveOnDeath = true;
		public static bool Config_SaveOnKey = true;

		public static int Config_TimerHour = 0;
		public static int Config_TimerMinute = 5;
		public static int Config_TimerSecond = 0;
		/// <summary>
		/// Global_Item compares these with the picked-up item's rare value: at or above the instant
		/// threshold it saves at once, and above the ignore threshold it restarts the delayed save.
		/// </summary>
		public static int Config_ItemGrabInstantSaveRarity = 0;
		public static int Config_ItemGrabIgnoreSaveRarity = 0;
		public static bool Config_ItemGrabInstant = true;
		public static bool Config_ItemGrabIgnore = true;
		public static int Config_ItemGrabTimerHour = 0;
		public static int Config_ItemGrabTimerMinute = 5;
		public static int Config_ItemGrabTimerSecond = 0;

		public static Keys Config_SaveKey = Keys.Home;
		public static bool Config_EnableIcon = true;

		public static bool IsPressingSaveKey = false;
		public static bool WasPressingSaveKey = false;

		/// <summary>
		/// Each grows by a fixed 1/60 second per Update call, not by measured wall time.
		/// </summary>
		public static TimeSpan SaveTime = new TimeSpan(0L);
		public static TimeSpan ItemGrabTime = new TimeSpan(0L);

		/// <summary>
		/// Starts true, so one item-grab save fires after the first window even without any pickup.
		/// </summary>
		public static bool IsGrabbingItems = true;

		public static Player OldPlayer = MyPlayer;
		public static bool WasInventoryOpen = false;

		public static float IconAlpha = 0f;
		public static float IconScale = 0f;
		public static SaveIconState CurrentIconState = SaveIconState.FadeOut;

		public static double IconShowTimer = 0;
		public static int IconScaleDirection = 1;
		public const float IconFadeInSpeedMult = 5f;
		public const float IconFadeOutSpeedMult = 2f;

		public const float IconScaleMax = 0.8f;
		public const float IconScaleMin = 0.7f;
		public const float IconScaleSpeed = 0.25f;
		public const double IconShowTime = 0.75d;

		/// <summary>
		/// Example: 0, 5, 0 gives 300 seconds, reached after 18000 Update calls; an all-zero timer
		/// passes the check on every call.
		/// </summary>
		public static TimeSpan Config_Timer { get { return new TimeSpan(Config_TimerHour, Config_TimerMinute, Config_TimerSecond); } }
		public static TimeSpan Config_ItemGrabTimer { get { return new TimeSpan(Config_ItemGrabTimerHour, Config_ItemGrabTimerMinute, Config_ItemGrabTimerSecond); } }

		public static Player MyPlayer
		{
			get
			{
				return Main.player[Main.myPlayer];
			}
			set
			{
				Main.player[Main.myPlayer] = value;
			}
		}

		public static void LoadConfig()
		{
			Config_SaveOnTimer = Settings.GetBool("Config_SaveOnTimer", null);

			Config_TimerHour = Settings.GetInt("Config_TimerHour", null);
			Config_TimerMinute = Settings.GetInt("Config_TimerMinute", null);
			Config_TimerSecond = Settings.GetInt("Config_TimerSecond", null);

			Config_ItemGrabTimerHour = Settings.GetInt("Config_ItemGrabTimerHour", null);
			Config_ItemGrabTimerMinute = Settings.GetInt("Config_ItemGrabTimerMinute", null);
			Config_ItemGrabTimerSecond = Settings.GetInt("Config_ItemGrabTimerSecond", null);

			// The choice strings must be integers and the key setting a Keys member name, or
			// Int32.Parse and Enum.Parse throw.
			Config_ItemGrabInstantSaveRarity = Int32.Parse(Settings.GetChoice("Config_ItemGrabInstantSaveRarity", null));
			Config_ItemGrabIgnoreSaveRarity = Int32.Parse(Settings.GetChoice("Config_ItemGrabIgnoreSaveRarity", null));

			Config_ItemGrabInstant = Settings.GetBool("Config_ItemGrabInstant", null);
			Config_ItemGrabIgnore = Settings.GetBool("Config_ItemGrabIgnore", null);

			Config_SaveOnInventory = Settings.GetBool("Config_SaveOnInventory", null);
			Config_SaveOnItemGrab = Settings.GetBool("Config_SaveOnItemGrab", null);
			Config_SaveOnDeath = Settings.GetBool("Config_SaveOnDeath", null);
			Config_SaveOnKey = Settings.GetBool("Config_SaveOnKey", null);

			Config_SaveKey = (Keys)Enum.Parse(typeof(Keys), Settings.GetString("Config_SaveKey", null));
			Config_EnableIcon = Settings.GetBool("Config_EnableIcon", null);
		}
		public static void Update()
		{
			IsPressingSaveKey = Main.keyState.IsKeyDown(Config_SaveKey);

			// TicksPerSecond / 60 is 166666 ticks after integer division, just under 1/60 second.
			SaveTime += new TimeSpan(TimeSpan.TicksPerSecond / 60);

			if (IsGrabbingItems)
			{
				ItemGrabTime += new TimeSpan(TimeSpan.TicksPerSecond / 60);
			}

			// FadeIn adds 5/60 alpha per call, about 12 calls to full; Show then holds for 0.75 s,
			// about 45 calls; FadeOut subtracts about 1/30 per call. A new save restarts FadeIn
			// from whatever alpha remains.
			if (CurrentIconState == SaveIconState.FadeIn)
			{
				if (IconAlpha < 1f)
				{
					IconAlpha += IconFadeInSpeedMult * 0.0166667f;
				}
				else
				{
					CurrentIconState = SaveIconState.Show;
					IconShowTimer = IconShowTime;
				}
			}
			else if (CurrentIconState == SaveIconState.Show)
			{
				if (IconShowTimer > 0)
				{
					IconShowTimer -= 0.0166667f;
				}
				else
				{
					CurrentIconState = SaveIconState.FadeOut;
				}
			}
			else if (CurrentIconState == SaveIconState.FadeOut)
			{
				if (IconAlpha > 0)
				{
					IconAlpha -= 0.0333334003f;
				}
			}

			// Bounces the scale between about 0.7 and 0.8 at 0.25 per second, about 24 calls per
			// sweep; starting from 0 it first climbs for about 168 calls.
			if(IconScale > IconScaleMax)
			{
				IconScaleDirection = -1;
			}else if(IconScale < IconScaleMin)
			{
				IconScaleDirection = 1;
			}

			IconScale += 0.0166667f * IconScaleDirection * IconScaleSpeed;

			// The reset follows the call whatever Config_SaveOnTimer is, so the timer restarts
			// even when nothing is written.
			if (SaveTime.TotalSeconds >= Config_Timer.TotalSeconds)
			{
				SaveMyPlayer(PlayerSaveType.Timer);
				SaveTime = new TimeSpan(0L);
			}

			// Saves once per window: clearing IsGrabbingItems freezes ItemGrabTime until
			// Global_Item zeroes it and sets the flag again.
			if (IsGrabbingItems)
			{
				if (ItemGrabTime.TotalSeconds >= Config_ItemGrabTimer.TotalSeconds)
				{
					SaveMyPlayer(PlayerSaveType.ItemGrab);
					IsGrabbingItems = false;
				}
			}

			// Edge-triggered against the previous call's key state, so holding the key saves only
			// once.
			if (IsPressingSaveKey && !WasPressingSaveKey)
			{
				SaveMyPlayer(PlayerSaveType.Key);
			}

			// Opening and closing the inventory both count as a change.
			if (Main.playerInventory != WasInventoryOpen)
			{
				SaveMyPlayer(PlayerSaveType.Inventory);
			}

			OldPlayer = MyPlayer;
			WasInventoryOpen = Main.playerInventory;
			WasPressingSaveKey = IsPressingSaveKey;
		}
		public static void SaveMyPlayer(PlayerSaveType type)
		{
			// Skips server mode and dedicated servers; each trigger type then saves only if its
			// own config flag is set.
			if (Main.netMode < 2 && !Main.dedServ)
			{
				if (type == PlayerSaveType.Timer && Config_SaveOnTimer)
				{
					SavePlayer();
				}
				else if (type == PlayerSaveType.Inventory && Config_SaveOnInventory)
				{
					SavePlayer();
				}
				else if (type == PlayerSaveType.ItemGrab && Config_SaveOnItemGrab)
				{
					SavePlayer();
				}
				else if (type == PlayerSaveType.Death && Config_SaveOnDeath)
				{
					SavePlayer();
				}
				else if(type == PlayerSaveType.Key && Config_SaveOnKey)
				{
					SavePlayer();
				}
			}
		}
		/// <summary>
		/// Exceptions from the save are swallowed, so the icon fades in only when Player.SavePlayer
		/// returns normally.
		/// </summary>
		static void SavePlayer()
		{
			try
			{
				if (Main.netMode < 2 && !Main.dedServ)
				{
					var filepath = Path.Combine(Main.PlayerPath, Main.playerPathName);
					Player.SavePlayer(MyPlayer, filepath);
					CurrentIconState = SaveIconState.FadeIn;
				}
			}
			catch { }

		}
		public static void DrawSaveIcon(SpriteBatch sb)
		{
			// Draws a 40x40 source region centred 48 pixels from the left and bottom edges, scaled
			// about its centre and tinted by IconAlpha.
			Vector2 pos = new Vector2(48f, Main.screenHeight - 48);
			Vector2 originPos = new Vector2(20f, 20f);
			Rectangle rect = new Rectangle(0, 0, 40, 40);

			sb.Draw(Main.goreTexture[Config.goreID["SaveIcon"]], pos, rect, Color.White * IconAlpha, 0f, originPos, IconScale, SpriteEffects.None, 0f);
		}
	}
}
