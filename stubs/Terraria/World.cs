// Stand-in for the game's world pieces: tiles, NPCs, dust and gore (kept, not drawn), lighting (full light
// everywhere; added lights are kept), plain collision against solid tiles, WorldGen's tile changes, and NetMessage,
// which keeps what it was asked to send, as there is no network.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

namespace Terraria
{
  public class Tile
  {
    public bool active, lava;
    public ushort type;
    public byte wall;
  }

  // A non-player character: a new one takes the first free slot, with the loaded part's Global_NPC and its own
  // script class (named after it, as "Dark_Knight_NPC" for "Dark Knight") bound.
  public class NPC : Codable
  {
    // Vanilla NPCs the parts name.
    public static readonly Dictionary<string, int> vanilla = new Dictionary<string, int> { { "Werewolf", 1 } };

    public bool active, townNPC, wet, lavaWet, justHit, confused, boss, noGravity, noTileCollide, behindTiles, netUpdate;
    public int type, aiStyle, width = 18, height = 40, chats, life = 100, lifeMax = 100, damage = 10, defense, alpha, target;
    public int direction = 1, directionY = 1, spriteDirection = 1, timeLeft = 750, whoAmI, soundDelay;
    public float scale = 1f, knockBackResist = 1f, rotation;
    public double frameCounter;
    public string name = "";
    public float[] ai = new float[4];
    public Rectangle frame;
    public Vector2 position, velocity, oldPosition;
    public Vector2[] oldPos = new Vector2[10];
    private bool moved;

    public Vector2 Center { get { return position + new Vector2(width / 2f, height / 2f); } }

    public static int NewNPC(int x, int y, string name, int start = 0)
    {
      return NewNPC(x, y, Config.npcDefs.byName[name].type, start);
    }

    public static int NewNPC(int x, int y, int type, int start = 0)
    {
      int i = Array.FindIndex(Main.npc, start, n => !n.active);
      if (i < 0) return Main.npc.Length;
      NPC npc = new NPC { active = true, type = type, whoAmI = i };
      npc.name = Config.npcDefs.Name(type);
      if (Config.npcDefs.byName.ContainsKey(npc.name)) npc.aiStyle = Config.npcDefs.byName[npc.name].aiStyle;
      npc.position = new Vector2(x - npc.width / 2, y - npc.height);
      Main.npc[i] = npc;
      npc.Bind("Global_NPC", Codable.ParseName(npc.name) + "_NPC");
      npc.RunMethod("Initialize");
      return i;
    }

    // What the NPC says when spoken to: a plain line, numbered as it is asked again.
    public string GetChat()
    {
      return name + ": hello (" + ++chats + ")";
    }

    // Faces the nearest active player and targets it.
    public void TargetClosest(bool faceTarget = true)
    {
      float best = float.MaxValue;
      foreach (Player p in Main.player)
      {
        if (p.active && !p.dead && Vector2.Distance(p.Center, Center) < best)
        {
          best = Vector2.Distance(p.Center, Center);
          target = p.whoAmi;
        }
      }
      if (faceTarget)
      {
        direction = Main.player[target].Center.X < Center.X ? -1 : 1;
        directionY = Main.player[target].Center.Y < Center.Y ? -1 : 1;
      }
    }

    // One update, as the host runs it: the script's AI (or the vanilla one), its frame, and the move.
    public void Update()
    {
      moved = false;
      oldPosition = position;
      Array.Copy(oldPos, 0, oldPos, 1, oldPos.Length - 1);
      oldPos[0] = position;
      if (!RunMethod("AI")) AI(false);
      AI(false);
      RunMethod("FindFrame", height);
      justHit = false;
    }

    // The vanilla AI stand-in: it moves the NPC by its velocity, once an update. A worm segment (AI style 6) instead
    // trails the segment ahead (ai[1]) at its own length, and dies when that one is gone.
    public void AI(bool fromScript)
    {
      if (moved) return;
      moved = true;
      if (aiStyle != 6)
      {
        position += velocity;
        return;
      }
      NPC ahead = Main.npc[(int)ai[1]];
      Vector2 toAhead = ahead.Center - Center;
      if (!ahead.active) life = 0;
      active = ahead.active;
      if (ahead.active && toAhead.Length() > width) position += toAhead * ((toAhead.Length() - width) / toAhead.Length());
    }

    // The hit's visual effect; the stand-in shows none.
    public void HitEffect(int hitDirection, double damage) { }

    // Drops the NPC's loot: the script's NPCLoot.
    public void NPCLoot()
    {
      RunMethod("NPCLoot");
    }

