/*
 * Runs a channelled enemy spell ball that the owning client steers toward the mouse while the
 * player holds channel. Once channel ends, it launches the ball straight at 12 units per tick.
 * ai[0] holds the state: 0 while steering, and 1 after release so that steering never resumes.
 * Every tick it trails dust, sets its rotation and caps falling speed at 16. Kill, guarded by the
 * active flag, lets the owner's client spawn an "Enemy Spell Abyss Storm" projectile and then
 * leaves a dust burst.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
	public class Enemy_Spell_Abyss_Storm_Ball_Projectile
	{
		public Projectile projectile;
		public Enemy_Spell_Abyss_Storm_Ball_Projectile(Projectile projectile)
		{
			this.projectile = projectile;
		}
		public void AI()
		{
			// The sound plays only when soundDelay is zero and |vx|+|vy| exceeds 2; resetting it
			// to 10 spaces out repeats.
			if ((double)this.projectile.soundDelay == 0.0 && (Math.Abs(this.projectile.velocity.X) + Math.Abs(this.projectile.velocity.Y) > 2f))
			{
				this.projectile.soundDelay = 10;
				Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 9);
			}
			Vector2 position = new Vector2(this.projectile.position.X, this.projectile.position.Y);
			int width = this.projectile.width;
			int height = this.projectile.height;
			int type = 15;
			float speedX = 0f;
			float speedY = 0f;
            int alpha = 100;
			int index = Dust.NewDust(position, width, height, type, speedX, speedY, alpha, default(Color), 2f);
			Dust dust = Main.dust[index];
			dust.velocity *= 0.3f;
			// The dust is moved to the ball's centre, shifted 4 to the right, plus a random -4 to
			// 4 on each axis, because Next(-4, 5) excludes 5.
			Main.dust[index].position.X = this.projectile.position.X + (float)(this.projectile.width / 2) + 4f + (float)Main.rand.Next(-4, 5);
			Main.dust[index].position.Y = this.projectile.position.Y + (float)(this.projectile.height / 2) + (float)Main.rand.Next(-4, 5);
			Main.dust[index].noGravity = true;
			// Only the owning client steers or releases the ball, and only while ai[0] is still 0.
			if (Main.myPlayer == this.projectile.owner && this.projectile.ai[0] == 0f)
			{
				if (Main.player[this.projectile.owner].channel)
				{
					float speed = 12f;
					Vector2 center = new Vector2(this.projectile.position.X + (float)this.projectile.width * 0.5f, this.projectile.position.Y + (float)this.projectile.height * 0.5f);
					// The target is the cursor in world space: mouse screen coordinates plus the
					// screen position, minus the ball's centre.
					float targetX = (float)Main.mouseX + Main.screenPosition.X - center.X;
					float targetY = (float)Main.mouseY + Main.screenPosition.Y - center.Y;
					float distance = (float)Math.Sqrt((double)(targetX * targetX + targetY * targetY));
					distance = (float)Math.Sqrt((double)(targetX * targetX + targetY * targetY));
					// Beyond 12 units the offset is scaled to length 12: offset (30,40) has
					// distance 50, factor 0.24, velocity (7.2,9.6). Within 12 units the raw offset
					// is used, so (3,4) becomes velocity (3,4) and the ball lands on the cursor.
					if (distance > speed)
					{
						distance = speed / distance;
						targetX *= distance;
						targetY *= distance;
						// Velocities are compared after truncating at three decimals, and
						// netUpdate is raised only when they differ there; for example, 7.2001 and
						// 7.2004 both give 7200.
						int newVelocityX = (int)(targetX * 1000f);
						int oldVelocityX = (int)(this.projectile.velocity.X * 1000f);
						int newVelocityY = (int)(targetY * 1000f);
						int oldVelocityY = (int)(this.projectile.velocity.Y * 1000f);
						if (newVelocityX != oldVelocityX || newVelocityY != oldVelocityY)
						{
							this.projectile.netUpdate = true;
						}
						this.projectile.velocity.X = targetX;
						this.projectile.velocity.Y = targetY;
					}
					else
					{
						int newVelocityX = (int)(targetX * 1000f);
						int oldVelocityX = (int)(this.projectile.velocity.X * 1000f);
						int newVelocityY = (int)(targetY * 1000f);
						int oldVelocityY = (int)(this.projectile.velocity.Y * 1000f);
						if (newVelocityX != oldVelocityX || newVelocityY != oldVelocityY)
						{
							this.projectile.netUpdate = true;
						}
						this.projectile.velocity.X = targetX;
						this.projectile.velocity.Y = targetY;
					}
				}
				else if (this.projectile.ai[0] == 0f)
				{
					this.projectile.ai[0] = 1f;
					this.projectile.netUpdate = true;
					float speed = 12f;
					Vector2 center = new Vector2(this.projectile.position.X + (float)this.projectile.width * 0.5f, this.projectile.position.Y + (float)this.projectile.height * 0.5f);
					float targetX = (float)Main.mouseX + Main.screenPosition.X - center.X;
					float targetY = (float)Main.mouseY + Main.screenPosition.Y - center.Y;
					float distance = (float)Math.Sqrt((double)(targetX * targetX + targetY * targetY));
					// With the cursor exactly on the centre there is no direction. An explosion
					// projectile is then spawned by its id from Config.projectileID, and the ball
					// is aimed along the line from the player's centre through its own centre.
					if (distance == 0f)
					{
						int explosionIndex = Projectile.NewProjectile(this.projectile.position.X + (float)(this.projectile.width * 3), this.projectile.position.Y + (float)(this.projectile.height * 5) + (float)((double)((float)this.projectile.height) * 0.5), 0f, 0f, Config.projectileID["Spell Ultimate Explosion"], 90, 8f, this.projectile.owner, null);
						center = new Vector2(Main.player[this.projectile.owner].position.X + (float)(Main.player[this.projectile.owner].width / 2), Main.player[this.projectile.owner].position.Y + (float)(Main.player[this.projectile.owner].height / 2));
						targetX = this.projectile.position.X + (float)this.projectile.width * 0.5f - center.X;
						targetY = this.projectile.position.Y + (float)this.projectile.height * 0.5f - center.Y;
						distance = (float)Math.Sqrt((double)(targetX * targetX + targetY * targetY));
					}
					// Here the offset is always scaled to length 12, unlike the steering branch,
					// which keeps short offsets as they are.
					distance = speed / distance;
					targetX *= distance;
					targetY *= distance;
					this.projectile.velocity.X = targetX;
					this.projectile.velocity.Y = targetY;
					// A ball still at rest after aiming is ended at once.
					if (this.projectile.velocity.X == 0f && this.projectile.velocity.Y == 0f)
					{
						this.projectile.Kill();
					}
				}
			}
			// Type 34 spins 0.3 radians per tick in its facing direction. Other types turn to
			// their heading minus 2.355 and keep their last rotation while at rest.
			if (this.projectile.type == 34)
			{
				this.projectile.rotation += 0.3f * (float)this.projectile.direction;
			}
			else
			{
				if ((double)this.projectile.velocity.X != 0.0 || (double)this.projectile.velocity.Y != 0.0)
				{
					this.projectile.rotation = (float)Math.Atan2((double)this.projectile.velocity.Y, (double)this.projectile.velocity.X) - 2.355f;
				}
			}
			// Only downward speed is capped; upward speed is left alone.
			if ((double)this.projectile.velocity.Y > 16.0)
			{
				this.projectile.velocity.Y = 16f;
			}
		}
		public void Kill()
		{
			if (!this.projectile.active)
			{
				return;
			}
			this.projectile.timeLeft = 0;
			Main.PlaySound(2, (int)this.projectile.position.X, (int)this.projectile.position.Y, 10);
			if (this.projectile.owner == Main.myPlayer)
			{
				// The storm spawns three widths right and five and a half heights below position;
				// for example, a 16x16 ball gives (+48,+88). Only the owner's client creates it.
				int projectileIndex = Projectile.NewProjectile(this.projectile.position.X + (float)(this.projectile.width * 3), this.projectile.position.Y + (float)(this.projectile.height * 5) + (float)((double)((float)this.projectile.height) * 0.5), 0f, 0f, "Enemy Spell Abyss Storm", 100, 8f, this.projectile.owner, null);
			}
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
