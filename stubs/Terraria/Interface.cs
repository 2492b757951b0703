// Stand-in for the mod loader's interface types: custom interface windows (Interfaceable, InterfaceObj) and item
// slot renderers, which the host calls around every inventory or hotbar slot it draws.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Terraria
{
  public interface Interfaceable
  {
  }

  // Something the host draws on the screen each frame, at a layer.
  public interface OnScreenInterfaceable
  {
    void DrawOnScreen(SpriteBatch sb, double layer);
  }

  public class InterfaceObj
  {
    public Interfaceable code;
    public bool display;
    public int x, y;
    public readonly List<Point> itemSlots = new List<Point>();

    public InterfaceObj(Interfaceable code, int x, int y)
    {
      this.code = code;
      this.x = x;
      this.y = y;
    }

    public void AddItemSlot(int x, int y) { itemSlots.Add(new Point(x, y)); }

    // Anchors the window at a tile position.
    public void SetLocation(Vector2 tile)
    {
      x = (int)tile.X;
      y = (int)tile.Y;
    }
  }

  public interface IItemSlotRender
  {
    void PreDrawItemInSlot(SpriteBatch sb, Color color, Item item, Vector2 pos, float sc, ref bool letDraw);
    void PostDrawItemInSlot(SpriteBatch sb, Color color, Item item, Vector2 pos, float sc, bool ranVanilla);
  }

  public static class ItemSlotRender
  {
    public static readonly List<IItemSlotRender> renderers = new List<IItemSlotRender>();

    public static void Register(IItemSlotRender renderer) { renderers.Add(renderer); }

    // Draws an item slot as the host does: every registered renderer before and after the slot itself (whose own
    // picture is left out of the recorded draws).
    public static void DrawSlot(SpriteBatch sb, Item item, Vector2 pos, float sc)
    {
      bool letDraw = true;
      foreach (IItemSlotRender r in renderers) r.PreDrawItemInSlot(sb, Color.White, item, pos, sc, ref letDraw);
      foreach (IItemSlotRender r in renderers) r.PostDrawItemInSlot(sb, Color.White, item, pos, sc, letDraw);
    }
  }
}
