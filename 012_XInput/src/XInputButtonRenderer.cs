/*
 * Records where inventory slots bound to controller buttons are drawn, so their button icons can
 * be painted over them later. For each drawn slot, if the item is in one of the first five
 * inventory entries and that index is bound to X, Y, B, LB or RB, the icon rectangle is stored in
 * ModWorld.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Terraria;

namespace XInput
{
    public class XInputButtonRenderer : IItemSlotRender
    {
        public void PreDrawItemInSlot(SpriteBatch sb, Color color, Item item, Vector2 pos, float scale, ref bool letDraw)
        {
            
        }

        public Rectangle GetRect(int i, Vector2 pos, float scale)
        {
            // 52 is the slot size at scale 1, and the icon is a 20-unit square. At scale 1 the
            // rectangle starts at pos plus 42 with size 20, so it sits over the slot's lower-right
            // corner.
            float slotSize = 52 * scale;
            float iconSize = 20 * scale;
            return new Rectangle((int)(pos.X + slotSize - iconSize / 2f), (int)(pos.Y + slotSize - iconSize / 2f), (int)iconSize, (int)iconSize);
        }

        public void PostDrawItemInSlot(SpriteBatch sb, Color color, Item item, Vector2 pos, float scale, bool ranVanilla) {
            for(int i = 0; i < 5; i++)
            {
                // Stops at the first of the five entries holding this item. If two buttons share
                // an index, only the first in the order X, Y, B, LB, RB gets the rectangle.
                if(item == Main.player[Main.myPlayer].inventory[i])
                {
                    if (i == XInputControl.siX)
                    {
                        ModWorld.RectX = GetRect(i, pos, scale);
                    }
                    else if (i == XInputControl.siY)
                    {
                        ModWorld.RectY = GetRect(i, pos, scale);
                    }
                    else if (i == XInputControl.siB)
                    {
                        ModWorld.RectB = GetRect(i, pos, scale);
                    }
                    else if (i == XInputControl.siLB)
                    {
                        ModWorld.RectLB = GetRect(i, pos, scale);
                    }
                    else if (i == XInputControl.siRB)
                    {
                        ModWorld.RectRB = GetRect(i, pos, scale);
                    }
                    break;
                }
            }
        }
    }
}
