/*
 * Tail segment that dies with a hit effect but no gore once the NPC indexed by ai[1] goes
 * inactive, then runs the default AI.
 */
namespace Terraria
{
	public class Lich_King_Serpent_Tail_NPC
	{
		public NPC npc;

		public Lich_King_Serpent_Tail_NPC()
		{ }
        public Lich_King_Serpent_Tail_NPC(NPC npc)
		{
			this.npc = npc;
		}

		public void AI()
        {
			if (!Main.npc[(int)npc.ai[1]].active)
			{
				npc.life = 0;
				npc.HitEffect(0, 10);
				npc.active = false;
			}
			npc.AI(true);
		}
	}
}
