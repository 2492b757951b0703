/*
 * PreKill requests a death save and always returns true. PreUpdatePlayer runs AutoSaveMod.Update
 * only for the local player, so its timers advance once per update of that player.
 */
using Terraria;

namespace AutoSavePlayer
{
	public class ModPlayer
	{
		public bool PreKill(Player P, double Damage, int hitDirection, bool pvp, string deathText)
		{
			if (Main.netMode < 2 && !Main.dedServ)
			{
				AutoSaveMod.SaveMyPlayer(PlayerSaveType.Death);
			}
			return true;
		}
		public void PreUpdatePlayer(Player player)
		{
				if (Main.netMode < 2 && player == AutoSaveMod.MyPlayer && !Main.dedServ)
				{
					AutoSaveMod.Update();
				}
		}
	}
}
