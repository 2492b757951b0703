using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Terraria;

// Does the mod loader's part for a hosted part: loads it, registers it with the host stand-in, sets up the player
// and calls its hooks frame by frame, as the game would, from a file of per-frame events. Prints what the part did.
public static class Host
{
  private static SpriteBatch batch = new SpriteBatch();
  private static List<string> lastDrawn = new List<string>();
  private static int frame;

  // Every line printed, for a caller that reads them back.
  public static readonly List<string> Output = new List<string>();

  public static int Run(string partDir, string inputFile)
  {
    // Settings lines, and the pad lines before any other event, set up the game before the part loads.
    List<string[]> events = new List<string[]>();
    List<string[]> setup = new List<string[]>();
    foreach (string raw in File.ReadAllLines(inputFile))
    {
      string[] w = raw.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
      if (w.Length > 0) (w[0] == "setting" || w[0] == "pad" && events.Count == 0 ? setup : events).Add(w);
    }
    Start(LoadPart(partDir), partDir, setup.ToArray());
    foreach (string[] w in events) Do(w);
    return 0;
  }

  // Registers the part with the host, sets up a fresh world with the local player and the setup lines (settings
  // and the pad), and runs the load hooks.
  public static void Start(Assembly part, string partDir, params string[][] setup)
  {
    Config.LoadMod(part, partDir);
    frame = 0;
    Keyboard.SetState(new KeyboardState());
    Mouse.SetState(new MouseState());
    Output.Clear();
    Main.netMode = 0;
    Main.dedServ = false;
    Main.playerInventory = false;
    Main.gameMenu = false;
    Main.menuMode = 0;
    GamePad.SetState(Microsoft.Xna.Framework.PlayerIndex.One, new GamePadState());
    NetMessage.sent.Clear();
    sentReported = 0;
    Config.messages.Clear();
    Main.soundsPlayed.Clear();
    Array.Clear(Main.chest);
    Array.Clear(Main.sign);
    Main.rand = new Random(1);
    Main.hardMode = Main.bloodMoon = false;
    Main.dayTime = true;
    foreach (Tile t in Main.tile) t.active = false;
    npcs.Clear();
    items.Clear();
    projectiles.Clear();
    for (int i = 0; i < Main.projectile.Length; i++) Main.projectile[i] = new Projectile();
    for (int i = 0; i < Main.npc.Length; i++) Main.npc[i] = new NPC();
    Main.updateTimer.Elapsed = TimeSpan.Zero;
    for (int i = 0; i < Main.player.Length; i++) Main.player[i] = new Player { whoAmi = i };
    for (int i = 0; i < Main.item.Length; i++) Main.item[i] = new Item();
    Player me = Main.player[Main.myPlayer];
    me.active = true;
    me.name = "Example";
    foreach (string[] w in setup) Do(w);
    // The loader sets the part up, then loads it.
    ItemSlotRender.renderers.Clear();
    Config.RunGlobal("ModWorld", "OnSetup");
    Config.RunGlobal("ModGeneric", "OnLoad");
    Config.RunGlobal("ModWorld", "Load");
    Config.RunGlobal("ModWorld", "Initialize", 0);
    Config.RunGlobal("ModPlayer", "Initialize");
    lastPlayer = Fields(me);
    lastHost = HostFields();
    Report();
  }

  public static Assembly LoadPart(string partDir)
  {
    string project = Directory.GetFiles(partDir, "*.csproj")[0];
    // The part is built beside this program, in the same configuration.
    string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
    string dll = Path.Combine(partDir, "bin", config, "net10.0", Path.GetFileNameWithoutExtension(project) + ".dll");
    return Assembly.LoadFrom(Path.GetFullPath(dll));
  }

