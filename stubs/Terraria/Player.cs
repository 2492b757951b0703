// Stand-in for the game's Player: the fields the loaded parts read and set, and SavePlayer writing a plain player file.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Terraria
{
  public class Player
  {
    // The files SavePlayer wrote, in order, so that a run can print them.
    public static readonly List<string> saved = new List<string>();

    public bool active;
    public int whoAmi;
    public string name = "";
    public int statLife = 100, statLifeMax = 100;
    public Item[] inventory = new Item[48];

    public Player()
    {
      for (int i = 0; i < inventory.Length; i++) inventory[i] = new Item();
    }

    public Player(bool unused) : this() { }

    public static void SavePlayer(Player player, string path)
    {
      StringBuilder text = new StringBuilder();
      text.AppendLine(player.name);
      text.AppendLine("life " + player.statLife + "/" + player.statLifeMax);
      for (int i = 0; i < player.inventory.Length; i++)
      {
        Item item = player.inventory[i];
        if (item.type != 0) text.AppendLine("slot " + i + ": " + item.name + " x" + item.stack);
      }
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
      File.WriteAllText(path, text.ToString());
      saved.Add(path);
    }
  }
}
