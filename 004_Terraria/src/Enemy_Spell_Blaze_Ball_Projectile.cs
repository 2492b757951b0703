/*
 * Handles only the death of an enemy spell ball and defines no AI of its own. Kill plays a sound
 * and, one time in five, lets the owner's client scatter six "Enemy Spell Blaze" projectiles. It
 * always leaves a two-puff dust burst and marks the ball inactive, and the active guard at the
 * start keeps a second call from doing any of this again.
 */
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Enemy_Spell_Blaze_Ball_Projectile
	{
		public Projectile projectile;
		public Enemy_Spell_Blaze_Ball_Projectile(Projectile projectile)
		{
			this.projectile = projectile;
		}
		public void Kill()
		{
			// An inactive ball returns here, so a repeated Kill neither scatters nor makes dust.
			if (!this.projectile.active)
			{
				return;
			}
			this.projectile.timeLeft = 0;
			Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 10);
			// The scatter happens only when Main.rand.Next(5) returns 1, one value in five;
			// otherwise only the sound and dust follow.
			if (Main.rand.Next(5) == 1)
			{
				// Each spawn repeats the owner check, so when the local player owns the ball all
				// six are made.
				if (this.projectile.owner == Main.myPlayer)
				{
					// The first three get velocities from -29 to 0 on each axis, heading up and
					// left or standing still. Each position is offset by width times 0 to 49 and
					// height times 0 to 59; for example, width 16 with a roll of 10 places it 160
					// units right.
					int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width * (float)Main.rand.Next(50), this.projectile.position.Y + (float)this.projectile.height * (float)Main.rand.Next(60), (float)(Main.rand.Next(30) * -1), (float)(Main.rand.Next(30) * -1), "Enemy Spell Blaze", 80, 5f, this.projectile.owner, null);
				}
				if (this.projectile.owner == Main.myPlayer)
				{
					int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width * (float)Main.rand.Next(50), this.projectile.position.Y + (float)this.projectile.height * (float)Main.rand.Next(60), (float)(Main.rand.Next(30) * -1), (float)(Main.rand.Next(30) * -1), "Enemy Spell Blaze", 80, 5f, this.projectile.owner, null);
				}
				if (this.projectile.owner == Main.myPlayer)
				{
					int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width * (float)Main.rand.Next(50), this.projectile.position.Y + (float)this.projectile.height * (float)Main.rand.Next(60), (float)(Main.rand.Next(30) * -1), (float)(Main.rand.Next(30) * -1), "Enemy Spell Blaze", 80, 5f, this.projectile.owner, null);
				}
				if (this.projectile.owner == Main.myPlayer)
				{
					// The last three use the same offsets but velocities from 0 to 29, heading
					// down and right.
					int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width * (float)Main.rand.Next(50), this.projectile.position.Y + (float)this.projectile.height * (float)Main.rand.Next(60), (float)(Main.rand.Next(30) * 1), (float)(Main.rand.Next(30) * 1), "Enemy Spell Blaze", 80, 5f, this.projectile.owner, null);
				}
				if (this.projectile.owner == Main.myPlayer)
				{
					int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width * (float)Main.rand.Next(50), this.projectile.position.Y + (float)this.projectile.height * (float)Main.rand.Next(60), (float)(Main.rand.Next(30) * 1), (float)(Main.rand.Next(30) * 1), "Enemy Spell Blaze", 80, 5f, this.projectile.owner, null);
				}
				if (this.projectile.owner == Main.myPlayer)
				{
					int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)this.projectile.width * (float)Main.rand.Next(50), this.projectile.position.Y + (float)this.projectile.height * (float)Main.rand.Next(60), (float)(Main.rand.Next(30) * 1), (float)(Main.rand.Next(30) * 1), "Enemy Spell Blaze", 80, 5f, this.projectile.owner, null);
				}
			}
			// Dust is made on every Kill, with or without the scatter, starting one velocity step
			// behind the ball.
			Vector2 position = new Vector2(this.projectile.position.X - this.projectile.velocity.X, this.projectile.position.Y - this.projectile.velocity.Y);
			int width = this.projectile.width;
			int height = this.projectile.height;
			int type = 15;
			float speedX = 0f;
			float speedY = 0f;
			int alpha = 100;
			// The first puff is scale 2, ignores gravity and has its velocity doubled; the second
			// is a plain scale-1 puff.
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
			// Cleared last, so any later Kill returns at the guard.
			this.projectile.active = false;
		}
	}
}
