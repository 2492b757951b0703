/*
 * Drives a ball that follows the cursor while channelled and leaves a strike projectile behind
 * when it is destroyed. Each AI tick plays a throttled sound and sheds one dust particle. On the
 * owner's client, while the owner channels, it also steers the velocity toward the cursor. When
 * channelling stops, ai[0] goes from 0 to 1 and the ball is launched once at speed 12, after which
 * steering does not run again. Kill plays a sound, has the owner spawn "Spell Sudden Death
 * Strike", sprays dust and deactivates the ball.
 */
namespace Terraria
{
    public class Spell_Sudden_Death_Ball_Projectile
    {
        public Projectile projectile;

        public Spell_Sudden_Death_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {
            // The sound plays only while soundDelay is 0 and the speed, measured as |X| + |Y|, is
            // above 2; velocity (1.5, 1.0) sums to 2.5 and qualifies.
            if (this.projectile.soundDelay == 0 && (System.Math.Abs(this.projectile.velocity.X) + System.Math.Abs(this.projectile.velocity.Y) > 2.0))
            {
                this.projectile.soundDelay = 10;
                Main.PlaySound(2, (int) this.projectile.position.X, (int) this.projectile.position.Y, 9);
            }
            Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(this.projectile.position.X, this.projectile.position.Y);
            int width = this.projectile.width;
            int height = this.projectile.height;
            int dustType = 15;
            float speedX = 0.0f;
            float speedY = 0.0f;
            int alpha = 100;
            // The dust is scale 2 and alpha 100. Its random velocity is cut to 30%, and it is then
            // moved next to the ball's centre.
            int dustIndex = Dust.NewDust(position, width, height, dustType, speedX, speedY, alpha, new Microsoft.Xna.Framework.Color(), 2f);
            Dust dust = Main.dust[dustIndex];
            dust.velocity = dust.velocity * 0.3f;
            // Main.rand.Next(-4, 5) yields -4 to 4, so the dust lands within 4 px of a point 4 px
            // right of the centre.
            Main.dust[dustIndex].position.X = this.projectile.position.X + (float) (this.projectile.width / 2) + 4f + (float) Main.rand.Next(-4, 5);
            Main.dust[dustIndex].position.Y = this.projectile.position.Y + (float) (this.projectile.height / 2) + (float) Main.rand.Next(-4, 5);
            Main.dust[dustIndex].noGravity = true;
            // Steering and launch happen only on the owner's client and only while ai[0] is 0,
            // which the launch below ends for good.
            if (Main.myPlayer == this.projectile.owner && (double) this.projectile.ai[0] == 0.0)
            {
                if (Main.player[this.projectile.owner].channel)
                {
                    float maxSpeed = 12f;
                    Microsoft.Xna.Framework.Vector2 center = new Microsoft.Xna.Framework.Vector2(this.projectile.position.X + (float) this.projectile.width * 0.5f, this.projectile.position.Y + (float) this.projectile.height * 0.5f);
                    float aimX = (float) Main.mouseX + Main.screenPosition.X - center.X;
                    float aimY = (float) Main.mouseY + Main.screenPosition.Y - center.Y;
                    float distance = (float) System.Math.Sqrt((double) aimX * (double) aimX + (double) aimY * (double) aimY);
                    // The cursor is turned into world coordinates by adding screenPosition. Beyond
                    // 12 px, the aim vector is scaled to length 12; an offset of (30, 40) has
                    // distance 50 and scale 0.24, giving velocity (7.2, 9.6).
                    if ((double) distance > (double) maxSpeed)
                    {
                        float scale = maxSpeed / distance;
                        float velocityX = aimX * scale;
                        float velocityY = aimY * scale;
                        // Velocities are compared after truncating them to thousandths, so a
                        // change that leaves both truncated values equal does not raise netUpdate.
                        int newXThousandths = (int) ((double) velocityX * 1000.0);
                        int oldXThousandths = (int) ((double) this.projectile.velocity.X * 1000.0);
                        int newYThousandths = (int) ((double) velocityY * 1000.0);
                        int oldYThousandths = (int) ((double) this.projectile.velocity.Y * 1000.0);
                        if (newXThousandths != oldXThousandths || newYThousandths != oldYThousandths)
                            this.projectile.netUpdate = true;
                        this.projectile.velocity.X = velocityX;
                        this.projectile.velocity.Y = velocityY;
                    }
                    else
                    {
                        // Within 12 px the raw offset becomes the velocity, so the speed equals
                        // the remaining distance and shrinks as the ball nears the cursor.
                        int newXThousandths = (int) ((double) aimX * 1000.0);
                        int oldXThousandths = (int) ((double) this.projectile.velocity.X * 1000.0);
                        int newYThousandths = (int) ((double) aimY * 1000.0);
                        int oldYThousandths = (int) ((double) this.projectile.velocity.Y * 1000.0);
                        if (newXThousandths != oldXThousandths || newYThousandths != oldYThousandths)
                            this.projectile.netUpdate = true;
                        this.projectile.velocity.X = aimX;
                        this.projectile.velocity.Y = aimY;
                    }
                }
                else if ((double) this.projectile.ai[0] == 0.0)
                {
                    this.projectile.ai[0] = 1f;
                    this.projectile.netUpdate = true;
                    float maxSpeed = 12f;
                    Microsoft.Xna.Framework.Vector2 center = new Microsoft.Xna.Framework.Vector2(this.projectile.position.X + (float) this.projectile.width * 0.5f, this.projectile.position.Y + (float) this.projectile.height * 0.5f);
                    float aimX = (float) Main.mouseX + Main.screenPosition.X - center.X;
                    float aimY = (float) Main.mouseY + Main.screenPosition.Y - center.Y;
                    float distance = (float) System.Math.Sqrt((double) aimX * (double) aimX + (double) aimY * (double) aimY);
                    // If the cursor is exactly on the ball's centre there is no direction, so the
                    // aim falls back to the vector from the owner's centre to the ball's centre.
                    if ((double) distance == 0.0)
                    {
                        center = new Microsoft.Xna.Framework.Vector2((float) Main.player[this.projectile.owner].position.X + (float) (Main.player[this.projectile.owner].width / 2), (float) Main.player[this.projectile.owner].position.Y + (float) (Main.player[this.projectile.owner].height / 2));
                        aimX = this.projectile.position.X + (float) this.projectile.width * 0.5f - center.X;
                        aimY = this.projectile.position.Y + (float) this.projectile.height * 0.5f - center.Y;
                        distance = (float) System.Math.Sqrt((double) aimX * (double) aimX + (double) aimY * (double) aimY);
                    }
                    // Unlike the channelled case, the launch is scaled to speed 12 whatever the
                    // distance.
                    float scale = maxSpeed / distance;
                    float velocityX = aimX * scale;
                    float velocityY = aimY * scale;
                    this.projectile.velocity.X = velocityX;
                    this.projectile.velocity.Y = velocityY;
                    // A zero velocity here means no direction could be found, so the ball is
                    // destroyed.
                    if ((double) this.projectile.velocity.X == 0.0 && (double) this.projectile.velocity.Y == 0.0)
                        this.projectile.Kill();
                }
            }
            // Rotation is the heading minus a fixed 2.355 rad. It is updated only while the ball
            // moves, so a stopped ball keeps its last angle.
            if ((double) this.projectile.velocity.X != 0.0 || (double) this.projectile.velocity.Y != 0.0)
                this.projectile.rotation = (float) System.Math.Atan2((double) this.projectile.velocity.Y, (double) this.projectile.velocity.X) - 2.355f;
            // Only downward speed is capped, at 16.
            if ((double) this.projectile.velocity.Y <= 16.0)
                return;
            this.projectile.velocity.Y = 16f;
        }

