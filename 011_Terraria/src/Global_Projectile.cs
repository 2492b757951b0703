/*
 * Flags projectiles that come from the off-hand item, and around each of their updates and draws
 * swaps the owner's main-hand state for the off-hand state, so the projectile sees the off-hand
 * weapon as held. A projectile counts as off-hand when it is created during ExecuteOffhand
 * (InOffhand) or while an off-hand projectile is dying (KillingOffhand). A client reports the
 * projectile's identity, and ModWorld then calls MakeOff on the other machines. PreAI and PostAI,
 * like PreDraw and PostDraw, work as pairs: the Pre half parks the main state in the shared
 * MainHandSet and the Post half restores it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Terraria {
	/// <summary>
	/// Swaps in the off-hand state of the owner while an off-hand projectile updates or draws.
	/// </summary>
	public class Global_Projectile {
		public Projectile projectile;
		/// <summary>
		/// True only between PreKill and PostKill of an off-hand projectile, so projectiles spawned
		/// while it dies are flagged off-hand as well.
		/// </summary>
		public static bool KillingOffhand = false;

		public bool offhand = false;//whether this projectile is in the offhand itemslot

		public Global_Projectile(Projectile projectile) {
			this.projectile = projectile;
		}


		public void Initialize() {
			ModPlayer.DWSet DW = ModPlayer.GetSet(Main.player[projectile.owner]);
			if(DW.InOffhand || KillingOffhand) {
				offhand = true;
				if (Main.netMode == 1) {
					// The identity is sent as one byte, which is what ModWorld.NetReceive reads
					// back.
					NetMessage.SendModData(ModWorld.ModIndex, net_offhand_projectile, -1, -1, (byte)projectile.identity);
				}
			}
		}

		const int net_offhand_projectile = 2;

		public bool PreAI() {
			if (!offhand) return true;
			Player P = Main.player[projectile.owner];
			ModPlayer.DWSet DW = ModPlayer.GetSet(Main.player[projectile.owner]);
			ModPlayer.MainHandSet = new ModPlayer.DWSet();
			ModPlayer.MainHandSet.Copy(P);
			// Crits are removed for the main item before Paste changes selectedItem, and added for
			// slot 9 only after it is selected.
			ModPlayer.TakeCrits(P);
			DW.Paste(P);
			P.selectedItem = ModPlayer.OffhandSlot;
			ModPlayer.GiveCrits(P);
			ModPlayer.ShiftAmmo(P);
			return true;
		}

		public void PostAI() {
			if (!offhand) return;
			Player P = Main.player[projectile.owner];
			ModPlayer.DWSet DW = ModPlayer.GetSet(Main.player[projectile.owner]);
			// Undoes PreAI in reverse order; crits are taken while slot 9 is still selected,
			// before the main state is pasted back.
			ModPlayer.ShiftAmmo(P);
			ModPlayer.TakeCrits(P);
			DW.Copy(P);
			ModPlayer.MainHandSet.Paste(P);
			ModPlayer.GiveCrits(P);
		}

		public void PreKill() {
			if (!offhand) return;
			KillingOffhand = true;
		}

		public void PostKill() {
			if (!offhand) return;
			KillingOffhand = false;
		}

		public bool PreDraw(SpriteBatch spriteBatch) {
			if (!offhand || projectile.hide) return true;
			Player P = Main.player[projectile.owner];
			ModPlayer.DWSet DW = ModPlayer.GetSet(Main.player[projectile.owner]);
			ModPlayer.MainHandSet = new ModPlayer.DWSet();
			ModPlayer.MainHandSet.Copy(P);
			ModPlayer.TakeCrits(P);
			DW.Paste(P);
			P.selectedItem = ModPlayer.OffhandSlot;
			ModPlayer.GiveCrits(P);
			ModPlayer.ShiftAmmo(P);
			return true;
		}

		public void PostDraw(SpriteBatch spriteBatch) {
			if (!offhand || projectile.hide) return;
			Player P = Main.player[projectile.owner];
			ModPlayer.DWSet DW = ModPlayer.GetSet(Main.player[projectile.owner]);
			ModPlayer.ShiftAmmo(P);
			ModPlayer.TakeCrits(P);
			DW.Copy(P);
			ModPlayer.MainHandSet.Paste(P);
			ModPlayer.GiveCrits(P);
		}

		public void MakeOff() {
			offhand = true;
		}
	}
}
