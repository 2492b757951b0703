/*
 * ExecuteOffhand runs inside the InOffhand flag, so a nested call returns at once; afterwards a
 * placeholder main item flagged NoMain becomes an empty Item.
 */
namespace Terraria {
	/// <summary>
	/// Runs the off-hand item before the main item check.
	/// </summary>
	public class Global_Item {
		public Item item;
		public Global_Item(Item item) {
			this.item = item;
		}

		public void PreItemCheck(Player P, int i) {
			ModPlayer.DWSet DW = ModPlayer.GetSet(P);
			if (DW.InOffhand) return;
			DW.InOffhand = true;
			ModPlayer.ExecuteOffhand(P);
			DW.InOffhand = false;
			if (DW.NoMain) {
				P.inventory[P.selectedItem] = new Item();
				DW.NoMain = false;
			}
		}
	}
}
