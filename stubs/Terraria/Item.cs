// Stand-in for the game's Item: an inventory or world item with the fields the loaded parts read, set by name
// from the few vanilla items this project's runs use.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Terraria
{
  public class Item : Codable
  {
    // name: type, useStyle, useAnimation, useTime, autoReuse, channel, shoot (projectile type), shootSpeed, damage, crit
    private static readonly Dictionary<string, object[]> vanilla = new Dictionary<string, object[]>
    {
      { "Hermes Boots", new object[] { 1, 0, 0, 0, false, false, 0, 0f, 0, 0 } },
      { "Flintlock Pistol", new object[] { 2, 5, 16, 16, false, false, 1, 10f, 10, 4 } },
      { "Space Gun", new object[] { 3, 5, 19, 19, true, false, 3, 12f, 15, 0 } },
      { "Magic Missile", new object[] { 4, 5, 20, 20, false, true, 2, 6f, 20, 2 } },
      { "Wooden Sword", new object[] { 5, 1, 25, 25, false, false, 0, 0f, 7, 0 } },
    };

    public int type, stack, rare, crit, damage, useStyle, useAnimation, useTime, holdStyle, shoot, width = 20, height = 20;
    public string name = "";
    public bool autoReuse, channel, useTurn, noUseGraphic, noWet;
    public float scale = 1f, shootSpeed;
    public Color color;

    public Item()
    {
      Bind("Global_Item");
    }

    public void SetDefaults(string itemName, bool noMatCheck = false, bool unused = false)
    {
      object[] d = vanilla[itemName];
      name = itemName;
      stack = 1;
      type = (int)d[0]; useStyle = (int)d[1]; useAnimation = (int)d[2]; useTime = (int)d[3];
      autoReuse = (bool)d[4]; channel = (bool)d[5]; shoot = (int)d[6]; shootSpeed = (float)d[7];
      damage = (int)d[8]; crit = (int)d[9];
      Bind("Global_Item");
    }

    // A world item of the given type at a place, in the first free slot; items the stand-in does not know are named by
    // their type.
    public static int NewItem(int x, int y, int width, int height, int type, int stack = 1, bool noBroadcast = false, int prefix = 0)
    {
      int i = Array.FindIndex(Main.item, it => it.type == 0);
      if (i < 0) return Main.item.Length - 1;
      Item item = new Item { type = type, stack = stack, width = width, height = height };
      foreach (var d in vanilla)
      {
        if ((int)d.Value[0] == type) item.SetDefaults(d.Key);
      }
      if (item.name == "") item.name = "Item " + type;
      item.stack = stack;
      Main.item[i] = item;
      return i;
    }

    // The item's colour in the given light, as the game draws it.
    public Color GetAlpha(Color light) { return light; }

    // The item's own colour overlay in the given light.
    public Color GetColor(Color light)
    {
      return new Color(color.R * light.R / 255, color.G * light.G / 255, color.B * light.B / 255, color.A * light.A / 255);
    }
  }
}
