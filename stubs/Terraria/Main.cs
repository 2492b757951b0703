// Stand-in for the game's static world (Main): the players, items and screen that the loaded parts read and change.
// Plain fields the host (the example) sets each frame; chat lines are kept in a list that a run can print.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Terraria
{
  // The host's update stopwatch: the game time since the world started, run by the host at 60 updates a second.
  public class GameStopwatch
  {
    public TimeSpan Elapsed;
  }

  public class Main
  {
    public static int netMode;
    public static bool dedServ;
    public static int myPlayer;
    public static Player[] player = new Player[256];
    public static Item[] item = new Item[201];
    public static NPC[] npc = new NPC[201];
    public static Projectile[] projectile = new Projectile[1000];
    public static int maxTilesX = 1000, maxTilesY = 600;
    public static double worldSurface = 200, rockLayer = 300;
    public static bool dayTime = true, bloodMoon, hardMode;
    public static Dust[] dust = new Dust[2000];
    public static Gore[] gore = new Gore[500];
    // Tile types that are solid: dirt, stone, grass and the closed door.
    public static bool[] tileSolid = Solid(0, 1, 2, 10);
    public static int[] npcFrameCount = Enumerable.Repeat(1, 600).ToArray();
    public static Texture2D[] npcTexture = Textures("NPC", 600, 40, 56);
    public static Tile[,] tile = new Tile[maxTilesX, maxTilesY];
    public static string[] tileName = new string[256];

    public static bool playerInventory, gamePaused, gameMenu, hasFocus = true;
    public static int menuMode;
    public static int mouseX, mouseY;
    public static bool mouseLeft, mouseRight, mouseLeftRelease, mouseRightRelease;
    public static bool npcChatFocus1, npcChatFocus2, npcChatFocus3;
    public static Texture2D cursorTexture = new Texture2D("Cursor", 14, 14);
    public static Color cursorColor = Color.White;
    public static Texture2D inventoryBackTexture = new Texture2D("Inventory_Back", 52, 52);
    public static float[] hotbarScale = { 1f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f, 0.75f };
    public static Texture2D logoTexture = new Texture2D("Logo", 486, 142), logo2Texture = new Texture2D("Logo2", 486, 142), logo3Texture = new Texture2D("Logo3", 486, 142);
    public static int LogoA = 255, LogoB;
    public static bool LogoT;
    public static Color tileColor = Color.White;
    public static float inventoryScale = 0.85f;
    public static SpriteFont fontItemStack = new SpriteFont("ItemStack"), fontMouseText = new SpriteFont("MouseText");
    public static Random rand = new Random(1);
    public static Chest[] chest = new Chest[1000];
    public static Sign[] sign = new Sign[1000];
    public static int npcShop, signX, signY, focusRecipe, numAvailableRecipes;
    public static bool editSign, craftGuide, mouseHC, mouseReforge;
    public static string npcChatText = "";
    // The sounds of the game's own sound table that were played, by number.
    public static readonly List<string> soundsPlayed = new List<string>();
    public static SoundEffect soundMenuTick = new SoundEffect("MenuTick");
    public static SoundEffect soundMenuOpen = new SoundEffect("MenuOpen");
    public static SoundEffect soundMenuClose = new SoundEffect("MenuClose");
    public static Vector2 screenPosition;
    public static KeyboardState keyState;
    public static GameStopwatch updateTimer = new GameStopwatch();

    public static int screenWidth = 800;
    public static int screenHeight = 600;
    public static Texture2D[] goreTexture = Textures("Gore", 100, 16, 16);
    public static Texture2D[] itemTexture = Textures("Item", 1000, 32, 32);
    public static Texture2D[] projectileTexture = Textures("Projectile", 1000, 16, 16);

    // The host's own drawing, for the parts that draw through it.
    public SpriteBatch spriteBatch = new SpriteBatch();
    // The main menu: the entry chosen this frame (-1 for none), the second choice, and the entry with focus.
    public int selectedMenu = -1, selectedMenu2 = -1, focusMenu = -1;
    public float logoRotation, logoScale = 1f;
    public int mouseNPC = -1;

    public static string PlayerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "My Games", "Terraria", "Players");
    public static string playerPathName = "player1.plr";

    public static readonly List<string> chatLines = new List<string>();

    static Main()
    {
      for (int i = 0; i < player.Length; i++)
      {
        player[i] = new Player();
        player[i].whoAmi = i;
      }
      for (int i = 0; i < item.Length; i++) item[i] = new Item();
      for (int i = 0; i < npc.Length; i++) npc[i] = new NPC();
      for (int i = 0; i < projectile.Length; i++) projectile[i] = new Projectile();
      for (int i = 0; i < dust.Length; i++) dust[i] = new Dust();
      for (int i = 0; i < gore.Length; i++) gore[i] = new Gore();
      for (int i = 0; i < maxTilesX; i++)
      {
        for (int j = 0; j < maxTilesY; j++) tile[i, j] = new Tile();
      }
    }

    private static bool[] Solid(params int[] types)
    {
      bool[] solid = new bool[1000];
      foreach (int t in types) solid[t] = true;
      return solid;
    }

    private static Texture2D[] Textures(string kind, int count, int width, int height)
    {
      Texture2D[] table = new Texture2D[count];
      for (int i = 0; i < count; i++) table[i] = new Texture2D(kind + "_" + i, width, height);
      return table;
    }

    // Draws a projectile with its PreDraw and PostDraw hooks around it.
    public void DrawProj(int i)
    {
      Projectile p = projectile[i];
      if (p.Allows("PreDraw", spriteBatch))
      {
        spriteBatch.Draw(projectileTexture[p.type], p.position - screenPosition, null, Color.White);
      }
      p.RunMethod("PostDraw", spriteBatch);
    }

    public static void PlaySound(int type, int x = -1, int y = -1, int style = 1)
    {
      soundsPlayed.Add(type + (style != 1 ? "/" + style : ""));
    }

    public static void NewText(string text, byte r, byte g, byte b)
    {
      chatLines.Add(text);
    }

    // Appends a texture to one of the texture tables and returns its index.
    public static int AddTexture(ref Texture2D[] table, Texture2D texture)
    {
      Array.Resize(ref table, table.Length + 1);
      table[table.Length - 1] = texture;
      return table.Length - 1;
    }
  }
}