        public void Kill()
        {
            // The active check keeps a second Kill call from spawning another strike or replaying
            // the effects.
            if (!this.projectile.active)
                return;
            this.projectile.timeLeft = 0;
            Main.PlaySound(2, (int) this.projectile.position.X, (int) this.projectile.position.Y, 10);
            // Only the owner's instance spawns the strike. It is placed at the ball's horizontal
            // centre, 16 px above its bottom edge, with zero velocity, damage 0 and knockback 3.
            if ((int) this.projectile.owner == (int) Main.myPlayer)
                Projectile.NewProjectile((float) ((double) this.projectile.position.X + (double) (this.projectile.width / 2) + 0.0), (float) ((double) this.projectile.position.Y + (double) (this.projectile.height - 16) + 0.0), 0.0f, 0.0f, "Spell Sudden Death Strike", 0, 3f, (float) this.projectile.owner, (Item) null);
            // Both dust puffs start one tick's velocity behind the ball. The first is scale 2,
            // floats and has doubled speed; the second is scale 1.
            Microsoft.Xna.Framework.Vector2 position = new Microsoft.Xna.Framework.Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
            int width = this.projectile.width;
            int height = this.projectile.height;
            int dustType = 15;
            float speedX = 0.0f;
            float speedY = 0.0f;
            int alpha = 100;
            int dustIndex = Dust.NewDust(position, width, height, dustType, speedX, speedY, alpha, new Microsoft.Xna.Framework.Color(), 2f);
            Main.dust[dustIndex].noGravity = true;
            Dust dust = Main.dust[dustIndex];
            dust.velocity = dust.velocity * 2f;
            Microsoft.Xna.Framework.Vector2 position2 = new Microsoft.Xna.Framework.Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
            int width2 = this.projectile.width;
            int height2 = this.projectile.height;
            int dustType2 = 15;
            float speedX2 = 0.0f;
            float speedY2 = 0.0f;
            int alpha2 = 100;
            dustIndex = Dust.NewDust(position2, width2, height2, dustType2, speedX2, speedY2, alpha2, new Microsoft.Xna.Framework.Color(), 1f);
            this.projectile.active = false;
        }
    }
}
