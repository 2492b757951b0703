/*
 * Each tick, the laser sprite is aligned with its heading plus 1.57 rad, and the tile under its
 * centre is lit with R 1, G 0, B 1.
 */
namespace Terraria
{
    public class Tetsujin_Laser_Projectile
    {
        public Projectile projectile;

        public Tetsujin_Laser_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {
            this.projectile.rotation = (float) System.Math.Atan2((double) this.projectile.velocity.Y, (double) this.projectile.velocity.X) + 1.57f;
            float R = 1f;
            float G = 0.0f;
            float B = 1f;
            // Pixel coordinates divided by 16 give tile indices, so a centre at (100, 40) lights
            // tile (6, 2).
            Lighting.addLight((int) (((double) this.projectile.position.X + (double) (this.projectile.width / 2)) / 16.0), (int) (((double) this.projectile.position.Y + (double) (this.projectile.height / 2)) / 16.0), R, G, B);
        }
    }
}
