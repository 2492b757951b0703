/*
 * Drives an enemy spell wave that drops falling dust each tick while the shared projectile AI
 * moves it. On death it spawns an "Enemy Spell Abyss Storm" projectile from the owner's client and
 * leaves a dust burst.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Enemy_Spell_Abyss_Storm_Wave_Projectile
	{
		public Projectile projectile;
		public Enemy_Spell_Abyss_Storm_Wave_Projectile(Projectile projectile)
		{
			this.projectile = projectile;
		}
		public void AI()
		{
			// Dust is made before the base AI moves the wave, so it marks the start-of-tick
			// position; noGravity false lets it fall.
			int dustIndex = Dust.NewDust(this.projectile.position, this.projectile.width, this.projectile.height, 15, 0f, 0f, 80, default(Color), 2f);
			Main.dust[dustIndex].noGravity = false;
			this.projectile.AI(true);
		}
		public void Kill()
		{
			// An inactive projectile returns here, so the storm below is spawned at most once per
			// life.
			if (!this.projectile.active)
			{
				return;
			}
			this.projectile.timeLeft = 0;
			Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 10);
			if (this.projectile.owner == Main.myPlayer)
			{
				// It passes 106 where the storm ball's Kill passes 100. Placement is three widths
				// right and five and a half heights below position, as in the other storm spawns.
				int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)(this.projectile.width * 3), this.projectile.position.Y + (float)(this.projectile.height * 5) + (float)((double)((float)this.projectile.height) * 0.5), 0f, 0f, "Enemy Spell Abyss Storm", 106, 8f, this.projectile.owner, null);
			}
			// The burst starts one velocity step behind the wave: one large gravity-free puff at
			// double speed and one plain puff at scale 1.
			Vector2 position = new Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
			int width = this.projectile.width;
			int height = this.projectile.height;
			int type = 15;
			float speedX = 0f;
			float speedY = 0f;
			int alpha = 100;
			int dustIndex = Dust.NewDust(position, width, height, type, speedX, speedY, alpha, default(Color), 2f);
			Main.dust[dustIndex].noGravity = true;
			Dust dust = Main.dust[dustIndex];
			dust.velocity *= 2f;
			Vector2 position2 = new Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
			int width2 = this.projectile.width;
			int height2 = this.projectile.height;
			int type2 = 15;
			speedX = 0f;
			speedY = 0f;
			alpha = 100;
			dustIndex = Dust.NewDust(position2, width2, height2, type2, speedX, speedY, alpha, default(Color), 1f);
			this.projectile.active = false;
		}
	}
}
