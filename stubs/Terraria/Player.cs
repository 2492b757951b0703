// Stand-in for the game's Player: the fields the loaded parts read and set, a plain item use (ItemCheck), a death
// (KillMe) and SavePlayer writing a plain player file.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;

namespace Terraria
{
  public class Player
  {
    // The files SavePlayer wrote, in order, so that a run can print them.
    public static readonly List<string> saved = new List<string>();
    public static int tileRangeX = 5, tileRangeY = 4;
    // The tile the player aims at.
    public static int tileTargetX, tileTargetY;

    public bool active, dead, wet, tongued, manaRegenBuff, mouseInterface;
    public int whoAmi;
    public string name = "";
    public int statLife = 100, statLifeMax = 100, statMana = 20, statManaMax = 20;
    public int chest = -1, chestX, chestY, talkNPC = -1, sign = -1, showItemIcon2;
    public int[] buffType = new int[10], buffTime = new int[10];
    public bool zoneDungeon, zoneEvil, zoneHoly, zoneJungle, zoneMeteor;
    public float townNPCs, magicDamage = 1f;
    public Item[] inventory = new Item[48];
    public Vector2 position = new Vector2(1600f, 800f), velocity;
    public int width = 20, height = 42, direction = 1, blockRange;
    public float gravDir = 1f;
    public int[] grappling = { -1, -1, -1 };

    public int selectedItem, heldProj = -1, reuseDelay, attackCD, toolTime, manaRegenDelay;
    public bool controlJump, controlHook, controlThrow, controlUp, controlDown, controlLeft, controlRight, showItemIcon;
    public float moveSpeed = 1f;
    public bool controlUseItem, controlUseTile, controlTorch, releaseUseItem = true, releaseUseTile = true, channel;
    public int itemAnimation, itemAnimationMax, itemTime, itemWidth, itemHeight;
    public float itemRotation;
    public Vector2 itemLocation;
    public int meleeCrit = 4, magicCrit = 4, rangedCrit = 4;

    public Player()
    {
      for (int i = 0; i < inventory.Length; i++) inventory[i] = new Item();
    }

    public Player(bool unused) : this() { }

    public Vector2 Center { get { return position + new Vector2(width / 2f, height / 2f); } }

    // Where the player is on the screen.
    public Vector2 ScreenPosition { get { return position - Main.screenPosition; } }

    public Rectangle PlayerRect { get { return new Rectangle((int)position.X, (int)position.Y, width, height); } }

    // The quick keys: the plain effect of the potion each would drink.
    public void QuickHeal() { statLife = statLifeMax; }
    public void QuickMana() { statMana = statManaMax; }
    public void QuickBuff() { AddBuff(1, 7200); }

    public void AddBuff(string name, int time, bool quiet = true)
    {
      AddBuff(Config.buffDefs.ID[name], time, quiet);
    }

    public void AddBuff(int type, int time, bool quiet = true)
    {
      int i = System.Array.IndexOf(buffType, type);
      if (i < 0) i = System.Array.IndexOf(buffType, 0);
      if (i < 0) return;
      buffType[i] = type;
      buffTime[i] = System.Math.Max(buffTime[i], time);
    }

    // The player dies, unless the part's PreKill says no.
    public void KillMe(double dmg, int hitDirection, bool pvp = false, string deathText = " was slain...")
    {
      if (!(bool)(Config.RunGlobal("ModPlayer", "PreKill", this, dmg, hitDirection, pvp, deathText) ?? true)) return;
      statLife = 0;
      dead = true;
    }

    // Drops what the mouse holds when the inventory closes; the stand-in's mouse holds nothing.
    public void dropItemCheck() { }

    public void toggleInv()
    {
      Main.playerInventory = !Main.playerInventory;
    }

    // A plain stand-in of the game's item use. The held item's PreItemCheck hook runs first; then, while
    // controlUseItem is held, the item's animation and use time start (again only after a release, unless it
    // reuses or channels), count down, and the item's projectile is shot toward the facing side.
    public void ItemCheck(int i)
    {
      inventory[selectedItem].RunMethod("PreItemCheck", this, i);
      Item item = inventory[selectedItem];
      if (itemTime > 0) itemTime--;
      if (itemAnimation > 0) itemAnimation--;
      else if (controlUseItem && item.type > 0 && item.useAnimation > 0 && (releaseUseItem || item.autoReuse || item.channel))
      {
        itemAnimation = itemAnimationMax = item.useAnimation;
        itemTime = item.useTime;
        itemWidth = 32;
        itemHeight = 32;
        channel = item.channel;
        if (item.shoot > 0)
        {
          Projectile.NewProjectile(Center.X, Center.Y, direction * item.shootSpeed, 0f, item.shoot, item.damage, 0f, whoAmi);
        }
      }
      if (!controlUseItem) channel = false;
      itemLocation = Center;
      releaseUseItem = !controlUseItem;
    }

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
