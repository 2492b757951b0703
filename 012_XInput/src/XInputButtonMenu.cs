/*
 * Every member here is empty: the slot checks and PreDrawSlot always return true, while drawing,
 * placing and clicks do nothing.
 */
using Microsoft.Xna.Framework.Graphics;
using Terraria;

namespace XInput
{
    public class XInputButtonMenu : Interfaceable
    {
        public void PreDrawInterface(SpriteBatch sb) { }
        public void PostDraw(SpriteBatch sb) { }

        public bool CanPlaceSlot(int slot, Item item) { return true; }
        public void PlaceSlot(int slot) { }
        public bool DropSlot(int slot) { return true; }
        public void ButtonClicked(int num) { }
        public bool PreDrawSlot(SpriteBatch sb, int slot) { return true; }
    }
}
