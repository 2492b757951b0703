/*
 * Sets up the shared off-hand state when the world loads and handles the two network messages. On
 * a dedicated server each message is only sent on again with SendModData. On a client, message 1
 * stores another player's off-hand button in ModPlayer.press, and message 2 marks the projectile
 * at that index as off-hand by calling MakeOff.
 */
namespace Terraria {
	public class ModWorld {

		public static int ModIndex;
		public void Initialize(int modIndex) {
			ModIndex = modIndex;//PlayerHooks do not have access to Mod or ModWorld
			ModPlayer.OffhandSets = new ModPlayer.DWSet[Main.player.Length];
			for (int i = 0; i < ModPlayer.OffhandSets.Length; i++) {
				ModPlayer.OffhandSets[i] = new ModPlayer.DWSet();
			}
			ModPlayer.MainHandSet = new ModPlayer.DWSet();
			ModPlayer.LastMouseRight = false;
		}

		const int net_external_used = 1;
		const int net_offhand_projectile = 2;

		/// <summary>
		/// Each message is read in the order it is written: a byte index, then for message 1 a
		/// bool.
		/// </summary>
		public void NetReceive(int messageType, System.IO.BinaryReader reader) {
			if (messageType == net_external_used) {
				int player = reader.ReadByte();
				bool mouseRight = reader.ReadBoolean();
				if (Main.dedServ) {
					NetMessage.SendModData(ModIndex, net_external_used, -1, -1, (byte)player, mouseRight);
				}
				else {
					ModPlayer.press[player] = mouseRight;
				}
			}
			if (messageType == net_offhand_projectile) {
				int projectile = reader.ReadByte();
				if (Main.dedServ) {
					NetMessage.SendModData(ModIndex, net_offhand_projectile, -1, -1, (byte)projectile);
				}
				else {
					Main.projectile[projectile].RunMethod("MakeOff");
				}
			}
		}
	}
}
