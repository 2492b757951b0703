/*
 * Serpent body segment that dies, with a hit effect and two gore pieces, once the NPC indexed by
 * its ai[1] goes inactive; the default AI still runs afterward.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Lich_King_Serpent_Body_NPC
	{
		public NPC npc;

		public Lich_King_Serpent_Body_NPC()
		{ }
        public Lich_King_Serpent_Body_NPC(NPC npc)
		{
			this.npc = npc;
		}

		public void AI()
        {
			if(!Main.npc[(int)npc.ai[1]].active)
			{
				npc.life = 0;
				npc.HitEffect(0, 10);
				// Life is set to zero first, so the life <= 0 guard in NPCLoot passes and the gore
				// spawns.
				NPCLoot();
				npc.active = false;
			}
			npc.AI(true);
		}

		public void NPCLoot()
		{
			if (npc.life <= 0)
            {
				Vector2 center = new Vector2((float)(npc.position.X + npc.width * 0.5f), (float)(npc.position.Y + npc.height / 2));
				// Each velocity component is Next(-30, 31) * 0.2, which spans -6 to 6 in steps of
				// 0.2.
				Gore.NewGore(center, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2f), (float)(Main.rand.Next(-30, 31) * 0.2f)), "Lich King Serpent Body Gore", 1f, -1);
				Gore.NewGore(center, new Vector2((float)(Main.rand.Next(-30, 31) * 0.2f), (float)(Main.rand.Next(-30, 31) * 0.2f)), "Lich King Serpent Body Gore", 1f, -1);
			}
		}
	}
}
