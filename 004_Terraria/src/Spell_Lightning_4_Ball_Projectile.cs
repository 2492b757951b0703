/*
 * Runs a channeled orb projectile with per-tick aiming and a death routine. While the owner
 * channels, AI steers the orb toward the mouse at up to 12 units per tick. On release it sets
 * ai[0] to 1 and launches the orb at exactly 12, and it spawns a "Spell Lightning 4 Bolt 1" bolt
 * if the cursor sits on the orb's centre. Kill plays a sound, lets only the owner spawn the same
 * bolt, bursts dust and clears active, sending no network messages and placing no tiles or items.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Spell_Lightning_4_Ball_Projectile
    {
        ///
        /// Source code to Lightning Spell 4 Projectile 
        ///
        public Projectile projectile;

        /// <summary>
        /// Keeps the wrapped projectile, whose fields hold all the state used by AI and Kill.
        /// </summary>
        public Spell_Lightning_4_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {            
            /// CHARGING SOUND CODE!
            if (projectile.soundDelay == 0 && Math.Abs(projectile.velocity.X) + Math.Abs(projectile.velocity.Y) > 2f)
            {
                // With soundDelay at 10, the soundDelay == 0 check fails until it returns to 0, so
                // the sound does not play on every fast tick.
                projectile.soundDelay = 10;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
            }

            /// Dust spawning!
            int dustIndex = Dust.NewDust(new Vector2(projectile.position.X, projectile.position.Y), projectile.width, projectile.height, 15, 0f, 0f, 100, new Color(), 2f);
            // The dust is slowed to 30% and moved to the orb's centre, shifted 4 px right with
            // random jitter, so it trails tightly.
            Main.dust[dustIndex].velocity *= 0.3f;
            Main.dust[dustIndex].position.X = projectile.position.X + (projectile.width / 2) + 4f + Main.rand.Next(-4, 5);
            Main.dust[dustIndex].position.Y = projectile.position.Y + (projectile.height / 2) + Main.rand.Next(-4, 5);
            Main.dust[dustIndex].noGravity = true;

            /// ARROW DIRECTION CODE!
            if (Main.myPlayer == projectile.owner && projectile.ai[0] == 0.0)
            {
                // Aiming is done only by the owner's client and only while ai[0] is still 0.
                if (Main.player[projectile.owner].channel)
                {
                    /// channeling is used to deal with the arrow aiming
                    float maxSpeed = 12f;
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float aimX = Main.mouseX + Main.screenPosition.X - center.X;
                    float aimY = Main.mouseY + Main.screenPosition.Y - center.Y;
                    float distance = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));


                    float length = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));

                    // Limits the speed to 12 and keeps the direction: a cursor offset of (-9, 12)
                    // has length 15, scale 0.8, giving velocity (-7.2, 9.6).
                    if (length > maxSpeed)
                    {
                        float scale = maxSpeed / length;
                        aimX *= scale;
                        aimY *= scale;
                        // Truncated thousandths ignore tiny changes: 7.2004 and 7.2001 both give
                        // 7200, so netUpdate stays unset.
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
                    // ai[0] is now 1, so this launch runs only once and later ticks leave the
                    // velocity to the code below.
                    projectile.netUpdate = true;
                    float maxSpeed = 12f;
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float aimX = Main.mouseX + Main.screenPosition.X - center.X;
                    float aimY = Main.mouseY + Main.screenPosition.Y - center.Y;
                    float distance = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));

                    /// LIGHTNING-BOLT-SPAWNING CODE!
                    if (distance == 0) /// if the mouse is at the projectile's centre, spawn a lightning bolt and aim away from the player.
                    {
                        Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, Config.projectileID["Spell Lightning 4 Bolt 1"], projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt.
                        // With the cursor on the orb, the orb is aimed along the line from the
                        // player's centre through the orb, away from the player.
                        center = new Vector2(Main.player[projectile.owner].position.X + Main.player[projectile.owner].width / 2, Main.player[projectile.owner].position.Y + Main.player[projectile.owner].height / 2);
                        aimX = projectile.position.X + projectile.width * 0.5f - center.X;
                        aimY = projectile.position.Y + projectile.height * 0.5f - center.Y;
                        distance = (float)Math.Sqrt((double)((float)aimX * (float)aimX + (float)aimY * (float)aimY));
                    }

                    // A distance of 48 gives factor 0.25, so the launch velocity has length 12; a
                    // zero distance leaves the velocity zero.
                    distance = distance == 0 ? 0 : maxSpeed / distance;
                    aimX *= distance;
                    aimY *= distance;
                    projectile.velocity.X = aimX;
                    projectile.velocity.Y = aimY;

                    // A zero launch velocity, with the player's centre on the orb, ends the orb at
                    // once.
                    if (projectile.velocity.X == 0 && projectile.velocity.Y == 0)
                    {
                        projectile.Kill();
                    }
                }
            } /// ARROW DIRECTION CODE ENDS!

            // Type 34 spins by 0.3 radians per tick; other types point along their velocity, minus
            // 2.355 radians, unless stopped.
            if (projectile.type == 34)
                projectile.rotation += 0.3f * (float)projectile.direction;
            else if (projectile.velocity.X != 0.0 || projectile.velocity.Y != 0.0)
                projectile.rotation = (float)Math.Atan2(projectile.velocity.Y, projectile.velocity.X) - 2.355f;

            // Downward speed is capped at 16.
            if (projectile.velocity.Y > 16.0)
                projectile.velocity.Y = 16f;

        }//AI ENDS///

        public void Kill()
        {
            // Returning early on an inactive projectile, and setting active to false at the end,
            // stop repeated calls from replaying the effects.
            if (!projectile.active)
                return;

            projectile.timeLeft = 0;

            // The bolt is passed to NewProjectile by this name.
            string boltName = "Spell Lightning 4 Bolt 1";            

            Main.PlaySound(2, (int)(projectile.position.X), (int)(projectile.position.Y), 10);

            // Clients other than the owner spawn no bolt here.
            if (projectile.owner == Main.myPlayer) /// LIGHTNING-BOLT SPAWNING CODE!
            {
                Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, boltName, projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt when projectile dies.
            }

            // Twenty passes each add two dust particles one tick behind the orb: a large one with
            // gravity off and doubled velocity, and a small one as spawned.
            for (int index = 0; index < 20; ++index)
            {
                /// DUST CODE!
                int dustIndex = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 2f); /// Spawn dust.
                Main.dust[dustIndex].noGravity = true;
                Dust dust = Main.dust[dustIndex];
                dust.velocity = dust.velocity * 2f;
                dustIndex = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 1f); /// Spawn dust.
            }

            projectile.active = false;
        }//KILL ENDS///

    }//CLASS ENDS///
}//NAMESPACE ENDS///
