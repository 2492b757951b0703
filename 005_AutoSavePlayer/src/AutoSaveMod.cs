/*
 * Automatically saves the local player's character file on a timer, when the inventory opens or
 * closes, after item pickups, on death and on a key press, then shows a pulsing icon. The hook
 * classes pass game events to the static AutoSaveMod, but only when netMode is below 2 and the
 * game is not a dedicated server. Update runs once per tick for the local player. It advances the
 * timers and the icon animation, and it finds key and inventory changes by comparing this tick's
 * values with those stored on the previous tick. SaveMyPlayer filters each trigger by its config
 * flag. SavePlayer writes the file and starts the icon fade-in, which DrawSaveIcon renders from
 * the shared static fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.IO;
using Terraria;

namespace AutoSavePlayer
{
    public class ModGeneric
    {
        public void OnLoad()
        {
            // The config is reread here, in ModWorld.Initialize and in ModWorld.Load; each call
            // overwrites the same static fields, so repeated loads are harmless.
            if (Main.netMode < 2 && !Main.dedServ)
            {
                AutoSaveMod.LoadConfig();
            }
        }
        public void ServerCommand(string text)
        {
        }

    }
    public class ModPlayer
    {
        public bool PreKill(Player P, double Damage, int hitDirection, bool pvp, string deathText)
        {
            if (Main.netMode < 2 && !Main.dedServ)
            {
                // The save goes through SaveMyPlayer, so it only happens when Config_SaveOnDeath
                // is set; the method returns true in every case.
                AutoSaveMod.SaveMyPlayer(PlayerSaveType.Death);
            }

            return true;
        }
        public void PreUpdatePlayer(Player player)
        {
            // Update is driven only by the local player's update, so the timers advance once per
            // tick instead of once per player in the array.
            if (Main.netMode < 2 && player == AutoSaveMod.MyPlayer && !Main.dedServ)
            {
                AutoSaveMod.Update();
            }
        }
    }
    public class ModWorld
    {
        public void PostDraw(SpriteBatch spriteBatch)
        {
            if (Main.netMode < 2 && !Main.dedServ)
            {
                AutoSaveMod.DrawSaveIcon(spriteBatch);
            }
        }
        public void Initialize(int modID)
        {
            if (Main.netMode < 2 && !Main.dedServ)
            {
                AutoSaveMod.LoadConfig();
            }
        }
        public void Load()
        {
            if (Main.netMode < 2 && !Main.dedServ)
            {
                AutoSaveMod.LoadConfig();
            }
        }
    }
    public enum SaveIconState
    {
        FadeIn,
        Show,
        FadeOut
    }
    public enum PlayerSaveType
    {
        Timer,
        Inventory,
        ItemGrab,
        Death,
        Key
    }
    public class AutoSaveMod
    {
        /// <summary>
        /// Per tick the fade-in adds 5/60 ≈ 0.083 alpha, so it reaches 1 in 12 ticks. The fade-out
        /// removes 2/60, taking about 30 ticks.
        /// </summary>
        public const float IconFadeInSpeedMult = 5;
        public const float IconFadeOutSpeedMult = 2;
        public const float IconScaleMax = 0.8f;
        public const float IconScaleMin = 0.7f;
        public const float IconScaleSpeed = 0.25f;
        /// <summary>
        /// The icon stays fully visible for 0.75 s, which is about 45 ticks at the fixed 1/60 step.
        /// </summary>
        public const double IconShowTime = 0.75;

        public static bool Config_SaveOnTimer = true;
        public static bool Config_SaveOnInventory = true;
        public static bool Config_SaveOnItemGrab = false;
        public static bool Config_SaveOnDeath = true;
        public static bool Config_SaveOnKey = true;
        public static int Config_TimerHour = 0;
        public static int Config_TimerMinute = 5;
        public static int Config_TimerSecond = 0;
        /// <summary>
        /// A pickup saves instantly when its rarity is at least the instant value. It restarts the
        /// countdown only when its rarity is strictly above the ignore value.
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


        public static TimeSpan Config_Timer
        {
            get
            {
                // This is rebuilt on every read from the three fields; the defaults 0,5,0 give 300
                // s. If all three are zero, the check in Update passes on every tick.
                return new TimeSpan(Config_TimerHour, Config_TimerMinute, Config_TimerSecond);
            }
        }

        public static TimeSpan Config_ItemGrabTimer
        {
            get
            {
                return new TimeSpan(Config_ItemGrabTimerHour, Config_ItemGrabTimerMinute, Config_ItemGrabTimerSecond);
            }
        }


        public static bool IsPressingSaveKey = false;
        public static bool WasPressingSaveKey = false;
        public static TimeSpan SaveTime = new TimeSpan(0);
        public static TimeSpan ItemGrabTime = new TimeSpan(0);
        /// <summary>
        /// This starts true, so one ItemGrab save attempt happens after Config_ItemGrabTimer even
        /// before any pickup.
        /// </summary>
        public static bool IsGrabbingItems = true;

        public static Player MyPlayer
        {
            get
            {
                // This is the array slot selected by Main.myPlayer; the setter replaces that slot.
                return Main.player[Main.myPlayer];
            }
            set
            {
                Main.player[Main.myPlayer] = value;
            }
        }
        public static Player OldPlayer = MyPlayer;
        public static bool WasInventoryOpen = false;


        public static float IconAlpha = 0f;
        public static float IconScale = 0f;
        public static int IconScaleDirection = 1; // 1 is increasing. -1 is decreasing
        public static SaveIconState CurrentIconState = SaveIconState.FadeOut;
        public static double IconShowTimer = 0;


        public static void LoadConfig()
        {
            // Any value this method reads replaces the matching default field.
            Config_SaveOnTimer = Settings.GetBool("Config_SaveOnTimer");
            Config_TimerHour = Settings.GetInt("Config_TimerHour");
            Config_TimerMinute = Settings.GetInt("Config_TimerMinute");
            Config_TimerSecond = Settings.GetInt("Config_TimerSecond");

            Config_ItemGrabTimerHour = Settings.GetInt("Config_ItemGrabTimerHour");
            Config_ItemGrabTimerMinute = Settings.GetInt("Config_ItemGrabTimerMinute");
            Config_ItemGrabTimerSecond = Settings.GetInt("Config_ItemGrabTimerSecond");

            // Int32.Parse and Enum.Parse throw on text they cannot parse. Fields assigned before
            // the throw keep their new values, and later fields keep their old ones.
            Config_ItemGrabInstantSaveRarity = Int32.Parse(Settings.GetChoice("Config_ItemGrabInstantSaveRarity"));
            Config_ItemGrabIgnoreSaveRarity = Int32.Parse(Settings.GetChoice("Config_ItemGrabIgnoreSaveRarity"));
            Config_ItemGrabInstant = Settings.GetBool("Config_ItemGrabInstant");
            Config_ItemGrabIgnore = Settings.GetBool("Config_ItemGrabIgnore");

            Config_SaveOnInventory = Settings.GetBool("Config_SaveOnInventory");
            Config_SaveOnItemGrab = Settings.GetBool("Config_SaveOnItemGrab");
            Config_SaveOnDeath = Settings.GetBool("Config_SaveOnDeath");
            Config_SaveOnKey = Settings.GetBool("Config_SaveOnKey");
            Config_SaveKey = (Keys)Enum.Parse(typeof(Keys), Settings.GetString("Config_SaveKey"));

            Config_EnableIcon = Settings.GetBool("Config_EnableIcon");
        }

        public static void Update()
        {
            // The key is sampled before any checks, so the edge test below compares it with the
            // value stored at the end of the previous tick.
            IsPressingSaveKey = Main.keyState.IsKeyDown(Config_SaveKey);

            // Each update adds 1/60 s, so the timers assume a fixed 60 updates per second rather
            // than measuring real elapsed time.
            SaveTime += new TimeSpan(TimeSpan.TicksPerSecond / 60);
            if (IsGrabbingItems)
            {
                // TicksPerSecond / 60 truncates to 166666 ticks, slightly under 1/60 s. A 300 s
                // timer therefore needs 18001 updates rather than 18000.
                ItemGrabTime += new TimeSpan(TimeSpan.TicksPerSecond / 60);
            }

            // Handle Icon fading in
            if (CurrentIconState == SaveIconState.FadeIn)
            {
                if (IconAlpha < 1)
                {
                    IconAlpha += IconFadeInSpeedMult * 0.0166667f;
                }
                else
                {
                    // The show countdown is loaded only on entering Show. Alpha can overshoot 1
                    // slightly, because it is tested before each step.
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
                // FadeOut is the resting state. It stops once alpha is no longer positive, and it
                // can step slightly below zero.
                if (IconAlpha > 0)
                {
                    IconAlpha -= IconFadeOutSpeedMult * 0.0166667f;
                }
            }

            // Handle icon scale increasing or decreasing
            if (IconScale > IconScaleMax)
            {
                IconScaleDirection = -1;
            }
            else if (IconScale < IconScaleMin)
            {
                IconScaleDirection = 1;
            }

            IconScale += 0.0166667f * IconScaleDirection * IconScaleSpeed;

            if (SaveTime.TotalSeconds >= Config_Timer.TotalSeconds)
            {
                SaveMyPlayer(PlayerSaveType.Timer);
                // The counter resets even when Config_SaveOnTimer is off and no save was made.
                SaveTime = new TimeSpan(0);
            }

            if (IsGrabbingItems)
            {
                if (ItemGrabTime.TotalSeconds >= Config_ItemGrabTimer.TotalSeconds)
                {
                    SaveMyPlayer(PlayerSaveType.ItemGrab);
                    // Counting stops here until a pickup in Global_Item resets ItemGrabTime and
                    // sets this flag again, so one burst of pickups gives one delayed save.
                    IsGrabbingItems = false;
                }
            }

            // Only the transition from up to down counts, so holding the key saves once.
            if (IsPressingSaveKey && !WasPressingSaveKey)
            {
                SaveMyPlayer(PlayerSaveType.Key);
            }

            // Any change counts, so opening and closing the inventory each trigger a save.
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
            if (Main.netMode < 2 && !Main.dedServ)
            {
                // A type whose flag is off does nothing. Only SavePlayer shows the icon, so a
                // filtered trigger shows none.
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
                else if (type == PlayerSaveType.Key && Config_SaveOnKey)
                {
                    SavePlayer();
                }
            }
        }

        static void SavePlayer()
        {
            try
            {
                if (Main.netMode < 2 && !Main.dedServ)
                {
                    // The target is the current character's file, found by combining
                    // Main.PlayerPath with Main.playerPathName.
                    string savepath = System.IO.Path.Combine(Main.PlayerPath, Main.playerPathName);
                    Player.SavePlayer(MyPlayer, savepath);
                    // This runs only after Player.SavePlayer returns, so a save that throws is
                    // swallowed below and shows no icon. Setting FadeIn during a fade-out resumes
                    // from the current alpha.
                    CurrentIconState = SaveIconState.FadeIn;
                }
            }
            catch
            {
            }
        }

        public static void DrawSaveIcon(SpriteBatch sb)
        {
            // The 40×40 frame is drawn around its centre (20,20), so the icon centres 48 px from
            // the left and bottom edges. Multiplying White by IconAlpha sets its transparency.
            Vector2 pos = new Vector2(48, Main.screenHeight - 48);
            Vector2 origin = new Vector2(20, 20);
            Rectangle frame = new Rectangle(0, 0, 40, 40);
            sb.Draw(Main.goreTexture[Config.goreID["SaveIcon"]], pos, frame, Color.White * IconAlpha, 0, origin, IconScale, SpriteEffects.None, 0);
        }
    }

}
