/*
 * Decides whether a Demon Wheel may spawn near a player, and each tick runs the NPC's built-in AI
 * before adding a magenta light at its centre. SpawnNPC makes one independent roll per qualifying
 * zone, and AI keeps no state of its own.
 */
namespace Terraria
{
    public class Demon_Wheel_NPC
    {
        public NPC npc;

        #region Constructors So that when the player spawns it does not crash

        public Demon_Wheel_NPC() { }
        public Demon_Wheel_NPC(NPC npc)
        {
            this.npc = npc;
        }

        #endregion Constructors So that when the player spawns it does not crash

        #region Spawning

        /// <summary>
        /// All rolls need super hardmode. The dungeon hits 1 in 10, the evil zone below the surface
        /// 1 in 100, and the underworld rows 1 in 30. A player meeting several conditions gets
        /// several chances.
        /// </summary>
        public bool SpawnNPC(int x, int y, int PID)
        {
            bool zoneDungeon = Main.player[PID].zoneDungeon;
            bool zoneEvil = Main.player[PID].zoneEvil;

            bool ZoneOverworldHeight = ((Main.player[PID].position.Y) < Main.worldSurface * 16);
            bool zoneUnderworldHeight = ((Main.player[PID].position.Y) >= (((double)Main.maxTilesY) - 200) * 16);

            if (zoneDungeon && ModWorld.superHardmode && Main.rand.Next(10) == 1)
            {
                //Sets the spawn Random Chance
                return true;
            }

            if (zoneEvil && ModWorld.superHardmode && !ZoneOverworldHeight && Main.rand.Next(100) == 1)
            {
                //Sets the spawn Random Chance
                return true;
            }

            if (zoneUnderworldHeight && ModWorld.superHardmode && Main.rand.Next(30) == 1)
            {
                //Sets the spawn Random Chance
                return true;
            }

            return false;
        }

        #endregion Spawning

        #region AI

        public void AI()
        {
            // Movement comes from the NPC's standard AI; this method only adds light on top of it.
            npc.AI(true);

            // Full red plus full blue with no green gives a magenta light.
            float lightR = 1f;
            float lightG = 0f;
            float lightB = 1f;

            // Pixel coordinates of the centre are divided by 16 to give the tile that receives the
            // light.
            Lighting.addLight((int)((npc.position.X + (float)(npc.width / 2)) / 16f), (int)((npc.position.Y + (float)(npc.height / 2)) / 16f), lightR, lightG, lightB);
        }

        #endregion AI
    }
}
