/*
 * Runs a channeled orb projectile by wrapping a Projectile, with per-tick AI and a death routine.
 * While the owning player holds the channel, AI steers the orb toward the mouse at up to 12 units
 * per tick. On release it sets ai[0] to 1, which locks the aim, and launches the orb at exactly 12
 * toward the cursor. Kill plays a sound, spawns a "Spell Lightning 3 Bolt 1" projectile at the
 * orb's centre, bursts dust, does owner-side network and tile work, and clears active.
 */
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

        /// <summary>
        /// Stores the wrapped projectile; AI and Kill keep no state of their own and read and write
        /// its fields directly.
        /// </summary>
        public Spell_Lightning_3_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {            
            /// CHARGING SOUND CODE!
            if (projectile.soundDelay == 0 && Math.Abs(projectile.velocity.X) + Math.Abs(projectile.velocity.Y) > 2f)
            {
                // Setting soundDelay to 10 makes the soundDelay == 0 check fail until it is back
                // at 0, so the sound does not repeat every tick while the summed absolute speed
                // stays above 2.
                projectile.soundDelay = 10;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
            }

            /// Dust spawning!
            int dustIndex = Dust.NewDust(new Vector2(projectile.position.X, projectile.position.Y), projectile.width, projectile.height, 15, 0f, 0f, 100, new Color(), 2f);
            // The dust is spawned inside the orb's box, then slowed to 30% and moved to the
            // centre, shifted 4 px right with random jitter on each axis, so it stays close to the
            // orb.
            Main.dust[dustIndex].velocity *= 0.3f;
            Main.dust[dustIndex].position.X = projectile.position.X + (projectile.width / 2) + 4f + Main.rand.Next(-4, 5);
            Main.dust[dustIndex].position.Y = projectile.position.Y + (projectile.height / 2) + Main.rand.Next(-4, 5);
            Main.dust[dustIndex].noGravity = true;

            /// ARROW DIRECTION CODE!
            if (Main.myPlayer == projectile.owner && projectile.ai[0] == 0.0)
            {
                // Only the owner's client steers, and only before release (ai[0] == 0); other
                // clients skip this block and keep whatever velocity they already have.
                if (Main.player[projectile.owner].channel)
                {
                    /// channeling is used to deal with the arrow aiming
                    float maxSpeed = 12f;
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    // Adding screenPosition turns the screen-space mouse into world coordinates,
                    // so the aim vector runs from the orb centre to the cursor in the world.
                    float aimX = Main.mouseX + Main.screenPosition.X - center.X;
                    float aimY = Main.mouseY + Main.screenPosition.Y - center.Y;
                    // This value is not used afterwards. The length actually used is length.
                    float distance = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));


                    float length = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));

                    // Caps the speed at 12 and keeps the direction: a cursor 30 right and 40 down
                    // gives length 50, scale 0.24 and velocity (7.2, 9.6), while 6 right and 8
                    // down gives length 10, so the else branch sets velocity (6, 8).
                    if (length > maxSpeed)
                    {
                        float scale = maxSpeed / length;
                        aimX *= scale;
                        aimY *= scale;
                        // Velocities are compared as truncated thousandths, so netUpdate is raised
                        // only when a component differs at that resolution.
                        int newXThousandths = (int)(aimX * 1000f);
                        int oldXThousandths = (int)(projectile.velocity.X * 1000f);
                        int newYThousandths = (int)(aimY * 1000f);
                        int oldYThousandths = (int)(projectile.velocity.Y * 1000f);

                        if (newXThousandths != oldXThousandths || newYThousandths != oldYThousandths)
                            projectile.netUpdate = true;
                        projectile.velocity.X = aimX;
                        projectile.velocity.Y = aimY;
                    }
                    else
                    {
                        int newXThousandths = (int)(aimX * 1000f);
                        int oldXThousandths = (int)(projectile.velocity.X * 1000f);
                        int newYThousandths = (int)(aimY * 1000f);
                        int oldYThousandths = (int)(projectile.velocity.Y * 1000f);

                        if (newXThousandths != oldXThousandths || newYThousandths != oldYThousandths)
                            projectile.netUpdate = true;
                        projectile.velocity.X = aimX;
                        projectile.velocity.Y = aimY;
                    }
                }
                else if (projectile.ai[0] == 0.0)
                {
                    /// when player stops channeling, then make projectile shoot forwards
                    projectile.ai[0] = 1f;
                    // Because ai[0] is already 1, this release branch runs once; later ticks skip
                    // the whole aiming block and the orb keeps its launch velocity.
                    projectile.netUpdate = true;
                    float maxSpeed = 12f;
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float aimX = Main.mouseX + Main.screenPosition.X - center.X;
                    float aimY = Main.mouseY + Main.screenPosition.Y - center.Y;
                    float distance = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));

                    /// LIGHTNING-BOLT-SPAWNING CODE!
                    if (distance == 0) /// if the mouse is at the projectile's centre, spawn a lightning bolt and aim away from the player.
                    {
                        Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, Config.projectileID["Spell Lightning 3 Bolt 1"], projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt.
                        // The fallback direction runs from the player's centre to the orb's
                        // centre, so the orb flies away from the player.
                        center = new Vector2(Main.player[projectile.owner].position.X + Main.player[projectile.owner].width / 2, Main.player[projectile.owner].position.Y + Main.player[projectile.owner].height / 2);
                        aimX = projectile.position.X + projectile.width * 0.5f - center.X;
                        aimY = projectile.position.Y + projectile.height * 0.5f - center.Y;
                        distance = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));
                    }

                    // Scales the aim to length 12: a fallback offset of (0, -24) gives factor 0.5
                    // and velocity (0, -12); if the fallback distance is also 0, the factor is 0
                    // and the velocity stays zero.
                    distance = distance == 0 ? 0 : maxSpeed / distance;
                    aimX *= distance;
                    aimY *= distance;
                    projectile.velocity.X = aimX;
                    projectile.velocity.Y = aimY;

                    // Zero velocity here means the player's centre also sits on the orb's centre,
                    // and the orb is killed rather than left hanging in place.
                    if (projectile.velocity.X == 0 && projectile.velocity.Y == 0)
                    {
                        projectile.Kill();
                    }
                }
            } /// ARROW DIRECTION CODE ENDS!

            // Type 34 spins 0.3 radians per tick in its facing direction. Any other type faces
            // along its velocity, offset by 2.355 radians, and keeps its last rotation while the
            // velocity is zero.
            if (projectile.type == 34)
                projectile.rotation += 0.3f * (float)projectile.direction;
            else if (projectile.velocity.X != 0.0 || projectile.velocity.Y != 0.0)
                projectile.rotation = (float)Math.Atan2(projectile.velocity.Y, projectile.velocity.X) - 2.355f;

            // Only downward speed is clamped, to 16; upward and horizontal speeds are not limited
            // here.
            if (projectile.velocity.Y > 16.0)
                projectile.velocity.Y = 16f;

        }//AI ENDS///

        public void Kill()
        {
            // Returning when already inactive, together with clearing active at the end, means a
            // second Kill call repeats none of the effects.
            if (!projectile.active)
                return;

            projectile.timeLeft = 0;         

            Main.PlaySound(2, (int)(projectile.position.X), (int)(projectile.position.Y), 10);

            // Every client that runs Kill spawns this bolt, not only the owner.
            /// LIGHTNING-BOLT SPAWNING CODE!
            Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, Config.projectileID["Spell Lightning 3 Bolt 1"], projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt when projectile dies.
            // Each of the 20 passes makes two dust particles in the box one tick behind the orb
            // (position minus velocity): one at scale 2 with gravity off and doubled velocity, and
            // one at scale 1 left as spawned.
            for (int index = 0; index < 20; ++index)
            {
                /// DUST CODE!
                int dustIndex = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 2f); /// Spawn dust.
                Main.dust[dustIndex].noGravity = true;
                Dust dust = Main.dust[dustIndex];
                dust.velocity = dust.velocity * 2f;
                dustIndex = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 1f); /// Spawn dust.
            }

            // Only the owning client sends messages or places tiles and items, and message 29 is
            // skipped when netMode is 0.
            if (projectile.owner == Main.myPlayer)
            {
                if (Main.netMode != 0)
                    NetMessage.SendData(29, -1, -1, "", projectile.identity, projectile.owner, 0.0f, 0.0f, 0);
                
                int itemIndex = -1;

                // This branch runs only for aiStyle 10. It places tile tileType 0 where the orb's
                // centre is, or drops item 2 when the tile is occupied or the placement fails. The
                // tileY coordinate is computed from width, not height.
                if (projectile.aiStyle == 10)
                {
                    // Tile coordinates are pixel coordinates divided by 16 and truncated, so a
                    // centre x of 200 gives tile 12.
                    int tileX = (int)(projectile.position.X + projectile.width / 2) / 16;
                    int tileY = (int)(projectile.position.Y + projectile.width / 2) / 16;
                    int tileType = 0;
                    int itemType = 2;
                    if (!Main.tile[tileX, tileY].active)
                    {
                        WorldGen.PlaceTile(tileX, tileY, tileType, false, true, -1, 0);

                        // Message 17 is broadcast only when the placement really left an active
                        // tile of tileType; otherwise the item is dropped.
                        if (Main.tile[tileX, tileY].active && Main.tile[tileX, tileY].type == tileType)
                        {
                            NetMessage.SendData(17, -1, -1, "", 1, (float)tileX, (float)tileY, (float)tileType, 0);
                        }
                        else
                        {
                            if (itemType > 0)
                            {
                                itemIndex = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, itemType, 1, false, 0);
                            }
                        }
                    }
                    else
                    {
                        if (itemType > 0)
                        {
                            itemIndex = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, projectile.width, projectile.height, itemType, 1, false, 0);
                        }
                    }
                }

                // A multiplayer client syncs the dropped item it created. Otherwise itemIndex
                // stays at -1 and nothing is sent.
                if (Main.netMode == 1 && itemIndex >= 0)
                    NetMessage.SendData(21, -1, -1, "", itemIndex, 0.0f, 0.0f, 0.0f, 0);

            }
            projectile.active = false;
        }//KILL ENDS///

    }//CLASS ENDS///
}//NAMESPACE ENDS///
