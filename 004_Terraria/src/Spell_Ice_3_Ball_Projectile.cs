using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// Strongest ice ball: icicles spawn in threes, at offsets (w, h), (4w, 2h) and (-2w, 2h) from
    /// the top-left corner.
    /// </summary>
    public class Spell_Ice_3_Ball_Projectile
    {
        public Projectile projectile;

        public Spell_Ice_3_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {
            // Flight sound is throttled to every ten ticks while the combined axis speed exceeds
            // 2.
            if (projectile.soundDelay == 0 && (System.Math.Abs(projectile.velocity.X) + System.Math.Abs(projectile.velocity.Y)) > 2.0)
            {
                projectile.soundDelay = 10;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
            }
            Vector2 vector2_1 = new Vector2(projectile.position.X, projectile.position.Y);
            int width = (int)projectile.width;
            int height = (int)projectile.height;
            int newColor = 15;
            float speedX = 0.0f;
            float speedY = 0.0f;
            int Alpha = 100;
            // One frost dust per tick near the centre, shifted 4 right and jittered by up to 4 on
            // each axis.
            int index1 = Dust.NewDust(vector2_1, width, height, newColor, speedX, speedY, Alpha, new Color(), 2f);
            Dust dust = Main.dust[index1];
            dust.velocity = dust.velocity * 0.3f;
            Main.dust[index1].position.X = projectile.position.X + (float)(projectile.width / 2) + 4f + (float)Main.rand.Next(-4, 5);
            Main.dust[index1].position.Y = projectile.position.Y + (float)(projectile.height / 2) + (float)Main.rand.Next(-4, 5);
            Main.dust[index1].noGravity = true;
            // Only the owner steers, and only until launch (ai[0] is 0).
            if (Main.myPlayer == projectile.owner && projectile.ai[0] == 0.0)
            {
                if (Main.player[projectile.owner].channel)
                {
                    float num3 = 12f;
                    Vector2 vector2_2 = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float num4 = (float)((double)Main.mouseX + (double)Main.screenPosition.X - (double)vector2_2.X);
                    float num5 = (float)((double)Main.mouseY + (double)Main.screenPosition.Y - (double)vector2_2.Y);
                    float num6 = (float)System.Math.Sqrt((double)num4 * (double)num4 + (double)num5 * (double)num5);
                    float num7 = (float)System.Math.Sqrt((double)num4 * (double)num4 + (double)num5 * (double)num5);
                    // Follow speed is capped at 12 by scaling, e.g. (30, 40) becomes (7.2, 9.6);
                    // closer offsets are used as they are.
                    if ((double)num7 > (double)num3)
                    {
                        float num8 = num3 / num7;
                        float num9 = num4 * num8;
                        float num10 = num5 * num8;
                        // A comparison in thousandths avoids needless network updates.
                        int num11 = (int)((double)num9 * 1000.0);
                        int num12 = (int)((float)((double)projectile.velocity.X * 1000.0));
                        int num13 = (int)((double)num10 * 1000.0);
                        int num14 = (int)((float)((double)projectile.velocity.Y * 1000.0));
                        if (num11 != num12 || num13 != num14)
                            projectile.netUpdate = true;
                        projectile.velocity.X = num9;
                        projectile.velocity.Y = num10;
                    }
                    else
                    {
                        int num11 = (int)((double)num4 * 1000.0);
                        int num12 = (int)((float)((double)projectile.velocity.X * 1000.0));
                        int num13 = (int)((double)num5 * 1000.0);
                        int num14 = (int)((float)((double)projectile.velocity.Y * 1000.0));
                        if (num11 != num12 || num13 != num14)
                            projectile.netUpdate = true;
                        projectile.velocity.X = num4;
                        projectile.velocity.Y = num5;
                    }
                }
                else if (projectile.ai[0] == 0.0f)
                {
                    projectile.ai[0] = 1f;
                    projectile.netUpdate = true;
                    float num3 = 12f;
                    Vector2 vector2_2 = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float num4 = (float)((double)Main.mouseX + (double)Main.screenPosition.X - (double)vector2_2.X);
                    float num5 = (float)((double)Main.mouseY + (double)Main.screenPosition.Y - (double)vector2_2.Y);
                    float num6 = (float)System.Math.Sqrt((double)num4 * (double)num4 + (double)num5 * (double)num5);
                    // With a zero-length aim, three icicles drop and the ball instead aims away
                    // from the owner's centre. If that length is also 0, the division gives a
                    // non-finite speed.
                    if ((double)num6 == 0.0)
                    {
                        Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 4), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * -2), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        vector2_2 = new Vector2((float)((double)Main.player[projectile.owner].position.X + (double)(Main.player[projectile.owner].width / 2)), (float)((double)Main.player[projectile.owner].position.Y + (double)(Main.player[projectile.owner].height / 2)));
                        num4 = (float)((double)projectile.position.X + (double)projectile.width * 0.5f - (double)vector2_2.X);
                        num5 = (float)((double)projectile.position.Y + (double)projectile.height * 0.5f - (double)vector2_2.Y);
                        num6 = (float)System.Math.Sqrt((double)num4 * (double)num4 + (double)num5 * (double)num5);
                    }
                    float num7 = num3 / num6;
                    float num8 = num4 * num7;
                    float num9 = num5 * num7;
                    projectile.velocity.X = num8;
                    projectile.velocity.Y = num9;
                    // On a zero velocity, Kill bursts the ball and three more icicles are spawned
                    // from its last position afterwards.
                    if (projectile.velocity.X == 0.0 && projectile.velocity.Y == 0.0)
                    {
                        projectile.Kill();
                        Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 4), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * -2), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                    }
                }
            }
            if (projectile.type == 34)
                projectile.rotation += 0.3f * projectile.direction;
            else if (projectile.velocity.X != 0.0 || projectile.velocity.Y != 0.0)
                projectile.rotation = (float)System.Math.Atan2((double)projectile.velocity.Y, (double)projectile.velocity.X) - 2.355f;
            // Downward speed never exceeds 16 per tick.
            if (projectile.velocity.Y <= 16.0)
                return;
            projectile.velocity.Y = 16f;
        }

        /// <summary>
        /// The active check blocks a repeat Kill, including the one reached from AI, from spawning
        /// another burst.
        /// </summary>
        public void Kill()
        {
            if (!projectile.active)
                return;
            projectile.timeLeft = 0;
            Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 10);
            // Three downward icicles, then twenty rounds of two dusts.
            Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
            Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 4), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
            Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * -2), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
            for (int index = 0; index < 20; ++index)
            {
                Vector2 position1 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                int width1 = (int)projectile.width;
                int height1 = (int)projectile.height;
                int newColor = 15;
                float speedX1 = 0.0f;
                float speedY1 = 0.0f;
                int Alpha1 = 100;
                int index1 = Dust.NewDust(position1, width1, height1, newColor, speedX1, speedY1, Alpha1, new Color(), 2f);
                Main.dust[index1].noGravity = true;
                Dust dust = Main.dust[index1];
                dust.velocity = dust.velocity * 2f;
                Vector2 position2 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                int width2 = (int)projectile.width;
                int height2 = (int)projectile.height;
                int num2 = 15;
                float speedX2 = 0.0f;
                float speedY2 = 0.0f;
                int Alpha2 = 100;
                index1 = Dust.NewDust(position2, width2, height2, num2, speedX2, speedY2, Alpha2, new Color(), 1f);
            }
            // Owner only: sync the removal and handle the aiStyle 10 tile/item drop.
            if (projectile.owner == Main.myPlayer)
            {
                if (Main.netMode != 0)
                    NetMessage.SendData(29, -1, -1, "", (int)projectile.identity, (float)projectile.owner, 0.0f, 0.0f, 0);
                int number = -1;
                if (projectile.aiStyle == 10)
                {
                    // Tile coordinates come from dividing pixels by 16. Y uses width, so it is
                    // centred only when the projectile is square.
                    int i = (int)(projectile.position.X + projectile.width / 2) / 16;
                    int j = (int)(projectile.position.Y + projectile.width / 2) / 16;
                    int type = 0;
                    int newItem = 2;
                    if (!Main.tile[i, j].active)
                    {
                        WorldGen.PlaceTile(i, j, type, false, true, -1, 0);
                        if (Main.tile[i, j].active && Main.tile[i, j].type == type)
                            NetMessage.SendData(17, -1, -1, "", 1, (float)i, (float)j, (float)type, 0);
                        else if (newItem > 0)
                            number = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, (int)projectile.width, (int)projectile.height, newItem, 1, false, 0);
                    }
                    else if (newItem > 0)
                        number = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, (int)projectile.width, (int)projectile.height, newItem, 1, false, 0);
                }
                // Clients must report the spawned item to the server.
                if (Main.netMode == 1 && number >= 0)
                    NetMessage.SendData(21, -1, -1, "", number, 0.0f, 0.0f, 0.0f, 0);
            }
            // Deactivation comes last so the owner branch above runs while the projectile is still
            // live.
            projectile.active = false;
        }
    }
}
