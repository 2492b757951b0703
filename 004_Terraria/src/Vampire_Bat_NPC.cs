namespace Terraria
{
    public class Vampire_Bat_NPC
    {
        public NPC npc;

		public Vampire_Bat_NPC()
		{
		}

		public Vampire_Bat_NPC(NPC npc)
		{
			this.npc = npc;
		}

		/// <summary>
		/// The dungeon check reads the given player. y is a tile row, so the second roll covers the
		/// lowest 190 rows.
		/// </summary>
		public static bool SpawnNPC(int x, int y, int playerID)
		{
			bool deepEnough = (double)y > Main.maxTilesY - 190;
			if (ModWorld.superHardmode && Main.player[playerID].zoneDungeon && Main.rand.Next(8) == 1)
			{
				return true;
			}
			if (ModWorld.superHardmode && deepEnough && Main.rand.Next(15) == 1)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Half of all hits add three debuffs for 3600 ticks each. Damage is left unchanged.
		/// </summary>
		public void DamagePlayer(Player player, ref int damage)
		{
			if (Main.rand.Next(2) == 0)
			{
				player.AddBuff("Slowed Life Regeneration", 3600, false);
				player.AddBuff(30, 3600, false);
				player.AddBuff(20, 3600, false);
			}
		}
	}
}
