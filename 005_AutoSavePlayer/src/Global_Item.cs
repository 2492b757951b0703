/*
 * Reacts to item pickups by the local player, either asking for an immediate ItemGrab save or
 * restarting the countdown that AutoSaveMod.Update uses to save once pickups stop. The method
 * returns false in every case.
 */
using System;
using Terraria;

namespace AutoSavePlayer
{
    public class Global_Item
    {
        Item item;
        public Global_Item(Item _item)
        {
            item = _item;
        }

        public bool OverrideItemGrab(Player P, int PlayerID, int ItemIndex)
        {
            if (PlayerID == AutoSaveMod.MyPlayer.whoAmi && Main.netMode < 2 && !Main.dedServ)
            {
                // The instant branch wins first. For example, with instant 3 and ignore 0 in
                // effect, rarity 3 saves now, rarity 1 restarts the timer and rarity 0 does
                // neither.
                if (AutoSaveMod.Config_ItemGrabInstant && Main.item[ItemIndex].rare >= AutoSaveMod.Config_ItemGrabInstantSaveRarity)
                {
                    AutoSaveMod.SaveMyPlayer(PlayerSaveType.ItemGrab);
                }
                else if (AutoSaveMod.Config_ItemGrabIgnore && Main.item[ItemIndex].rare > AutoSaveMod.Config_ItemGrabIgnoreSaveRarity)
                {
                    AutoSaveMod.ItemGrabTime = new TimeSpan(0);
                    AutoSaveMod.IsGrabbingItems = true;
                }
                else if (!AutoSaveMod.Config_ItemGrabIgnore)
                {
                    AutoSaveMod.ItemGrabTime = new TimeSpan(0);
                    AutoSaveMod.IsGrabbingItems = true;
                }
            }

            return false;
        }
    }
}
