using Terraria;

namespace XInputMod
{
	/// <summary>
	/// The game's own chat buttons, pressed for the pad: XInput.Update sets Main.npcChatFocus1/2/3 from fresh presses
	/// and this presses the button whose focus flag is set.
	/// </summary>
	public static class NativeMethods
	{
		public static void NPC_Shop()
		{
			Player player = Main.player[Main.myPlayer];
			if (player.sign > -1)
			{
				if (Main.npcChatFocus1)
				{
					// Close
					player.sign = -1;
					Main.editSign = false;
					Main.npcChatText = "";
					Main.PlaySound(11, -1, -1, 1);
				}
				else if (Main.npcChatFocus2)
				{
					// Edit starts editing the sign's text; Save writes it back.
					if (Main.editSign)
					{
						Main.sign[player.sign].text = Main.npcChatText;
						Main.editSign = false;
					}
					else
					{
						Main.npcChatText = Main.sign[player.sign].text;
						Main.editSign = true;
					}
					Main.PlaySound(12, -1, -1, 1);
				}
			}
			else if (player.talkNPC > -1)
			{
				if (Main.npcChatFocus1)
				{
					// Close
					player.talkNPC = -1;
					Main.npcChatText = "";
					Main.PlaySound(11, -1, -1, 1);
				}
				else if (Main.npcChatFocus2)
				{
					// Shop: the NPC's shop, by its type, with the inventory open.
					Main.npcShop = Main.npc[player.talkNPC].type;
					Main.playerInventory = true;
					Main.npcChatText = "";
					Main.PlaySound(12, -1, -1, 1);
				}
				else if (Main.npcChatFocus3)
				{
					// Other: the NPC's other text.
					Main.npcChatText = Main.npc[player.talkNPC].GetChat();
					Main.PlaySound(12, -1, -1, 1);
				}
			}
		}
	}
}
