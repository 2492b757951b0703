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

        public Spell_Lightning_4_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        /// <summary>
        /// Same charge-and-launch behaviour as the level 3 orb. While ai[0] is 0, the owner steers
        /// the orb; releasing the cast sets ai[0] to 1 and fixes the launch velocity.
        /// </summary>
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
                    float num18 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));


                    float num19 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));

                    // The velocity is clamped to a length of 12 toward the cursor. Closer than
                    // that, the raw offset is used. For example, (0, 24) becomes (0, 12).
                    if (num19 > num15)
                    {
                        float num14 = num15 / num19;
                        num16 *= num14;
                        num17 *= num14;
                        // The comparison at 0.001 resolution marks the projectile for sync only on
                        // a real change.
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
                        Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, Config.projectileID["Spell Lightning 4 Bolt 1"], projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt.
                        vector2_2 = new Vector2(Main.player[projectile.owner].position.X + Main.player[projectile.owner].width / 2, Main.player[projectile.owner].position.Y + Main.player[projectile.owner].height / 2);
                        num16 = projectile.position.X + projectile.width * 0.5f - vector2_2.X;
                        num17 = projectile.position.Y + projectile.height * 0.5f - vector2_2.Y;
                        num18 = (float)Math.Sqrt((double)((float)num16 * (float)num16 + (float)num17 * (float)num17));
                    }

                    // Sets the launch speed to 12 along the chosen direction.
                    num18 = num18 == 0 ? 0 : num15 / num18;
                    num16 *= num18;
                    num17 *= num18;
                    projectile.velocity.X = num16;
                    projectile.velocity.Y = num17;

                    // The orb is removed if it still has no direction, for example when its centre
                    // matches the player's.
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

            if (projectile.velocity.Y > 16.0)
                projectile.velocity.Y = 16f;

        }//AI ENDS///

        /// <summary>
        /// Unlike the level 3 orb, this spawns a single bolt, only on the owner's client, and sends
        /// no kill message and drops no item. The active check stops a repeated burst.
        /// </summary>
        public void Kill()
        {
            if (!projectile.active)
                return;

            projectile.timeLeft = 0;

            string bondBoltName = "Spell Lightning 4 Bolt 1";            

            Main.PlaySound(2, (int)(projectile.position.X), (int)(projectile.position.Y), 10);

            if (projectile.owner == Main.myPlayer) /// LIGHTNING-BOLT SPAWNING CODE!
            {
                Projectile.NewProjectile(projectile.position.X + projectile.width / 2, projectile.position.Y + projectile.height / 2, 0f, 0f, bondBoltName, projectile.damage, 8f, projectile.owner, (Item)null); /// Spawn a lightning bolt when projectile dies.
            }

            for (int index = 0; index < 20; ++index)
            {
                /// DUST CODE!
                int index2 = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 2f); /// Spawn dust.
                Main.dust[index2].noGravity = true;
                Dust dust1 = Main.dust[index2];
                dust1.velocity = dust1.velocity * 2f;
                index2 = Dust.NewDust(new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y), projectile.width, projectile.height, 15, 0.0f, 0.0f, 100, new Color(), 1f); /// Spawn dust.
            }

            // Deactivation comes last so that the effects above use the final position.
            projectile.active = false;
        }//KILL ENDS///

    }//CLASS ENDS///
}//NAMESPACE ENDS///
