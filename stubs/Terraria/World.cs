// Stand-in for the game's world pieces: tiles, NPCs, lighting (full light everywhere) and NetMessage, which keeps
// what it was asked to send, as there is no network.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Terraria
{
  public class Tile
  {
    public bool active;
    public byte type;
  }

  public class NPC : Codable
  {
    public bool active, townNPC;
    public int type, width = 18, height = 40, chats;
    public string name = "";
    public Vector2 position;

    // What the NPC says when spoken to: a plain line, numbered as it is asked again.
    public string GetChat()
    {
      return name + ": hello (" + ++chats + ")";
    }
  }

  public class Chest
  {
    public int x, y;
    public Item[] item = new Item[20];

    public Chest()
    {
      for (int i = 0; i < item.Length; i++) item[i] = new Item();
    }
  }

  public class Sign
  {
    public int x, y;
    public string text = "";
  }

  // The game's crafting list; the host sets how many recipes are available, and finding them keeps that.
  public static class Recipe
  {
    public static void FindRecipes() { }
  }

  public static class Lighting
  {
    public static Color GetColor(int x, int y) { return Color.White; }
  }

  public static class NetMessage
  {
    // A message as a mod sent it: mod index, message type and the data written as the game writes it.
    public class ModData
    {
      public int mod, type;
      public byte[] data;
      public override string ToString() { return "mod " + mod + " message " + type + " [" + string.Join(" ", data) + "]"; }
    }

    public static readonly List<ModData> sent = new List<ModData>();

    public static void SendModData(int mod, int type, int remote, int ignore, params object[] data)
    {
      MemoryStream bytes = new MemoryStream();
      BinaryWriter w = new BinaryWriter(bytes);
      foreach (object o in data)
      {
        if (o is byte) w.Write((byte)o);
        else if (o is bool) w.Write((bool)o);
        else if (o is int) w.Write((int)o);
        else if (o is float) w.Write((float)o);
        else w.Write(o.ToString());
      }
      sent.Add(new ModData { mod = mod, type = type, data = bytes.ToArray() });
    }
  }
}
