/*
 * Slows a powder cloud by 5% per tick and kills it on its 180th tick. It also emits a 30-dust
 * burst once, on its first tick. ai[0] serves as the tick counter and ai[1] as the burst flag.
 */
namespace Terraria
{
    public class Spore_Powder_Projectile
    {
        public Projectile projectile;

        public Spore_Powder_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void AI()
        {
            // After 20 ticks the speed is about 0.36 of its starting value, since 0.95^20 ≈ 0.358.
            this.projectile.velocity = this.projectile.velocity * 0.95f;
            this.projectile.ai[0] = (float) (this.projectile.ai[0] + 1.0);
            if ((double) this.projectile.ai[0] == 180.0)
                this.projectile.Kill();
            if ((double) this.projectile.ai[1] != 0.0)
                return;
            this.projectile.ai[1] = 1f;
            for (int index = 0; index < 30; ++index)
                Dust.NewDust(this.projectile.position, this.projectile.width, this.projectile.height, 44, this.projectile.velocity.X, this.projectile.velocity.Y, 50, new Microsoft.Xna.Framework.Color(), 1f);
        }
    }
}
