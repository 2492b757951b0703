namespace Terraria {
	public class ModWorld {

		public static int MIX;
		public void Initialize(int mi) {
			MIX = mi;//PlayerHooks do not have access to Mod or ModWorld
			ModPlayer.OFF = new ModPlayer.DWSet[Main.player.Length];
			for (int i = 0; i < ModPlayer.OFF.Length; i++) {
				ModPlayer.OFF[i] = new ModPlayer.DWSet();
			}
			ModPlayer.TMP = new ModPlayer.DWSet();
			ModPlayer.LST = false;
		}

		const int net_external_used = 1;
		const int net_offhand_projectile = 2;

		public void NetReceive(int M, System.IO.BinaryReader R) {
			if (M == net_external_used) {
				int a = R.ReadByte();
				bool MUP = R.ReadBoolean();
				if (Main.dedServ) {
					NetMessage.SendModData(MIX, net_external_used, -1, -1, (byte)a, MUP);
				}
				else {
					ModPlayer.press[a] = MUP;
				}
			}
			if (M == net_offhand_projectile) {
				int a = R.ReadByte();
				if (Main.dedServ) {
					NetMessage.SendModData(MIX, net_offhand_projectile, -1, -1, (byte)a);
				}
				else {
					((Codable)Main.projectile[a]).RunMethod("MakeOff");
				}
			}
		}
	}
}
