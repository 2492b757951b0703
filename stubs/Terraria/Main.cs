// Stand-in for the game's static world (Main): the players, items and screen that the loaded parts read and change.
// Plain fields the host (the example) sets each frame; chat lines are kept in a list that a run can print.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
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

    public static bool playerInventory;
    public static KeyboardState keyState;
    public static GameStopwatch updateTimer = new GameStopwatch();

    public static int screenWidth = 800;
    public static int screenHeight = 600;
    public static Texture2D[] goreTexture = new Texture2D[0];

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
