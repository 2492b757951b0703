/*
 * Handles the end of an explosion ball. Kill plays a sound, and the owner spawns a "Spell Ultimate
 * Explosion" whose damage scales with the owner's magicDamage. It then throws two dust puffs
 * behind the ball and deactivates it.
 */
namespace Terraria
{
    public class Spell_Ultimate_Explosion_Ball_Projectile
    {
        public Projectile projectile;

        public Spell_Ultimate_Explosion_Ball_Projectile(Projectile projectile)
        {
            this.projectile = projectile;
        }

        public void Kill()
        {
            // The active guard stops a repeated Kill from spawning a second explosion.
            if (!this.projectile.active)
                return;
            this.projectile.timeLeft = 0;
            Main.PlaySound(2, (int) this.projectile.position.X, (int) this.projectile.position.Y, 10);
            // The spawn point is three widths right and five and a half heights below the top-left
            // corner; a 16 by 16 ball puts it 48 px right and 88 px down. Damage is 80 ×
            // magicDamage, truncated, so 1.25 gives 100; knockback is 8.
            if ((int) this.projectile.owner == (int) Main.myPlayer)
                Projectile.NewProjectile((float) ((double) this.projectile.position.X + (double) (this.projectile.width * 3f) + 0.0), (float) ((double) this.projectile.position.Y + (double) (this.projectile.height * 5.5f) + 0.0), 0.0f, 0.0f, "Spell Ultimate Explosion", (int) (80.0 * (double) Main.player[(int) this.projectile.owner].magicDamage), 8f, (float) this.projectile.owner, (Item) null);
            // The dust uses the position one tick back: a floating scale-2 puff with doubled
            // speed, then a scale-1 puff.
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
