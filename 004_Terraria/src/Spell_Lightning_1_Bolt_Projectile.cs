/*
 * Animates one segment of a chain of bolt projectiles: each tick it steps the sprite frame, then
 * fades the segment in, and once the segment is fully opaque the owner spawns the next segment one
 * velocity step ahead before this one fades out and dies. ai[0] separates fade-in (0) from
 * fade-out (1), and ai[1] holds the segment's place in the chain.
 */
namespace Terraria
{
    /// <summary>
    /// Keeps only the bound Projectile; the chain's progress lives in that projectile's ai slots.
    /// </summary>
    public class Spell_Lightning_1_Bolt_Projectile
    {

        // -- Fields --

        public Projectile projectile;

        // -- Constructor --

        public Spell_Lightning_1_Bolt_Projectile(Projectile projectile)
        {
            // Bind
            this.projectile = projectile;
        }

        // -- Custom Methods --

        // Used by spells for projectile movement and animations
        public void AI()
        {
            projectile.frameCounter++;
            // The frame advances on every third tick: the counter goes 1, 2, 3, then resets to 0.
            bool nextFrame = projectile.frameCounter > 2;
            if (nextFrame)
            {
                projectile.frame++;
                projectile.frameCounter = 0;
            }
            // Frames run 0 to 3, and reaching 4 jumps back to 2, so after the first pass the
            // animation loops between 2 and 3. On the tick of that jump the fade logic is skipped.
            bool lastFrame = projectile.frame >= 4;
            if (lastFrame)
            {
                projectile.frame = 2;
            }
            else
            {
                bool fadingIn = projectile.ai[0] == 0f;
                if (fadingIn)
                {
                    // Starting from 255, alpha goes 205, 155, 105, 55, 5 and then -45, which is
                    // clamped to 0, so full opacity takes six steps.
                    projectile.alpha -= 50;
                    bool visible = projectile.alpha <= 0;
                    if (visible)
                    {
                        projectile.alpha = 0;
                        projectile.ai[0] = 1f;
                        // Only the segment that starts the chain has ai[1] 0. Raising it to 1
                        // gives that segment its number.
                        bool firstSegment = projectile.ai[1] == 0f;
                        if (firstSegment)
                        {
                            projectile.ai[1] += 1f;
                            projectile.position += projectile.velocity * 0.0f;
                        }
                        // Only type 7 segments grow the chain, and only on the owner's client.
                        bool spawnNext = projectile.type == 7 && Main.myPlayer == projectile.owner;
                        if (spawnNext)
                        {
                            // Spawn the next segment of the bolt along its velocity
                            int type = projectile.type;
                            // Segments numbered 1 to 6 spawn type 7. The one numbered 6 spawns
                            // type 8 numbered 7, which then spawns nothing because it is not type
                            // 7.
                            bool lastSegment = projectile.ai[1] >= 6f;
                            if (lastSegment)
                            {
                                type += 1;
                            }
                            // The new segment starts at this one's centre plus one velocity step
                            // and keeps the same velocity and knockback.
                            int index = Projectile.NewProjectile(projectile.position.X + projectile.velocity.X + (float)(projectile.width / 2), projectile.position.Y + projectile.velocity.Y + (float)(projectile.height / 2), projectile.velocity.X, projectile.velocity.Y, type, projectile.damage, projectile.knockBack, projectile.owner);
                            Main.projectile[index].damage = projectile.damage;
                            Main.projectile[index].ai[1] = projectile.ai[1] + 1f;
                            // Message 27 carries the new projectile's index.
                            NetMessage.SendData(27, -1, -1, "", index, 0f, 0f, 0f, 0);
                        }
                    }
                }
                else
                {
                    // Fade out sprite opacity before killing the projectile
                    projectile.alpha += 15;
                    // At 15 per step, alpha climbs from 0 to 255 in 17 steps before Kill.
                    bool invisible = projectile.alpha >= 255;
                    if (invisible)
                    {
                        projectile.Kill();
                    }
                }
            }
        }
    }
}
