/*
 * Drives the head of the MechaDragon worm by passing its own type as the head, together with the
 * shared 21-entry segment list and tail type, to ModGeneric.AIWorm. Each call also leaves a
 * gravity-free dust trail. The head has no ai[1] link check and does not shoot, unlike the segment
 * classes.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class MechaDragon_Head_NPC
	{
		public NPC npc;

		public MechaDragon_Head_NPC()
		{ }
        public MechaDragon_Head_NPC(NPC npc)
		{
			this.npc = npc;
		}

		public void AI()
		{
			npc.noTileCollide = true;
			npc.noGravity = true;
			npc.behindTiles = true;

			// Same 21-entry list passed by every segment class, made of Body and Legs runs
			// followed by "Body 2" and "Body 3".
			int[] bodyTypes = new int[] {
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Legs"].type,
						Config.npcDefs.byName["MechaDragon Body"].type,
						Config.npcDefs.byName["MechaDragon Body 2"].type,
						Config.npcDefs.byName["MechaDragon Body 3"].type
						   };
			ModGeneric.AIWorm(npc,
						Config.npcDefs.byName["MechaDragon Head"].type,
				bodyTypes,
						Config.npcDefs.byName["MechaDragon Tail"].type,
				scaleMax: 23,
				fallSpeed: -1f,
						maxFallSpeed: 12f,
				turnSpeed: 0.13f,
				mainBody: true,
				extensionToggle: false,
				ignoreWall: false,
				doSounds: true,
				rotations: true);

			// Unlike the segments' 50% chance, the head spawns a type 62 dust on every call.
			int index = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0.0f, 0.0f, 100, new Color(), 1f);
			Main.dust[index].noGravity = true;
		}

		/// <summary>
		/// Called from outside this class; it spawns effects only when the head's life has reached
		/// zero.
		/// </summary>
		public void NPCLoot()
		{
			Vector2 center = new Vector2((float)(npc.position.X + npc.width * 0.5f), (float)(npc.position.Y + npc.height / 2));

			if (npc.life <= 0)
			{			
				// A single white type 62 dust at scale 5 marks the death, with no gore.
				int dustIndex = Dust.NewDust(new Vector2((float)npc.position.X, (float)npc.position.Y), npc.width, npc.height, 62, 0.0f, 0.0f, 100, Color.White, 5f);
				Main.dust[dustIndex].noGravity = true;
			}
		}
	}
}