  // One line of the events file, as "frames 20" or "key Home".
  public static void Do(params string[] w)
  {
    Player me = Main.player[Main.myPlayer];
    switch (w[0])
    {
      case "frame": Frames(1); break;
      case "frames": Frames(int.Parse(w[1])); break;
      case "netmode":
        // Net mode 2 is a dedicated server.
        Main.netMode = int.Parse(w[1]);
        Main.dedServ = Main.netMode == 2;
        break;
      case "mouse": Mouse.SetPosition(int.Parse(w[1]), int.Parse(w[2])); break;
      case "setting": Settings.Set(w[1], w[2]); break;
      case "pad": GamePad.SetState(Microsoft.Xna.Framework.PlayerIndex.One, XInputExample.PadState(w[1])); break;
      case "nopad": GamePad.SetState(Microsoft.Xna.Framework.PlayerIndex.One, new GamePadState()); break;
      case "menu": MenuFrame(int.Parse(w[1]), int.Parse(w[2])); break;
      case "left":
      case "right":
        MouseState mouse = Mouse.GetState();
        ButtonState state = w[1] == "down" ? ButtonState.Pressed : ButtonState.Released;
        Mouse.SetState(new MouseState(mouse.X, mouse.Y, 0, w[0] == "left" ? state : mouse.LeftButton, ButtonState.Released, w[0] == "right" ? state : mouse.RightButton, 0, 0));
        break;
      case "interface": me.mouseInterface = w[1] == "on"; break;
      case "select": me.selectedItem = int.Parse(w[1]); break;
      case "item":
        // An item by name into an inventory index (9 is hotbar slot 10).
        me.inventory[int.Parse(w[1])] = new Item();
        me.inventory[int.Parse(w[1])].SetDefaults(string.Join(" ", w.Skip(2)));
        break;
      case "tile":
        Main.tile[int.Parse(w[1]), int.Parse(w[2])].active = true;
        Main.tile[int.Parse(w[1]), int.Parse(w[2])].type = ushort.Parse(w[3]);
        break;
      case "hurt":
        // The player is hit for DAMAGE; the part's BeforeHurt may stop it.
        object[] hurt = { me, true, true, true, int.Parse(w[1]), 1, false, false, " was hit", false, 2f };
        Config.RunGlobal("ModPlayer", "BeforeHurt", hurt);
        if ((bool)hurt[1]) me.statLife -= (int)hurt[4];
        break;
      case "hitnpc":
        // The held item hits the first active NPC (or another player, with "hitnpc pvp").
        Item held = me.inventory[me.selectedItem];
        if (w.Length > 1) held.RunMethod("DamagePVP", me, 10, Main.player[1]);
        else held.RunMethod("DamageNPC", me, Main.npc.First(n => n.active), 10, 1f);
        break;
      case "chest":
        Main.chest[Array.IndexOf(Main.chest, null)] = new Chest { x = int.Parse(w[1]), y = int.Parse(w[2]) };
        if (w.Length > 3) Main.chest[Array.IndexOf(Main.chest, null) - 1].item[0].SetDefaults(string.Join(" ", w.Skip(3)));
        break;
      case "sign": Main.sign[Array.IndexOf(Main.sign, null)] = new Sign { x = int.Parse(w[1]), y = int.Parse(w[2]), text = string.Join(" ", w.Skip(3)) }; break;
      case "move": me.position = new Microsoft.Xna.Framework.Vector2(float.Parse(w[1]), float.Parse(w[2])); break;
      case "world":
        // A world flag: superhard (the part's own), hardmode, bloodmoon, night or day.
        if (w[1] == "superhard") Config.ModType("ModWorld").GetField("superHardmode").SetValue(null, w[2] == "on");
        if (w[1] == "hardmode") Main.hardMode = w[2] == "on";
        if (w[1] == "bloodmoon") Main.bloodMoon = w[2] == "on";
        if (w[1] == "night" || w[1] == "day") Main.dayTime = w[1] == "day";
        break;
      case "zone": typeof(Player).GetField("zone" + char.ToUpper(w[1][0]) + w[1].Substring(1)).SetValue(me, w[2] == "on"); break;
      case "townnpcs": me.townNPCs = float.Parse(w[1]); break;
      case "slayed": ((System.Collections.IDictionary)Config.ModType("ModWorld").GetField("Slayed").GetValue(null))[string.Join(" ", w.Skip(1))] = true; break;
      case "seed": Main.rand = new Random(int.Parse(w[1])); break;
      case "channel": me.channel = w[1] == "on"; break;
      case "buff":
        // "buff TIME NAME" or "buff TIME NUMBER" on the player.
        string buff = string.Join(" ", w.Skip(2));
        me.AddBuff(Config.buffDefs.ID.ContainsKey(buff) ? Config.buffDefs.ID[buff] : int.Parse(buff), int.Parse(w[1]));
        break;
      case "spawncheck":
        // The NPC's spawn rule, asked TIMES for the player's tile: "spawncheck 100 Dark Knight".
        string spawnName = string.Join(" ", w.Skip(2));
        Type script = Config.ModType(Codable.ParseName(spawnName) + "_NPC");
        System.Reflection.MethodInfo rule = script == null ? null : script.GetMethod("SpawnNPC");
        int allowed = 0;
        for (int i = 0; rule != null && i < int.Parse(w[1]); i++)
        {
          object[] at = { (int)(me.Center.X / 16), (int)(me.Center.Y / 16), me.whoAmi };
          if ((bool)rule.Invoke(rule.IsStatic ? null : Activator.CreateInstance(script), at)) allowed++;
        }
        Print("  spawn " + spawnName + ": " + (rule == null ? "no rule" : "allowed " + allowed + " of " + w[1]));
        break;
      case "spawn":
        // An NPC by name at a place in world pixels: "spawn 1700 800 Dark Knight".
        NPC.NewNPC(int.Parse(w[1]), int.Parse(w[2]), string.Join(" ", w.Skip(3)));
        break;
      case "shoot":
        // A projectile by name from a place with a velocity: "shoot 1700 800 -4 0 Spell Ice 1 Ball".
        Projectile.NewProjectile(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]), string.Join(" ", w.Skip(5)), 10, 0f, Main.myPlayer);
        break;
      case "hurtnpc": Main.npc[int.Parse(w[1])].StrikeNPC(int.Parse(w[2]), me); break;
      case "killnpc": Main.npc[int.Parse(w[1])].StrikeNPC(Main.npc[int.Parse(w[1])].life, me); break;
      case "killproj": Main.projectile.First(p => p.active && p.name == string.Join(" ", w.Skip(1))).Kill(); break;
      case "npchit":
        // NPC INDEX hits the player: its DamagePlayer hears of it, then the player loses the damage.
        NPC hitter = Main.npc[int.Parse(w[1])];
        object[] hit = { me, hitter.damage };
        hitter.RunMethod("DamagePlayer", hit);
        me.statLife -= (int)hit[1];
        break;
      case "recipes": Main.numAvailableRecipes = int.Parse(w[1]); break;
      case "pause": Main.gamePaused = w[1] == "on"; break;
      case "townnpc":
      case "npc":
        NPC npc = Main.npc[Array.FindIndex(Main.npc, n => !n.active)];
        npc.active = true;
        npc.type = int.Parse(w[1]);
        npc.position = new Microsoft.Xna.Framework.Vector2(float.Parse(w[2]), float.Parse(w[3]));
        npc.townNPC = w[0] == "townnpc";
        npc.name = string.Join(" ", w.Skip(4));
        break;
      case "deliver":
        // The messages sent so far arrive at the other side, which is this host in its present net mode.
        NetMessage.ModData[] arrived = NetMessage.sent.ToArray();
        NetMessage.sent.Clear();
        sentReported = 0;
        foreach (NetMessage.ModData m in arrived)
        {
          Print("  delivered " + m + " in net mode " + Main.netMode);
          Config.RunGlobal("ModWorld", "NetReceive", m.type, new BinaryReader(new MemoryStream(m.data)));
        }
        Report();
        break;
      case "player": Main.player[int.Parse(w[1])].active = true; break;
      case "key":
      case "keyup":
        Keys key = Enum.Parse<Keys>(w[1]);
        Keyboard.SetState(new KeyboardState(Keyboard.GetState().GetPressedKeys().Where(k => k != key).Concat(w[0] == "key" ? new[] { key } : new Keys[0]).ToArray()));
        break;
      case "inventory": Main.playerInventory = w[1] == "open"; break;
      case "loadplayer":
        // The game loads another character into the local slot.
        Main.player[Main.myPlayer] = new Player { active = true, name = w[1], whoAmi = Main.myPlayer };
        break;
      case "pickup":
        PickUp(int.Parse(w[1]), w.Length > 2 ? int.Parse(w[2]) : Main.myPlayer);
        break;
      case "die":
        if ((bool)(Config.RunGlobal("ModPlayer", "PreKill", me, 10.0, 1, false, " was slain") ?? true))
        {
          me.statLife = 0;
          Print("  player died");
        }
        break;
      default: throw new ArgumentException("unknown event: " + string.Join(" ", w));
    }
  }

  // A world item of the given rarity lands by a player, who grabs it unless the part's OverrideItemGrab says it did.
  private static void PickUp(int rarity, int who)
  {
    int index = Array.FindIndex(Main.item, i => i.type == 0);
    Item item = new Item { type = 1, name = "Gem", stack = 1, rare = rarity };
    Main.item[index] = item;
    Player p = Main.player[who];
    if (!item.RunMethod("OverrideItemGrab", p, who, index))
    {
      p.inventory[Array.FindIndex(p.inventory, i => i.type == 0)] = item;
      Main.item[index] = new Item();
    }
    Print("  player " + who + " picked up an item of rarity " + rarity);
  }

  // The game reads its keyboard and mouse at the start of each frame.
  private static void ReadDevices()
  {
    // The camera follows the local player.
    Main.screenPosition = Main.player[Main.myPlayer].Center - new Microsoft.Xna.Framework.Vector2(Main.screenWidth / 2, Main.screenHeight / 2);
    MouseState m = Mouse.GetState();
    Main.keyState = Keyboard.GetState();
    Main.mouseX = m.X;
    Main.mouseY = m.Y;
    Main.mouseLeft = m.LeftButton == ButtonState.Pressed;
    Main.mouseRight = m.RightButton == ButtonState.Pressed;
  }

  // One frame of the main menu: the menu MODE with CHOICES entries, the part choosing the selection, then drawing.
  private static void MenuFrame(int mode, int choices)
  {
    frame++;
    ReadDevices();
    Main.gameMenu = true;
    Main.menuMode = mode;
    Main main = Config.mainInstance;
    main.selectedMenu = main.selectedMenu2 = -1;
    batch = main.spriteBatch = new SpriteBatch();
    Config.RunGlobal("ModGeneric", "OverrideMenuSelection", -1, choices, main);
    Config.RunGlobal("ModGeneric", "PostDrawMenu", main, batch);
    Report();
  }

  private static void Frames(int count)
  {
    Main.gameMenu = false;
    for (int n = 0; n < count; n++)
    {
      frame++;
      ReadDevices();
      Main.updateTimer.Elapsed += TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
      Player me = Main.player[Main.myPlayer];
      me.controlUseItem = Main.mouseLeft;
      me.controlUseTile = Main.mouseRight;
      foreach (Player p in Main.player)
      {
        if (!p.active) continue;
        Config.RunGlobal("ModPlayer", "PreUpdatePlayer", p);
        Config.RunGlobal("ModPlayer", "UpdatePlayer", p);
        p.ItemCheck(p.whoAmi);
        p.releaseUseTile = !p.controlUseTile;
      }
      // The game shows the text of the sign the player reads.
      if (me.sign >= 0 && !Main.editSign) Main.npcChatText = Main.sign[me.sign].text;
      foreach (NPC npc in Main.npc)
      {
        if (npc.active) npc.Update();
      }
      foreach (Projectile p in Main.projectile)
      {
        if (p.active) p.Update();
      }
      batch = Config.mainInstance.spriteBatch = new SpriteBatch();
      if (Main.playerInventory)
      {
        Config.RunGlobal("ModWorld", "PreDrawInventoryTitle", batch);
        Config.RunGlobal("ModWorld", "PreDrawInventorySlots", batch);
      }
      Config.RunGlobal("ModWorld", "PreDrawHotbarLock", batch);
      // The hotbar: slots 1 to 10 through the registered slot renderers.
      Config.RunGlobal("ModWorld", "PreDrawHotbarInventory", batch);
      for (int i = 0; i < 10; i++)
      {
        Main.hotbarScale[i] = i == me.selectedItem ? 1f : 0.75f;
        ItemSlotRender.DrawSlot(batch, me.inventory[i], new Microsoft.Xna.Framework.Vector2(20 + i * 56, 20), Main.hotbarScale[i]);
      }
      for (int i = 0; i < Main.projectile.Length; i++)
      {
        if (Main.projectile[i].active) Config.mainInstance.DrawProj(i);
      }
      foreach (Player p in Main.player)
      {
        if (p.active) Config.RunGlobal("ModPlayer", "PreDraw", p, batch, false);
      }
      Config.RunGlobal("ModWorld", "PostDraw", batch);
      // Of a run of frames, the draws and the NPCs are printed for the last one.
      Report(n == count - 1);
      if (n == count - 1)
      {
        foreach (NPC npc in Main.npc.Where(x => x.active))
        {
          Print(string.Format("frame {0}: npc {1} {2} at ({3:0},{4:0}) velocity ({5:0.##},{6:0.##}) life {7}/{8} target {9} ai [{10}]", frame, npc.whoAmI, npc.name,
            npc.position.X, npc.position.Y, npc.velocity.X, npc.velocity.Y, npc.life, npc.lifeMax, npc.target, string.Join(" ", npc.ai.Select(a => a.ToString("0.##")))));
        }
        foreach (Projectile p in Main.projectile.Where(x => x.active))
        {
          Print(string.Format("frame {0}: projectile {1} {2} at ({3:0},{4:0}) velocity ({5:0.##},{6:0.##}) ai [{7}]", frame, p.whoAmI, p.name,
            p.position.X, p.position.Y, p.velocity.X, p.velocity.Y, string.Join(" ", p.ai.Select(a => a.ToString("0.##")))));
        }
      }
    }
  }

  private static Dictionary<string, string> lastPlayer = new Dictionary<string, string>();
  private static Dictionary<string, string> lastHost = new Dictionary<string, string>();

  // The game's own fields that the parts set: cursor, mouse, inventory and main menu.
  private static Dictionary<string, string> HostFields()
  {
    Main main = Config.mainInstance;
    return new Dictionary<string, string>
    {
      { "cursor", Main.cursorTexture.Name }, { "mouse", Main.mouseX + "," + Main.mouseY },
      { "mouseLeft", Main.mouseLeft.ToString() }, { "mouseRight", Main.mouseRight.ToString() },
      { "inventory", Main.playerInventory.ToString() }, { "focusMenu", main.focusMenu.ToString() },
      { "selectedMenu", main.selectedMenu.ToString() }, { "selectedMenu2", main.selectedMenu2.ToString() },
      { "motors", string.Join("/", GamePad.Vibration[0].Select(v => v.ToString("0.###"))) }, { "logo", Main.logoTexture.Name },
      { "chat text", Main.npcChatText }, { "npcShop", Main.npcShop.ToString() }, { "editSign", Main.editSign.ToString() },
      { "focusRecipe", Main.focusRecipe.ToString() },
      { "buffs", string.Join(" ", Main.player[Main.myPlayer].buffType.Where(b => b != 0)) },
    };
  }

  private static HashSet<NPC> npcs = new HashSet<NPC>();
  private static HashSet<Item> items = new HashSet<Item>();
  private static HashSet<Projectile> projectiles = new HashSet<Projectile>();
  private static int sentReported;

  // The player's plain fields (numbers, switches, names and positions) as text.
  private static Dictionary<string, string> Fields(Player p)
  {
    return typeof(Player).GetFields().Where(f => !f.IsStatic && (f.FieldType.IsPrimitive || f.FieldType == typeof(string) || f.FieldType.IsValueType))
      .ToDictionary(f => f.Name, f => Convert.ToString(f.GetValue(p)));
  }

  // The public fields of the part's hook objects bound to an entity, as " {Global_Projectile offhand=True}".
  private static string Hooks(Codable c)
  {
    return string.Concat(c.subClasses.Select(o => " {" + o.GetType().Name + string.Concat(o.GetType().GetFields()
      .Where(f => !f.IsStatic && (f.FieldType.IsPrimitive || f.FieldType == typeof(string))).Select(f => " " + f.Name + "=" + f.GetValue(o))) + "}"));
  }

  private static void Print(string line)
  {
    Output.Add(line);
    Console.WriteLine(line);
  }

  // Prints what the part did since the last report: files written, chat lines, sounds, and draws when they change.
  private static void Report(bool draws = true)
  {
    foreach (string file in Player.saved) Print("frame " + frame + ": saved player file " + file);
    foreach (string line in Main.chatLines) Print("frame " + frame + ": chat: " + line);
    foreach (string sound in SoundEffect.Played) Print("frame " + frame + ": sound " + sound);
    foreach (string sound in Main.soundsPlayed) Print("frame " + frame + ": sound " + sound);
    foreach (string message in Config.messages) Print("frame " + frame + ": message: " + message);
    Main.soundsPlayed.Clear();
    Config.messages.Clear();
    foreach (NetMessage.ModData m in NetMessage.sent.Skip(sentReported)) Print("frame " + frame + ": sent " + m);
    sentReported = NetMessage.sent.Count;
    Dictionary<string, string> now = Fields(Main.player[Main.myPlayer]);
    // A counter stepping down by one is no news.
    foreach (var f in now.Where(f => lastPlayer.ContainsKey(f.Key) && lastPlayer[f.Key] != f.Value && !(int.TryParse(f.Value, out int v) && lastPlayer[f.Key] == (v + 1).ToString())))
    {
      Print("frame " + frame + ": player " + f.Key + " " + lastPlayer[f.Key] + " -> " + f.Value);
    }
    lastPlayer = now;
    Dictionary<string, string> host = HostFields();
    foreach (var f in host.Where(f => lastHost[f.Key] != f.Value)) Print("frame " + frame + ": " + f.Key + " " + lastHost[f.Key] + " -> " + f.Value);
    lastHost = host;
    for (int i = 0; i < Main.projectile.Length; i++)
    {
      Projectile p = Main.projectile[i];
      if (p.active && !projectiles.Contains(p))
      {
        Print("frame " + frame + ": projectile " + i + " " + p.name + " of player " + p.owner + " damage " + p.damage + " at (" + p.position.X.ToString("0") + "," + p.position.Y.ToString("0") + ")" + Hooks(p));
      }
      if (!p.active && projectiles.Contains(p)) Print("frame " + frame + ": projectile " + i + " " + p.name + " gone");
    }
    projectiles = new HashSet<Projectile>(Main.projectile.Where(p => p.active));
    for (int i = 0; i < Main.npc.Length; i++)
    {
      NPC n = Main.npc[i];
      if (n.active && !npcs.Contains(n)) Print("frame " + frame + ": npc " + i + " " + n.name + " spawned at (" + n.position.X + "," + n.position.Y + ")" + Hooks(n));
      if (!n.active && npcs.Contains(n)) Print("frame " + frame + ": npc " + i + " " + n.name + " gone" + (n.life <= 0 ? " (slain)" : ""));
    }
    npcs = new HashSet<NPC>(Main.npc.Where(n => n.active));
    // Dust, gore, lights and dropped items the part made since the last report.
    int dusts = Main.dust.Count(d => d.active), gores = Main.gore.Count(g => g.active);
    if (gores > 0 || draws && dusts + Lighting.lights.Count > 0) Print("frame " + frame + ": " + dusts + " dust, " + Lighting.lights.Count + " lights" + string.Concat(Main.gore.Where(g => g.active).Select(g => ", gore " + Main.goreTexture[g.type].Name)));
    Array.ForEach(Main.dust, d => d.active = false);
    Array.ForEach(Main.gore, g => g.active = false);
    Lighting.lights.Clear();
    foreach (Item item in Main.item.Where(it => it.type != 0 && !items.Contains(it))) Print("frame " + frame + ": item dropped: " + item.name + " x" + item.stack);
    items = new HashSet<Item>(Main.item.Where(it => it.type != 0));
    Player.saved.Clear();
    Main.chatLines.Clear();
    SoundEffect.Played.Clear();
    if (draws && !batch.Drawn.SequenceEqual(lastDrawn))
    {
      // A run of draws of one texture is printed as its first, with the count.
      for (int i = 0, n; i < batch.Drawn.Count; i += n)
      {
        string texture = batch.Drawn[i].Split(' ')[1];
        for (n = 1; i + n < batch.Drawn.Count && batch.Drawn[i + n].Split(' ')[1] == texture; n++) { }
        Print("frame " + frame + ": " + batch.Drawn[i] + (n > 1 ? " (and " + (n - 1) + " more of " + texture + ")" : ""));
      }
    }
    lastDrawn = batch.Drawn;
  }
}
