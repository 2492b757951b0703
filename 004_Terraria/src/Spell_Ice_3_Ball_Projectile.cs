/*
 * Controls a third-tier ice ball that wraps a shared Projectile and spreads its icicles wider than
 * the lower tiers, three at a time. On the owning client, AI chases the mouse at up to 12 units
 * per step while the owner channels. When channelling stops, ai[0] becomes 1 and the ball launches
 * once toward the cursor. Kill drops three downward icicles, bursts dust, reports the removal and
 * any dropped item to the network, then sets active to false. All shared state lives in the
 * wrapped projectile and Main's globals, and the constructor must supply the projectile before AI
 * or Kill is used.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Spell_Ice_3_Ball_Projectile
    {
        /// <summary>
        /// The projectile being driven; AI and Kill keep all their state in it, with ai[0] serving
        /// as the released flag.
        /// </summary>
        public Projectile projectile;

        /// <summary>
        /// Saves the reference unchecked; every other member dereferences it.
        /// </summary>
        public Spell_Ice_3_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        /// <summary>
        /// Runs in a fixed sequence: sound, trail dust, owner steering or launch, rotation, then
        /// the Y cap. Rotation is set from the velocity before the cap, so a fast fall is still
        /// drawn along the uncapped direction for that call.
        /// </summary>
        public void AI()
        {
            // Requires soundDelay at 0 and |vx| + |vy| above 2. For example, (-3, 0) gives 3 and
            // plays, and soundDelay = 10 then holds off repeats until it counts back to 0.
            if (projectile.soundDelay == 0 && (System.Math.Abs(projectile.velocity.X) + System.Math.Abs(projectile.velocity.Y)) > 2.0)
            {
                projectile.soundDelay = 10;
                Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 9);
            }
            Vector2 dustPosition = new Vector2(projectile.position.X, projectile.position.Y);
            int width = (int)projectile.width;
            int height = (int)projectile.height;
            int dustType = 15;
            float speedX = 0.0f;
            float speedY = 0.0f;
            int alpha = 100;
            // Scale-2 trail dust starts in the ball's box, keeps 30% of its velocity, and is then
            // set to the centre plus 4 on X with a random Main.rand.Next(-4, 5) jitter on both
            // axes.
            int dustIndex = Dust.NewDust(dustPosition, width, height, dustType, speedX, speedY, alpha, new Color(), 2f);
            Dust dust = Main.dust[dustIndex];
            dust.velocity = dust.velocity * 0.3f;
            Main.dust[dustIndex].position.X = projectile.position.X + (float)(projectile.width / 2) + 4f + (float)Main.rand.Next(-4, 5);
            Main.dust[dustIndex].position.Y = projectile.position.Y + (float)(projectile.height / 2) + (float)Main.rand.Next(-4, 5);
            Main.dust[dustIndex].noGravity = true;
            // Only the owner's machine steers, and only before release; once ai[0] is 1, this
            // block never runs again for this ball.
            if (Main.myPlayer == projectile.owner && projectile.ai[0] == 0.0)
            {
                if (Main.player[projectile.owner].channel)
                {
                    float maxSpeed = 12f;
                    // The cursor's world position is mouse plus screenPosition; the aim vector
                    // points from the ball's centre to it.
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float aimX = (float)((double)Main.mouseX + (double)Main.screenPosition.X - (double)center.X);
                    float aimY = (float)((double)Main.mouseY + (double)Main.screenPosition.Y - (double)center.Y);
                    float distance = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    float length = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    // Far away, the velocity is the aim scaled to length 12: aim (0, -48) gives
                    // scale 0.25 and velocity (0, -12). Within 12 units, the raw aim is the
                    // velocity, so the speed falls off near the cursor.
                    if ((double)length > (double)maxSpeed)
                    {
                        float scale = maxSpeed / length;
                        float velocityX = aimX * scale;
                        float velocityY = aimY * scale;
                        // Velocities are compared as truncated thousandths, so netUpdate is set
                        // only when a component changes at the third decimal or above. For
                        // example, 0.0004 and 0.0009 both give 0 and do not flag.
                        int newXThousandths = (int)((double)velocityX * 1000.0);
                        int oldXThousandths = (int)((float)((double)projectile.velocity.X * 1000.0));
                        int newYThousandths = (int)((double)velocityY * 1000.0);
                        int oldYThousandths = (int)((float)((double)projectile.velocity.Y * 1000.0));
                        if (newXThousandths != oldXThousandths || newYThousandths != oldYThousandths)
                            projectile.netUpdate = true;
                        projectile.velocity.X = velocityX;
                        projectile.velocity.Y = velocityY;
                    }
                    else
                    {
                        int newXThousandths = (int)((double)aimX * 1000.0);
                        int oldXThousandths = (int)((float)((double)projectile.velocity.X * 1000.0));
                        int newYThousandths = (int)((double)aimY * 1000.0);
                        int oldYThousandths = (int)((float)((double)projectile.velocity.Y * 1000.0));
                        if (newXThousandths != oldXThousandths || newYThousandths != oldYThousandths)
                            projectile.netUpdate = true;
                        projectile.velocity.X = aimX;
                        projectile.velocity.Y = aimY;
                    }
                }
                else if (projectile.ai[0] == 0.0f)
                {
                    projectile.ai[0] = 1f;
                    projectile.netUpdate = true;
                    float maxSpeed = 12f;
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float aimX = (float)((double)Main.mouseX + (double)Main.screenPosition.X - (double)center.X);
                    float aimY = (float)((double)Main.mouseY + (double)Main.screenPosition.Y - (double)center.Y);
                    float distance = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    // The cursor sits exactly on the ball's centre, which gives no direction.
                    // Three icicles drop, and the aim is replaced by the vector from the owner's
                    // centre to the ball's centre.
                    if ((double)distance == 0.0)
                    {
                        // Icicle offsets from the ball's top-left are (width, height), (width*4,
                        // height*2) and (width*-2, height*2). For a 16x16 ball these are (16, 16),
                        // (64, 32) and (-32, 32), which spreads them to both sides.
                        Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 4), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * -2), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        center = new Vector2((float)((double)Main.player[projectile.owner].position.X + (double)(Main.player[projectile.owner].width / 2)), (float)((double)Main.player[projectile.owner].position.Y + (double)(Main.player[projectile.owner].height / 2)));
                        aimX = (float)((double)projectile.position.X + (double)projectile.width * 0.5f - (double)center.X);
                        aimY = (float)((double)projectile.position.Y + (double)projectile.height * 0.5f - (double)center.Y);
                        distance = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    }
                    // Normalises the aim to length 12.
                    float scale = maxSpeed / distance;
                    float velocityX = aimX * scale;
                    float velocityY = aimY * scale;
                    projectile.velocity.X = velocityX;
                    projectile.velocity.Y = velocityY;
                    // When the launch leaves both components at zero, projectile.Kill() is called
                    // and three more icicles are spawned at the same three offsets.
                    if (projectile.velocity.X == 0.0 && projectile.velocity.Y == 0.0)
                    {
                        projectile.Kill();
                        Projectile.NewProjectile(projectile.position.X + (float)projectile.width, projectile.position.Y + (float)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 4), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * -2), projectile.position.Y + (float)(projectile.height * 2), 0.0f, 5f, Config.projectileID["Spell Ice 3 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                    }
                }
            }
            // Type 34 turns by 0.3 rad per call in its facing direction. Others face their
            // velocity minus 2.355 rad, and keep the previous angle when velocity is zero, because
            // Atan2 is skipped then.
            if (projectile.type == 34)
                projectile.rotation += 0.3f * projectile.direction;
            else if (projectile.velocity.X != 0.0 || projectile.velocity.Y != 0.0)
                projectile.rotation = (float)System.Math.Atan2((double)projectile.velocity.Y, (double)projectile.velocity.X) - 2.355f;
            // Only a downward Y above 16 is clamped: 22 becomes 16, while negative Y is never
            // touched.
            if (projectile.velocity.Y <= 16.0)
                return;
            projectile.velocity.Y = 16f;
        }

        /// <summary>
        /// An inactive projectile returns immediately, so a second Kill adds no icicles, dust or
        /// messages. timeLeft is zeroed before the effects run.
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
            // Each of the 20 rounds makes a scale-2 dust with doubled velocity and a scale-1 dust.
            // Both are placed in the box one velocity step back from the current position.
            for (int i = 0; i < 20; ++i)
            {
                Vector2 position = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                int width = (int)projectile.width;
                int height = (int)projectile.height;
                int dustType = 15;
                float speedX = 0.0f;
                float speedY = 0.0f;
                int alpha = 100;
                int dustIndex = Dust.NewDust(position, width, height, dustType, speedX, speedY, alpha, new Color(), 2f);
                Main.dust[dustIndex].noGravity = true;
                Dust dust = Main.dust[dustIndex];
                dust.velocity = dust.velocity * 2f;
                Vector2 position2 = new Vector2(projectile.position.X - projectile.velocity.X, projectile.position.Y - projectile.velocity.Y);
                int width2 = (int)projectile.width;
                int height2 = (int)projectile.height;
                int dustType2 = 15;
                float speedX2 = 0.0f;
                float speedY2 = 0.0f;
                int alpha2 = 100;
                dustIndex = Dust.NewDust(position2, width2, height2, dustType2, speedX2, speedY2, alpha2, new Color(), 1f);
            }
            // Removal is reported only by the owner, as message 29 with identity and owner, when
            // netMode is anything but 0.
            if (projectile.owner == Main.myPlayer)
            {
                if (Main.netMode != 0)
                    NetMessage.SendData(29, -1, -1, "", (int)projectile.identity, (float)projectile.owner, 0.0f, 0.0f, 0);
                int itemIndex = -1;
                // aiStyle 10 targets the tile under the ball, at world units divided by 16; for
                // example, X 330 gives column 20. An empty tile gets tile type 0, reported by
                // message 17 if it ends up active with that type. A failed placement, or an
                // occupied tile, drops item type 2 in the ball's box instead.
                if (projectile.aiStyle == 10)
                {
                    int tileX = (int)(projectile.position.X + projectile.width / 2) / 16;
                    int tileY = (int)(projectile.position.Y + projectile.width / 2) / 16;
                    int tileType = 0;
                    int itemType = 2;
                    if (!Main.tile[tileX, tileY].active)
                    {
                        WorldGen.PlaceTile(tileX, tileY, tileType, false, true, -1, 0);
                        if (Main.tile[tileX, tileY].active && Main.tile[tileX, tileY].type == tileType)
                            NetMessage.SendData(17, -1, -1, "", 1, (float)tileX, (float)tileY, (float)tileType, 0);
                        else if (itemType > 0)
                            itemIndex = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, (int)projectile.width, (int)projectile.height, itemType, 1, false, 0);
                    }
                    else if (itemType > 0)
                        itemIndex = Item.NewItem((int)projectile.position.X, (int)projectile.position.Y, (int)projectile.width, (int)projectile.height, itemType, 1, false, 0);
                }
                // Only a client (netMode 1) sends message 21, and only when an item actually
                // dropped; itemIndex stays -1 otherwise.
                if (Main.netMode == 1 && itemIndex >= 0)
                    NetMessage.SendData(21, -1, -1, "", itemIndex, 0.0f, 0.0f, 0.0f, 0);
            }
            // Cleared after every effect and message, which is what lets the check at the top stop
            // any repeated Kill.
            projectile.active = false;
        }
    }
}
