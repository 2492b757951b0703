/*
 * Reacts to the local player picking up an item by saving at once or restarting the delayed
 * item-grab window, depending on rarity thresholds, and returns false in every case.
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
		public bool OverrideItemGrab(Player P, int PlayerID, int ItemIndex )
		{
			if (PlayerID == AutoSaveMod.MyPlayer.whoAmi)
			{
				if (Main.netMode < 2 && !Main.dedServ)
				{
					// Example with both options on and thresholds 3 and 1: rare 4 saves, rare 2
					// restarts the window, and rare 1 does nothing.
					if (AutoSaveMod.Config_ItemGrabInstant && Main.item[ItemIndex].rare >= AutoSaveMod.Config_ItemGrabInstantSaveRarity)
					{
						AutoSaveMod.SaveMyPlayer(PlayerSaveType.ItemGrab);
					}
					else if (AutoSaveMod.Config_ItemGrabIgnore && Main.item[ItemIndex].rare > AutoSaveMod.Config_ItemGrabIgnoreSaveRarity)
					{
						AutoSaveMod.ItemGrabTime = new TimeSpan(0L);
						AutoSaveMod.IsGrabbingItems = true;
					}
					else if (!AutoSaveMod.Config_ItemGrabIgnore)
					{
						AutoSaveMod.ItemGrabTime = new TimeSpan(0L);
						AutoSaveMod.IsGrabbingItems = true;
					}
				}
			}
			return false;
		}
	}
}
