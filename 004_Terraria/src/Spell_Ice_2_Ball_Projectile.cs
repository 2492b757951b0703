/*
 * Drives a second-tier ice ball that wraps a shared Projectile, using the same flow as the
 * single-icicle version but spawning two icicles wherever that one spawns one. On the owning
 * client, AI steers the ball toward the mouse while the owner channels, capped at speed 12. On
 * release it sets ai[0] to 1 and fires once toward the cursor. Kill drops two downward icicles and
 * a dust burst, sends the removal to other machines, and sets active to false last. Everything is
 * read from and written to the wrapped projectile and Main's globals, so the constructor's
 * projectile must be set before AI or Kill runs.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
    public class Spell_Ice_2_Ball_Projectile
    {
        /// <summary>
        /// The wrapped projectile; its velocity, ai[0], netUpdate, rotation and active fields carry
        /// all the state between AI and Kill.
        /// </summary>
        public Projectile projectile;


        /// <summary>
        /// Stores the projectile as given, with no validation.
        /// </summary>
        public Spell_Ice_2_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        /// <summary>
        /// Steps run in a fixed order: sound, trail dust, steering or launch, rotation, then the Y
        /// speed cap. Rotation is therefore computed from the velocity before it is capped at 16.
        /// </summary>
        public void AI()
        {
            // Plays only if soundDelay is 0 and |vx| + |vy| is above 2. For example, (0.5, 1.2)
            // sums to 1.7 and stays silent. Resetting soundDelay to 10 keeps the sound from
            // repeating until it returns to 0.
            if (projectile.soundDelay == 0 && (System.Math.Abs(projectile.velocity.X) + System.Math.Abs(projectile.velocity.Y)) > 2f)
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
            // The trail dust starts anywhere in the ball's box at scale 2 and has its velocity cut
            // to 30%. It is then placed at the centre plus 4 on X, with a Main.rand.Next(-4, 5)
            // jitter on each axis.
            int dustIndex = Dust.NewDust(dustPosition, width, height, dustType, speedX, speedY, alpha, new Color(), 2f);
            Dust dust = Main.dust[dustIndex];
            dust.velocity = dust.velocity * 0.3f;
            Main.dust[dustIndex].position.X = projectile.position.X + projectile.width / 2 + 4f + (float)Main.rand.Next(-4, 5);
            Main.dust[dustIndex].position.Y = projectile.position.Y + projectile.height / 2 + (float)Main.rand.Next(-4, 5);
            Main.dust[dustIndex].noGravity = true;
            // Steering and launch happen only on the owner's client and only while ai[0] is 0;
            // setting ai[0] to 1 on release shuts this block off permanently.
            if (Main.myPlayer == projectile.owner && projectile.ai[0] == 0.0f)
            {
                if (Main.player[projectile.owner].channel)
                {
                    float maxSpeed = 12f;
                    // Mouse coordinates plus screenPosition give the cursor in world space;
                    // subtracting the ball's centre gives the aim vector.
                    Vector2 center = new Vector2(projectile.position.X + projectile.width * 0.5f, projectile.position.Y + projectile.height * 0.5f);
                    float aimX = (float)((double)Main.mouseX + (double)Main.screenPosition.X - (double)center.X);
                    float aimY = (float)((double)Main.mouseY + (double)Main.screenPosition.Y - (double)center.Y);
                    float distance = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    float length = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    // Beyond 12 units the aim is scaled to length 12: aim (-60, 80) has length
                    // 100, so scale is 0.12 and velocity is (-7.2, 9.6). Nearer than that, the aim
                    // becomes the velocity unchanged, so the ball slows as it closes on the
                    // cursor.
                    if ((double)length > (double)maxSpeed)
                    {
                        float scale = maxSpeed / length;
                        float velocityX = aimX * scale;
                        float velocityY = aimY * scale;
                        // Comparing truncated thousandths means netUpdate is raised only for
                        // changes of roughly 0.001 or more. For example, -7.2001 and -7.2008 both
                        // give -7200 and do not flag.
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
                    // A zero aim has no direction to normalise. In that case two icicles drop, and
                    // the aim is rebuilt from the owner's centre to the ball's centre so the ball
                    // flies away from the owner.
                    if ((double)distance == 0.0f)
                    {
                        // Icicle offsets from the ball's top-left are (width/2, height/2) and
                        // (width*2, height). For a 16x16 ball these are (8, 8) and (32, 16); Kill
                        // reuses the same two offsets.
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width / 2), projectile.position.Y + (float)(projectile.height / 2), 0.0f, 5f, Config.projectileID["Spell Ice 2 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 2), projectile.position.Y + (float)(int)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 2 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
                        center = new Vector2((float)((double)Main.player[projectile.owner].position.X + (double)(Main.player[projectile.owner].width / 2)), (float)((double)Main.player[projectile.owner].position.Y + (double)(Main.player[projectile.owner].height / 2)));
                        aimX = (float)((double)projectile.position.X + (double)projectile.width * 0.5f - (double)center.X);
                        aimY = (float)((double)projectile.position.Y + (double)projectile.height * 0.5f - (double)center.Y);
                        distance = (float)System.Math.Sqrt((double)aimX * (double)aimX + (double)aimY * (double)aimY);
                    }
                    // Scales the aim to length 12, the same top speed as while steering.
                    float scale = maxSpeed / distance;
                    float velocityX = aimX * scale;
                    float velocityY = aimY * scale;
                    projectile.velocity.X = velocityX;
                    projectile.velocity.Y = velocityY;
                    if ((double)projectile.velocity.X == 0.0f && (double)projectile.velocity.Y == 0.0f)
                        projectile.Kill();
                }
            }
            // Type 34 gains 0.3 rad of spin per call times its direction. Other types face their
            // velocity, offset by 2.355 rad, and hold their previous rotation when velocity is
            // zero, since Atan2 is skipped then.
            if (projectile.type == 34)
                projectile.rotation += 0.3f * (float)projectile.direction;
            else if ((double)projectile.velocity.X != 0.0 || (double)projectile.velocity.Y != 0.0)
                projectile.rotation = (float)System.Math.Atan2((double)projectile.velocity.Y, (double)projectile.velocity.X) - 2.355f;
            // Only falling speed is limited: Y above 16, such as 19, is set to 16, while any
            // upward (negative) Y passes unchanged.
            if ((double)projectile.velocity.Y <= 16.0)
                return;
            projectile.velocity.Y = 16f;
        }

        /// <summary>
        /// Returns at once if the projectile is already inactive, so icicles, dust and network
        /// messages cannot be produced twice. timeLeft is zeroed before any effects.
        /// </summary>
        public void Kill()
        {
            if (!this.projectile.active)
                return;
            this.projectile.timeLeft = 0;
            Main.PlaySound(2, (int)projectile.position.X, (int)projectile.position.Y, 10);
            // Two downward icicles at the same two offsets as the launch fallback, then 20 rounds
            // of two dusts.
            Projectile.NewProjectile(projectile.position.X + (float)(projectile.width / 2), projectile.position.Y + (float)(projectile.height / 2), 0.0f, 5f, Config.projectileID["Spell Ice 2 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
            Projectile.NewProjectile(projectile.position.X + (float)(projectile.width * 2), projectile.position.Y + (float)(int)projectile.height, 0.0f, 5f, Config.projectileID["Spell Ice 2 Icicle"], projectile.damage, 3f, projectile.owner, (Item)null);
            for (int i = 0; i < 20; ++i)
            {
                // Dust is spawned in the box shifted back by one velocity step. Each round gives a
                // scale-2 dust whose velocity is doubled and a plain scale-1 dust.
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
            // Only the owner's client sends the removal: message 29 with identity and owner, and
            // only when netMode is not 0.
            if (projectile.owner == Main.myPlayer)
            {
                if (Main.netMode != 0)
                    NetMessage.SendData(29, -1, -1, "", (int)projectile.identity, (float)projectile.owner, 0.0f, 0.0f, 0);
                int itemIndex = -1;
                // For aiStyle 10, the ball's tile is the world position divided by 16; for
                // example, X 200 gives column 12. If that tile is empty, tile type 0 is placed.
                // Message 17 follows only if the placed tile is active with that type; otherwise,
                // or if the tile was already occupied, item type 2 is dropped.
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
                // A client (netMode 1) announces a dropped item with message 21. itemIndex remains
                // -1 when no item dropped, so nothing is sent.
                if (Main.netMode == 1 && itemIndex >= 0)
                    NetMessage.SendData(21, -1, -1, "", itemIndex, 0.0f, 0.0f, 0.0f, 0);
            }
            // Set last, after all effects and messages, so the early return at the top is what
            // blocks repeated Kill calls.
            projectile.active = false;
        }
    }
}
