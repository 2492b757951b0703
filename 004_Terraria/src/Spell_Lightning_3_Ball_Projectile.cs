using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Spell_Lightning_3_Ball_Projectile
    {
        ///
        /// Source code to Lightning Spell 3 Projectile 
        ///
        public Projectile projectile;

        public Spell_Lightning_3_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {            
            /// CHARGING SOUND CODE!
            if (projectile.soundDelay == 0 && Math.Abs(projectile.velocity.X) + Math.Abs(projectile.velocity.Y) > 2f)
            {
                projectile.soundDelay = 10;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
            }

            /// Dust spawning!
            int num1 = Dust.NewDust(new Vector2(projectile.position.X, projectile.position.Y), projectile.width, projectile.height, 15, 0f, 0f, 100, new Color(), 2f);
            Main.dust[num1].velocity *= 0.3f;
            // The dust is re-centred on the orb with up to 4 pixels of jitter each way.
            // Random.Next's upper bound is exclusive, so the range is -4..4, plus a fixed 4-pixel
            // shift to the right.
            Main.dust[num1].position.X = projectile.position.X + (projectile.width / 2) + 4f + Main.rand.Next(-4, 5);
            Main.dust[num1].position.Y = projectile.position.Y + (projectile.height / 2) + Main.rand.Next(-4, 5);
            Main.dust[num1].noGravity = true;

            /// ARROW DIRECTION CODE!
            if (Main.myPlayer == projectile.owner && projectile.ai[0] == 0.0)
            {
                if (Main.player[projectile.owner].channel)
                {
                    /// channeling is used to deal with the arrow aiming
                    float num15 = 12f;
                    Vector2 vector2_2 = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float num16 = Main.mouseX + Main.screenPosition.X - vector2_2.X;
                    float num17 = Main.mouseY + Main.screenPosition.Y - vector2_2.Y;
                    // This value is not used afterwards. The length actually used is num19.
                    float num18 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));


                    float num19 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));

                    // If the cursor is farther than 12 units, the offset is scaled to length 12.
                    // Otherwise the raw offset becomes the velocity, so the orb slows as it nears
                    // the cursor. For example, an offset of (30, 40) has length 50 and becomes
                    // (7.2, 9.6).
                    if (num19 > num15)
                    {
                        float num14 = num15 / num19;
                        num16 *= num14;
                        num17 *= num14;
                        // The old and new velocities are compared at 0.001 precision. This way,
                        // float noise alone does not trigger a network sync every tick.
                        int num10 = (int)(num16 * 1000f);
                        int num11 = (int)(projectile.velocity.X * 1000f);
                        int num12 = (int)(num17 * 1000f);
                        int num13 = (int)(projectile.velocity.Y * 1000f);

                        if (num10 != num11 || num12 != num13)
                            projectile.netUpdate = true;
                        projectile.velocity.X = num16;
                        projectile.velocity.Y = num17;
                    }
                    else
                    {
                        int num7 = (int)(num16 * 1000f);
                        int num8 = (int)(projectile.velocity.X * 1000f);
                        int num9 = (int)(num17 * 1000f);
                        int num10 = (int)(projectile.velocity.Y * 1000f);

                        if (num7 != num8 || num9 != num10)
                            projectile.netUpdate = true;
                        projectile.velocity.X = num16;
                        projectile.velocity.Y = num17;
                    }
                }
                else if (projectile.ai[0] == 0.0)
                {
                    /// when player stops channeling, then make projectile shoot forwards
                    projectile.ai[0] = 1f;
                    projectile.netUpdate = true;
                    float num15 = 12f;
                    Vector2 vector2_2 = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float num16 = Main.mouseX + Main.screenPosition.X - vector2_2.X;
                    float num17 = Main.mouseY + Main.screenPosition.Y - vector2_2.Y;
                    float num18 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));

                    /// LIGHTNING-BOLT-SPAWNING CODE!
                    if (num18 == 0) /// if the mouse is at the projectile's centre, spawn a lightning bolt and aim away from the player.
                    {
                        Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, Config.projectileID["Spell Lightning 3 Bolt 1"], projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt.
                        vector2_2 = new Vector2(Main.player[projectile.owner].position.X + Main.player[projectile.owner].width / 2, Main.player[projectile.owner].position.Y + Main.player[projectile.owner].height / 2);
                        num16 = projectile.position.X + projectile.width * 0.5f - vector2_2.X;
                        num17 = projectile.position.Y + projectile.height * 0.5f - vector2_2.Y;
                        num18 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));
                    }

                    // The offset is normalised to the fixed launch speed of 12. For example, an
                    // offset of (0, 100) becomes (0, 12).
                    num18 = num18 == 0 ? 0 : num15 / num18;
                    num16 *= num18;
                    num17 *= num18;
                    projectile.velocity.X = num16;
                    projectile.velocity.Y = num17;

                    // The orb is removed if it is still motionless. That happens when the orb's
                    // centre sits exactly on the player's centre as well.
                    if (projectile.velocity.X == 0 && projectile.velocity.Y == 0)
                    {
                        projectile.Kill();
                    }
                }
            } /// ARROW DIRECTION CODE ENDS!

            if (projectile.type == 34)
                projectile.rotation += 0.3f * (float)projectile.direction;
            else if (projectile.velocity.X != 0.0 || projectile.velocity.Y != 0.0)
                projectile.rotation = (float)Math.Atan2(projectile.velocity.Y, projectile.velocity.X) - 2.355f;

            // Downward speed is capped at 16. Upward and sideways speeds are not capped.
            if (projectile.velocity.Y > 16.0)
                projectile.velocity.Y = 16f;

        }//AI ENDS///

        /// <summary>
        /// Bursts into 20 bolts at the orb's centre with dust, then deactivates the projectile. The
        /// active check keeps a second call from repeating the burst.
        /// </summary>
        public void Kill()
        {
            if (!projectile.active)
                return;

            projectile.timeLeft = 0;         

            Main.PlaySound(2, (int)(projectile.position.X), (int)(projectile.position.Y), 10);

            // Every client that runs Kill spawns this bolt, not only the owner.
            /// LIGHTNING-BOLT SPAWNING CODE!
            Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, Config.projectileID["Spell Lightning 3 Bolt 1"], projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt when projectile dies.
            for (int index = 0; index < 20; ++index)
            {
                /// DUST CODE!
                int index2 = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 2f); /// Spawn dust.
                Main.dust[index2].noGravity = true;
                Dust dust1 = Main.dust[index2];
                dust1.velocity = dust1.velocity * 2f;
                index2 = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 1f); /// Spawn dust.
            }

            if (projectile.owner == Main.myPlayer)
            {
                // In any networked mode, the owner tells the others that this projectile is gone.
                if (Main.netMode != 0)
                    NetMessage.SendData(29, -1, -1, "", projectile.identity, projectile.owner, 0.0f, 0.0f, 0);
                
                int itemtoSpawn = -1;

                // This branch runs only for aiStyle 10. It places tile type 0 where the orb's
                // centre is, or drops item 2 when the tile is occupied or the placement fails. The
                // y coordinate is computed from width, not height.
                if (projectile.aiStyle == 10)
                {
                    int x = (int)(projectile.position.X + projectile.width / 2) / 16;
                    int y = (int)(projectile.position.Y + projectile.width / 2) / 16;
                    int type = 0;
                    int spawnSomething = 2;
                    if (!Main.tile[x, y].active)
                    {
                        WorldGen.PlaceTile(x, y, type, false, true, -1, 0);

                        if (Main.tile[x, y].active && Main.tile[x, y].type == type)
                        {
                            NetMessage.SendData(17, -1, -1, "", 1, (float)x, (float)y, (float)type, 0);
                        }
                        else
                        {
                            if (spawnSomething > 0)
                            {
                                itemtoSpawn = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, spawnSomething, 1, false, 0);
                            }
                        }
                    }
                    else
                    {
                        if (spawnSomething > 0)
                        {
                            itemtoSpawn = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, spawnSomething, 1, false, 0);
                        }
                    }
                }

                // A multiplayer client syncs the dropped item it created. Otherwise itemtoSpawn
                // stays at -1 and nothing is sent.
                if (Main.netMode == 1 && itemtoSpawn >= 0)
                    NetMessage.SendData(21, -1, -1, "", itemtoSpawn, 0.0f, 0.0f, 0.0f, 0);

            }
            // The orb is deactivated last, after the bolts and messages have been sent.
            projectile.active = false;
        }//KILL ENDS///

    }//CLASS ENDS///
}//NAMESPACE ENDS///