    // Takes a hit from a player: the script hears of it; at no life left the NPC drops its loot and is gone.
    public void StrikeNPC(int hit, Player player)
    {
      life -= hit;
      justHit = true;
      RunMethod("DealtNPC", (double)hit, player);
      HitEffect(player.direction, hit);
      if (life <= 0 && active)
      {
        NPCLoot();
        active = false;
      }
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
    // The tiles lit since the host last looked.
    public static readonly List<Point> lights = new List<Point>();

    public static Color GetColor(int x, int y) { return Color.White; }
    public static void addLight(int x, int y, float r, float g, float b) { lights.Add(new Point(x, y)); }
  }

  public class Dust
  {
    public bool active, noGravity;
    public int type, alpha;
    public float scale, rotation;
    public Color color;
    public Vector2 position, velocity;

    public static int NewDust(Vector2 position, int width, int height, int type, float speedX = 0f, float speedY = 0f, int alpha = 0, Color color = default(Color), float scale = 1f)
    {
      int i = Array.FindIndex(Main.dust, d => !d.active);
      if (i < 0) return Main.dust.Length - 1;
      Main.dust[i] = new Dust { active = true, type = type, alpha = alpha, color = color, scale = scale, position = position, velocity = new Vector2(speedX, speedY) };
      return i;
    }
  }

  public class Gore
  {
    public bool active;
    public int type;
    public float scale;
    public Vector2 position, velocity;

    public static int NewGore(Vector2 position, Vector2 velocity, string name, float scale = 1f, int unused = -1)
    {
      return NewGore(position, velocity, Config.goreID[name], scale);
    }

    public static int NewGore(Vector2 position, Vector2 velocity, int type, float scale = 1f)
    {
      int i = Array.FindIndex(Main.gore, g => !g.active);
      if (i < 0) return Main.gore.Length - 1;
      Main.gore[i] = new Gore { active = true, type = type, scale = scale, position = position, velocity = velocity };
      return i;
    }
  }

  // Tiles against boxes and lines, from the world's solid tiles.
  public static class Collision
  {
    public static bool SolidTiles(int x0, int x1, int y0, int y1)
    {
      for (int i = Math.Max(x0, 0); i <= Math.Min(x1, Main.maxTilesX - 1); i++)
      {
        for (int j = Math.Max(y0, 0); j <= Math.Min(y1, Main.maxTilesY - 1); j++)
        {
          if (Main.tile[i, j].active && Main.tileSolid[Main.tile[i, j].type]) return true;
        }
      }
      return false;
    }

    // Whether the line between the two boxes' centres passes no solid tile.
    public static bool CanHit(Vector2 p1, int w1, int h1, Vector2 p2, int w2, int h2)
    {
      Vector2 a = p1 + new Vector2(w1 / 2f, h1 / 2f), b = p2 + new Vector2(w2 / 2f, h2 / 2f);
      int steps = (int)(Vector2.Distance(a, b) / 8f) + 1;
      for (int s = 0; s <= steps; s++)
      {
        Vector2 at = a + (b - a) * (s / (float)steps);
        if (SolidTiles((int)(at.X / 16), (int)(at.X / 16), (int)(at.Y / 16), (int)(at.Y / 16))) return false;
      }
      return true;
    }
  }

  public static class WorldGen
  {
    public static void KillTile(int x, int y, bool fail = false, bool effectOnly = false, bool noItem = false, Item unused = null)
    {
      if (!fail) Main.tile[x, y].active = false;
    }

    // A closed door (type 10) opens (type 11).
    public static bool OpenDoor(int x, int y, int direction)
    {
      if (!Main.tile[x, y].active || Main.tile[x, y].type != 10) return false;
      Main.tile[x, y].type = 11;
      return true;
    }

    public static bool PlaceTile(int x, int y, int type, bool mute = false, bool forced = false, int plr = -1, int style = 0)
    {
      if (Main.tile[x, y].active && !forced) return false;
      Main.tile[x, y].active = true;
      Main.tile[x, y].type = (ushort)type;
      return true;
    }

    // Picks the tile's picture from its neighbours; the stand-in draws no tiles.
    public static void SquareTileFrame(int x, int y, bool resetFrame = true) { }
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
    // The game's own messages and tile squares asked for, as text.
    public static readonly List<string> data = new List<string>();

    public static void SendData(int msg, int remote = -1, int ignore = -1, string text = "", int number = 0, float number2 = 0f, float number3 = 0f, float number4 = 0f, int number5 = 0)
    {
      data.Add("message " + msg + " " + number + " " + number2 + " " + number3);
    }

    public static void SendTileSquare(int who, int x, int y, int size)
    {
      data.Add("tiles " + x + "," + y + " size " + size);
    }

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
