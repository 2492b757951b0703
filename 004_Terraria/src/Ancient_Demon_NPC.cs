namespace Terraria
{
    public class Ancient_Demon_NPC
    {
        public NPC npc;

        public Ancient_Demon_NPC()
        {
        }

        public Ancient_Demon_NPC(NPC npc)
        {
            this.npc = npc;
        }

        private float customAi1;
        private float customspawn1;
        private int drownTimerMax = 8000;
        private int drownTimer = 8000;
        private int drowningRisk = 4000;
        private int movedTowards;
        private int num94;
        private int num95;
        private int noJump;

        #region spawning
        public
 static bool SpawnNPC(int x, int y, int playerID)
        {
            // True only in the bottom fifth of the world. For example, with maxTilesY 1200 the
            // spawn row must be at least 960.
            bool flag9 = (float)y >= (float)Main.maxTilesY * 0.8f;
            // The dungeon and meteor checks come before the depth test, so a player in either zone
            // blocks the spawn at any depth.
            if (Main.player[playerID].zoneDungeon || Main.player[playerID].zoneMeteor)
            {
                return false;
            }

            // Every path below returns false unless one of the random rolls lands on exactly 1.
            if (flag9)
            {
                // Pre-hardmode branch, which applies only at night and only while superHardmode is
                // off.
                if (!Main.dayTime && !Main.hardMode && !ModWorld.superHardmode)
                {
                    // Rand.Next(21000) returns 0..20999, so this is a 1 in 21000 roll that can hit
                    // anywhere across the world's width.
                    if (Main.rand.Next(21000) == 1)
                    {
                        return true;
                    }

                    // The outer horizontal bands get an extra roll. With maxTilesX 4200, that
                    // means x below 1470 or x above 3150.
                    if ((double)x < (double)Main.maxTilesX * 0.35 || (double)x > (double)Main.maxTilesX * 0.75)
                    {
                        if (Main.rand.Next(10000) == 1)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else if (Main.hardMode && !ModWorld.superHardmode)
                {
                    //drastically reduce chances of demondeath after others and if you play hm.
                    if (ModWorld.Slayed.ContainsKey("The Hunter") && !ModWorld.Slayed.ContainsKey("Ancient Demon") && Main.rand.Next(100) == 1)
                    {
                        // This is the 1 in 100 roll while The Hunter is slain but Ancient Demon is
                        // not. Once Ancient Demon is recorded, only the rolls below remain.
                        return true;
                    }

                    // Active at any time of day once The Hunter is slain.
                    if (ModWorld.Slayed.ContainsKey("The Hunter") && Main.rand.Next(2000) == 1)
                    {
                        return true;
                    }

                    // Night-only roll that stacks on the ones above, so night spawns are more
                    // likely than day spawns.
                    if (ModWorld.Slayed.ContainsKey("The Hunter") && !Main.dayTime && Main.rand.Next(1000) == 1)
                    {
                        return true;
                    }

                    // This band is wider than the pre-hardmode one: below 25% or above 75% of the
                    // world width.
                    if ((double)x < (double)Main.maxTilesX * 0.25 || (double)x > (double)Main.maxTilesX * 0.75)
                    {
                        if (ModWorld.Slayed.ContainsKey("The Rage") && Main.rand.Next(500) == 1)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region ai and effects
        /// <summary>
        /// Runs once per tick. The ai[] slots are shared state: ai[3] counts stuck ticks (or holds
        /// -120 just after a teleport), ai[2] and ai[1] drive the attack pose and cooldown, and
        /// ai[0] handles the stop-and-turn toggle.
        /// </summary>
        public void AI()
        {
            #region configurables
            bool num52Bool = true;
            bool playerDetectionAttack = false;
            bool bounceOnPlayer = true;
            // num55 is a number of seconds and num56 is ticks per second, so num57 is 600 ticks.
            int num55 = 10;

            int num56 = 60;
            // num57 is the upper bound on the stuck counter. Past it the counter resets to 0.
            int num57 = num55 * num56;
            bool canDespawnDuringDay = false;
            bool isABunny = false;
            int num51 = 0;
            int num73 = 1000;

            float num6 = 0.1f;
            // This cap only limits the demon's own acceleration. Knockback or jumps can exceed it,
            // and then the ground slowdown applies.
            float velocityMaximum = 1f; //how fast the demon will run at most
            // Fraction of velocity removed per grounded tick while over the cap: 0.2 leaves 80%.
            float walkingMomentumFKT = 0.2f; //dont update
            double num29 = 0.9; //dont update
            // Life fraction below which the faster stats apply.
            float num34 = 0.2f; //age
            float age12Reducer = 0.14f; //how much friction it takes to slow it down past the age factor
            float age12ReducerVelocity = 6f;

            bool jumpAtWall = true; //works
            float jumpPower = 1f;
            float jumpMomentum = 100f;
            float jumpMomentumY = 50f;
            float jumpXStrength = 4f;
            float jumpXMax = 3f;

            bool mustBackUpIfFacingAwayFromPlayer = false;
            bool armContainsAnItem = false;

            bool attemptsWormSpawn = true;
            int customspawnMaximum = 7;

            int builtinProjectileDamage = 35;
            float velocityRangeActivationRadius = 700f;
            // Ticks between attacks in the attack-pose block. The shot fires at the halfway mark.
            int cooldownBetweenAttack = 70;

            int projectileID = Config.projectileID["Enemy Spell Meteor"]; //speed in particular is tweakable
            float projectileSpeed = 11f;

            float dashMomentum = 2f;


            bool instantTileKill = false;
            bool useDoorKilling = false;
            bool fixGolfMinigame = false;

            #endregion
            // Gates the lava lift further down.
            bool npcTileMovement = true;

            bool youShouldKnowAllAboutMyStoppingProblemRight = false;
            // Flags the case of being on the ground while sliding opposite to the facing
            // direction. This counts as stuck and also damps the walk.
            if (npc.velocity.Y == 0)
            {
                if (((npc.velocity.X > 0) && (npc.direction < 0)) || ((npc.velocity.X < 0) && (npc.direction > 0)))
                {
                    youShouldKnowAllAboutMyStoppingProblemRight = true;
                }
            }

            #region status effect doom
            // Spawns one red dust every tick, offset by -6 horizontal velocity so it trails
            // behind.
            int num58 = Dust.NewDust(new Microsoft.Xna.Framework.Vector2(npc.position.X, npc.position.Y), npc.width, npc.height, 6, npc.velocity.X - 6f, npc.velocity.Y, 150, Microsoft.Xna.Framework.Color.Red, 2f);
            Main.dust[num58].noGravity = true;
            #endregion

            #region stuck in tile fix
            if (bounceOnPlayer)
            {
                // When fully stopped on the ground, it hops up 8 and forward 2 in the facing
                // direction. This is how it frees itself from tight spots without teleporting.
                if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction < 0)
                {
                    //Spring forward
                    npc.velocity.Y -= 8;
                    npc.velocity.X -= 2;
                }
                else if (npc.velocity.Y == 0f && npc.velocity.X == 0f && npc.direction > 0)
                {
                    //Spring Forward
                    npc.velocity.Y -= 8;
                    npc.velocity.X += 2;
                }
            }

            // Pushes it up by 2 every tick while touching lava, so it climbs out instead of
            // sinking.
            if (npcTileMovement && npc.lavaWet)
            {
                npc.velocity.Y -= 2f;
            }
            #endregion

            #region alpha age
            // The -120 value is set only by the teleport below. On the next tick this plays the
            // sound and the two dust bursts, then clears the marker so they run once.
            if (num52Bool && npc.ai[3] == -120f)
            {
                npc.velocity *= 0f;
                npc.ai[3] = 0f;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                Microsoft.Xna.Framework.Vector2 vector2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                // Builds a vector from the current centre to the position two ticks back, which is
                // the pre-teleport spot.
                float num59 = npc.oldPos[2].X + npc.width * 0.5f - vector2.X;
                float num60 = npc.oldPos[2].Y + npc.height * 0.5f - vector2.Y;
                float num61 = (float)System.Math.Sqrt(num59 * num59 + num60 * num60);
                // Scales the vector to length 2. For example, an offset of (30, 40) has length 50
                // and becomes (1.2, 1.6).
                num61 = 2f / num61;
                num59 *= num61;
                num60 *= num61;
                //teleporting
                for (int num62 = 0; num62 < 20; num62++)
                {
                    // Dust at the new spot drifts toward the old spot; the second loop drifts the
                    // other way. Horizontal speed is doubled afterwards.
                    int num63 = Dust.NewDust(npc.position, npc.width, npc.height, 71, num59, num60, 200, default(Microsoft.Xna.Framework.Color), 2f);
                    Main.dust[num63].noGravity = true;
                    Dust expr_54BF4_cp_0 = Main.dust[num63];
                    expr_54BF4_cp_0.velocity.X = expr_54BF4_cp_0.velocity.X * 2f;
                }

                for (int num64 = 0; num64 < 20; num64++)
                {
                    int num65 = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -num59, -num60, 200, default(Microsoft.Xna.Framework.Color), 2f);
                    Main.dust[num65].noGravity = true;
                    Dust expr_54C7F_cp_0 = Main.dust[num65];
                    expr_54C7F_cp_0.velocity.X = expr_54C7F_cp_0.velocity.X * 2f;
                }
            }
            #endregion

            #region despawndetection?
            if (!isABunny || npc.ai[2] <= 0f)
            {
                // ai[3] rises while x is unchanged, while flagged as sliding backwards, or once it
                // has reached num56. From that point it keeps climbing until the reset. It falls
                // only while moving faster than 0.9 horizontally.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= num56 || youShouldKnowAllAboutMyStoppingProblemRight)
                {
                    npc.ai[3]++;
                    
                }
                else if ((System.Math.Abs(npc.velocity.X) > num29 && npc.ai[3] > 0f))
                {
                    npc.ai[3]--;
                }

                // Taking a hit or passing 600 ticks restarts the stuck count.
                if (npc.justHit || npc.ai[3] > num57)
                {
                    npc.ai[3] = 0f;
                }

                // Syncs once, on the exact tick the count reaches 60, which is when it switches
                // from chasing to wandering and becomes eligible to teleport.
                if (npc.ai[3] == num56)
                {
                    npc.netUpdate = true; //for multiplayer
                }
            }
            #endregion

            #region center on a player
            // Below 60 stuck ticks it keeps retargeting the closest player. At or above that it
            // falls through to the wandering branch.
            if ((!canDespawnDuringDay || !Main.dayTime || npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < num56)
            {
                if (num51 > 0 && Main.rand.Next(num73) <= 0)
                {
                    Main.PlaySound(num51, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                if (!fixGolfMinigame)
                {
                    npc.TargetClosest(true);
                }
                if (fixGolfMinigame && npc.wet != true)
                {
                    npc.TargetClosest(true);
                }
            }

            else if (!isABunny || npc.ai[2] <= 0f)
            {
                if (canDespawnDuringDay && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                {
                    npc.timeLeft = 10;
                }

                // Two consecutive fully stopped ticks turn it around: the first sets ai[0] and the
                // second flips direction. Any horizontal motion clears the toggle.
                if (npc.velocity.X == 0f)
                {
                    if (npc.velocity.Y == 0f)
                    {
                        if (npc.ai[0] == 0f)
                        {
                            npc.ai[0] = 1f;
                        }
                        else
                        {
                            npc.direction *= -1;
                            npc.spriteDirection = npc.direction;
                            npc.ai[0] = 0f;
                        }
                    }
                }
                else
                {
                    npc.ai[0] = 0f;
                }
                // Guards against a zero direction, which would stop all acceleration below.
                if (npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }
            #endregion

            #region ageing ai
            bool bool34 = false;
            // With num34 at 0.2 and lifeMax 10000, the faster stats start below 2000 life.
            if (num34 > 0 && npc.life < npc.lifeMax * num34)
            {
                bool34 = true;
            }

            if (bool34)
            {
                // At low life, acceleration rises from 0.1 to 0.14 and the speed cap from 1 to 6.
                num6 = age12Reducer;
                velocityMaximum = age12ReducerVelocity;
            }

            // The && binds tighter than the ||, so while isABunny is false this whole test is true
            // even when confused.
            if (!isABunny || npc.ai[2] <= 0f && npc.confused != true)
            {

                // Over the cap on the ground, the whole velocity vector, not just X, is multiplied
                // by 0.8 each tick.
                if (System.Math.Abs(npc.velocity.X) > velocityMaximum)
                {
                    if (npc.velocity.Y == 0f) //is on the ground
                    {
                        npc.velocity *= 1f - walkingMomentumFKT; //slowdown
                    }
                }
                else if ((npc.velocity.X < velocityMaximum) && (npc.direction == 1) || (npc.velocity.X > -velocityMaximum) && (npc.direction == -1))
                {//behavior to move in x direction
                    if (!playerDetectionAttack)
                    {
                        if (youShouldKnowAllAboutMyStoppingProblemRight)
                        {
                            npc.velocity.X *= 0.99f;
                        }
                    }
                    // Accelerates toward the facing direction, then clamps to the cap. For
                    // example, at 0.95 with cap 1, it reaches 1.05 and is set back to 1.
                    npc.velocity.X += npc.direction * num6;
                    if ((npc.direction * npc.velocity.X) > velocityMaximum)
                    {
                        npc.velocity.X = npc.direction * velocityMaximum;
                    }
                }
            }
            #endregion

            #region hostiles
            if (isABunny)
            {
                if (npc.confused)
                {
                    npc.ai[2] = 0f;
                }
                else
                {
                    // ai[1] is the attack cooldown in ticks. A hit sets it to 30 and cancels the
                    // current pose.
                    if (npc.ai[1] > 0f) npc.ai[1]--; 
                    if (npc.justHit)
                    {
                        npc.ai[1] = 30f;
                        npc.ai[2] = 0f;
                    }
                    if (npc.ai[2] > 0f)
                    {
                        npc.TargetClosest(true);
                        // With a cooldown of 70, the shot leaves on the tick ai[1] equals 35.
                        if (npc.ai[1] == cooldownBetweenAttack/2) //half point of the fire rate
                        {
                            Microsoft.Xna.Framework.Vector2 vector5 = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            float num89 = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - vector5.X;
                            // Raises the aim point by 10% of the horizontal distance to give an
                            // arc. At 300 px away, it aims 30 px higher.
                            float num90 = System.Math.Abs(num89) * 0.1f;
                            float num91 = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - vector5.Y - num90;
                            num89 += Main.rand.Next(-40, 41);
                            num91 += Main.rand.Next(-40, 41);
                            float num92 = (float)System.Math.Sqrt(num89 * num89 + num91 * num91);
                            npc.netUpdate = true;
                            // Scales the aim vector to projectileSpeed. The spawn point is then
                            // moved one step along it, so the shot starts outside the body.
                            num92 = projectileSpeed / num92;
                            num89 *= num92;
                            num91 *= num92;
                            vector5.X += num89;
                            vector5.Y += num91;
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(vector5.X, vector5.Y, num89, num91, projectileID, builtinProjectileDamage, 0f, Main.myPlayer);
                            }
                            // Picks pose 1 to 5 from the angle. Steeply down gives 1 and steeply
                            // up gives 5; mostly horizontal (more than twice the vertical) gives
                            // 3. Diagonals give 2 when down and 4 when up.
                            if (System.Math.Abs(num91) > System.Math.Abs(num89) * 2f)
                            {
                                if (num91 > 0f)
                                {
                                    npc.ai[2] = 1f;
                                }
                                else
                                {
                                    npc.ai[2] = 5f;
                                }
                            }
                            else if (System.Math.Abs(num89) > System.Math.Abs(num91) * 2f)
                            {
                                npc.ai[2] = 3f;
                            }
                            else if (num91 > 0f)
                            {
                                npc.ai[2] = 2f;
                            }
                            else
                            {
                                npc.ai[2] = 4f;
                            }
                        }
                        // Any vertical motion or an expired cooldown ends the pose. While it
                        // lasts, the demon slows to 90% per tick.
                        if (npc.velocity.Y != 0f || npc.ai[1] <= 0f)
                        {
                            npc.ai[2] = 0f;
                            npc.ai[1] = 0f;
                        }
                        else
                        {
                            npc.velocity.X = npc.velocity.X * 0.9f;
                            npc.spriteDirection = npc.direction;
                        }
                    }
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !Main.player[npc.target].dead && Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                    {
                        float num93 = 10f;
                        Microsoft.Xna.Framework.Vector2 vector6 = new Microsoft.Xna.Framework.Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float num94 = Main.player[npc.target].position.X + Main.player[npc.target].width * 0.5f - vector6.X;
                        float num95 = System.Math.Abs(num94) * 0.1f;
                        float num96 = Main.player[npc.target].position.Y + Main.player[npc.target].height * 0.5f - vector6.Y - num95;
                        num94 += Main.rand.Next(-40, 41);
                        num96 += Main.rand.Next(-40, 41);
                        float num97 = (float)System.Math.Sqrt(num94 * num94 + num96 * num96);
                        // Only starts an attack when the jittered target is within 700 px. The
                        // launch velocity of 10 here only selects the pose.
                        if (num97 < velocityRangeActivationRadius)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X = npc.velocity.X * 0.5f;
                            num97 = num93 / num97;
                            num94 *= num97;
                            num96 *= num97;
                            npc.ai[2] = 3f;
                            npc.ai[1] = cooldownBetweenAttack;
                            if (System.Math.Abs(num96) > System.Math.Abs(num94) * 2f)
                            {
                                if (num96 > 0f)
                                {
                                    npc.ai[2] = 1f;
                                }
                                else
                                {
                                    npc.ai[2] = 5f;
                                }
                            }
                            else if (System.Math.Abs(num94) > System.Math.Abs(num96) * 2f)
                            {
                                npc.ai[2] = 3f;
                            }
                            else if (num96 > 0f)
                            {
                                npc.ai[2] = 2f;
                            }
                            else
                            {
                                npc.ai[2] = 4f;
                            }
                        }
                    }
                }
            }
            int num98;
            // netMode 1 is a multiplayer client. Spawning and shooting run only on the server or
            // in single player, and the server syncs the results.
            if (attemptsWormSpawn && Main.netMode != 1)
            {
                if (!Main.player[npc.target].dead)
                {
                    if (npc.justHit)
                    {
                        npc.ai[2] = 0f;
                    }
                    // customAi1 grows by 0.2 to 0.4 times scale each tick, so at scale 1 it
                    // reaches 10 in about 25 to 50 ticks. Only a shot that actually fires drops it
                    // back to 1, so once past 10 every roll below repeats each tick until one
                    // fires.
                    customAi1 += (float)Main.rand.Next(2, 5) * 0.1f * npc.scale;//always happening timer.
                    if (customAi1 >= 10f)
                    {
                        npc.TargetClosest(true);
                        // customspawn1 is only ever increased, so each demon summons at most 7
                        // werewolves in its lifetime.
                        if (customspawn1 < customspawnMaximum && Main.rand.Next(3500) == 1) //summoner ai
                        {
                            num98 = NPC.NewNPC((int)npc.position.X + npc.width / 2, (int)npc.position.Y + npc.height / 2, "Werewolf");
                            Main.npc[num98].velocity.Y = -8f;
                            // Next(-10, 10) returns -10..9, so the sideways speed ranges from -1.0
                            // to 0.9.
                            Main.npc[num98].velocity.X = (Main.rand.Next(-10, 10)) / 10f;
                            // Next(80) returns 0..79, so ai[0] ends up between -59 and 20.
                            npc.ai[0] = 20 - Main.rand.Next(80);
                            customspawn1 += 1f;
                            if (Main.netMode == 2)
                            {
                                // Message 23 pushes the new werewolf to the clients.
                                NetMessage.SendData(23, -1, -1, "Werewolf", num98);
                            }
                        }
                        if (Main.rand.Next(1550) == 1)//main mortar shot
                        {
                            float velocityProjectileBallLeg1 = 26; //projectile speed only
                            // This shot leaves from 5 px above the centre. The other attacks use
                            // the exact centre.
                            Microsoft.Xna.Framework.Vector2 center2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y - 5 + (npc.height / 2));
                            float num99 = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - center2.X + Main.rand.Next(-20, 21);
                            float num100 = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - center2.Y + Main.rand.Next(-20, 21);
                            // Each attack fires only while already moving toward the target
                            // horizontally. A zero offset or zero horizontal speed skips the shot,
                            // but still costs the roll and sends a net update.
                            if (((num99 < 0 && npc.velocity.X < 0)) || ((num99 > 0 && npc.velocity.X > 0)))
                            {
                                float num101 = (float)System.Math.Sqrt(num99 * num99 + num100 * num100);
                                // Normalises to speed 26. An offset of (300, 400) has length 500,
                                // so it becomes (15.6, 20.8).
                                num101 = velocityProjectileBallLeg1 / num101;
                                num99 *= num101;
                                num100 *= num101;
                                int burn = 50; //projectile damage
                                int num102 = Config.projectileID["Poison Crystal Fire"];
                                int num103 = Projectile.NewProjectile(center2.X, center2.Y, num99, num100, num102, burn, 0f, Main.myPlayer);
                                // Lifetime and AI style are overwritten after creation, replacing
                                // whatever the projectile type set.
                                Main.projectile[num103].timeLeft = 330; //a lot of time
                                Main.projectile[num103].aiStyle = 18;
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }
                        if (Main.rand.Next(800) == 1)//normal cannon
                        {
                            float velocityProjectileBallLeg1 = 8f; //projectile speed only
                            Microsoft.Xna.Framework.Vector2 center2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                            float num99 = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - center2.X + Main.rand.Next(-20, 21);
                            float num100 = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - center2.Y + Main.rand.Next(-20, 21);
                            if (((num99 < 0 && npc.velocity.X < 0)) || ((num99 > 0 && npc.velocity.X > 0)))
                            {
                                float num101 = (float)System.Math.Sqrt(num99 * num99 + num100 * num100);
                                num101 = velocityProjectileBallLeg1 / num101;
                                num99 *= num101;
                                num100 *= num101;
                                int num104 = 100; //projectile damage
                                int num105 = Config.projectileID["Enemy Spell Great Energy Beam Ball"];
                                int num106 = Projectile.NewProjectile(center2.X, center2.Y, num99, num100, num105, num104, 0f, Main.myPlayer);
                                Main.projectile[num106].timeLeft = 100; //little time
                                Main.projectile[num106].aiStyle = 1; //vanilla projectile ai
                                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                customAi1 = 1f;
                            }
                            npc.netUpdate = true;
                        }
                        // The remaining three attacks also require a clear line to the target.
                        if (Collision.CanHit(npc.position, npc.width, npc.height, Main.player[npc.target].position, Main.player[npc.target].width, Main.player[npc.target].height))
                        {
                            // At 1 in 70 per eligible tick, this is the most frequent attack.
                            if (Main.rand.Next(70) == 1)//firebreath
                            {
                                float velocityProjectileBallLeg1 = 8f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 center2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float num99 = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - center2.X + Main.rand.Next(-20, 21);
                                float num100 = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - center2.Y + Main.rand.Next(-20, 21);
                                if (((num99 < 0 && npc.velocity.X < 0)) || ((num99 > 0 && npc.velocity.X > 0)))
                                {
                                    float num101 = (float)System.Math.Sqrt(num99 * num99 + num100 * num100);
                                    num101 = velocityProjectileBallLeg1 / num101;
                                    num99 *= num101;
                                    num100 *= num101;
                                    int num104 = 100; //projectile damage
                                    int num105 = Config.projectileID["Fire Breath"];
                                    int num106 = Projectile.NewProjectile(center2.X, center2.Y, num99, num100, num105, num104, 0f, Main.myPlayer);
                                    Main.projectile[num106].timeLeft = 100; //little time
                                    Main.projectile[num106].aiStyle = 23; //vanilla projectile ai
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }
                            if (Main.rand.Next(200) == 1)//great fireballs
                            {
                                float num94222 = 8f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 center2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float num99 = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - center2.X + Main.rand.Next(-20, 21);
                                float num100 = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - center2.Y + Main.rand.Next(-20, 21);
                                if (((num99 < 0 && npc.velocity.X < 0)) || ((num99 > 0 && npc.velocity.X > 0)))
                                {
                                    float num101 = (float)System.Math.Sqrt(num99 * num99 + num100 * num100);
                                    num101 = num94222 / num101;
                                    num99 *= num101;
                                    num100 *= num101;
                                    int num104 = 70; //projectile damage
                                    int num105 = Config.projectileID["Enemy Spell Great Fireball Ball"];
                                    int num106 = Projectile.NewProjectile(center2.X, center2.Y, num99, num100, num105, num104, 0f, Main.myPlayer);
                                    Main.projectile[num106].timeLeft = 100; //little time
                                    Main.projectile[num106].aiStyle = 23; //vanilla projectile ai
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }



                            if (Main.rand.Next(150) == 1)//black fires
                            {
                                float velocityProjectileBallLeg1 = 13f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 center2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float num99 = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - center2.X + Main.rand.Next(-20, 21);
                                // Aims 60 px above the target's centre before adding jitter.
                                float num100 = Main.player[npc.target].position.Y - 60 + (Main.player[npc.target].height * 0.5f) - center2.Y + Main.rand.Next(-20, 21); //pushed up
                                if (((num99 < 0 && npc.velocity.X < 0)) || ((num99 > 0 && npc.velocity.X > 0)))
                                {
                                    float num101 = (float)System.Math.Sqrt(num99 * num99 + num100 * num100);
                                    num101 = velocityProjectileBallLeg1 / num101;
                                    num99 *= num101;
                                    num100 *= num101;
                                    int num104 = 90; //projectile damage
                                    int num105 = Config.projectileID["Enemy Black Fire"];
                                    int num106 = Projectile.NewProjectile(center2.X, center2.Y, num99, num100, num105, num104, 0f, Main.myPlayer);
                                    Main.projectile[num106].timeLeft = 400; //long time
                                    Main.projectile[num106].aiStyle = 23;
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }

                            if (Main.rand.Next(140) == 1)//attack animated spell
                            {
                                float num94222 = 8f; //projectile speed only
                                Microsoft.Xna.Framework.Vector2 center2 = new Microsoft.Xna.Framework.Vector2(npc.position.X + (npc.width * 0.5f), npc.position.Y + (npc.height / 2));
                                float num99 = Main.player[npc.target].position.X + (Main.player[npc.target].width * 0.5f) - center2.X + Main.rand.Next(-20, 21);
                                float num100 = Main.player[npc.target].position.Y + (Main.player[npc.target].height * 0.5f) - center2.Y + Main.rand.Next(-20, 21);
                                if (((num99 < 0 && npc.velocity.X < 0)) || ((num99 > 0 && npc.velocity.X > 0)))
                                {
                                    float num101 = (float)System.Math.Sqrt(num99 * num99 + num100 * num100);
                                    num101 = num94222 / num101;
                                    num99 *= num101;
                                    num100 *= num101;
                                    int num104 = 150; //projectile damage
                                    int num105 = Config.projectileID["Enemy Great Attack"];
                                    int num106 = Projectile.NewProjectile(center2.X, center2.Y, num99, num100, num105, num104, 0f, Main.myPlayer);
                                    Main.projectile[num106].timeLeft = 10; //little time
                                    Main.projectile[num106].aiStyle = 1;
                                    Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                                    customAi1 = 1f;
                                }
                                npc.netUpdate = true;
                            }
                        }
                    }
                }
            }
            #endregion

            #region testifblocksnearby
            bool solidTileUnderneath = false;
            if (npc.velocity.Y == 0)
            {
                // Checks the tile row 8 px below the feet, across every column the body covers.
                int num106 = (int)((npc.position.Y + npc.height + 8f) / 16); //detection 8 pixels from character bottom
                int num107 = (int)((npc.position.X) / 16);
                int num108 = (int)((npc.position.X + npc.width) / 16);
                for (int i = num107; i <= num108; i++)
                {
                    if (Main.tile[i, num106] == null)
                    {
                        // A missing tile here ends the whole tick. Obstacle handling, teleport and
                        // drowning are all skipped until the tile exists.
                        return;
                    }
                    if (Main.tile[i, num106].active && Main.tileSolid[Main.tile[i, num106].type])
                    {
                        solidTileUnderneath = true;
                        break;
                    }
                }
            }
            #endregion
            if (solidTileUnderneath == true)
            {
                // Probes the tile column 15 px ahead of the centre, at a height of 15 px above the
                // feet.
                int num107 = (int)(((npc.position.X + (npc.width / 2)) + 15 * npc.direction) / 16);
                int num108 = (int)((npc.position.Y + npc.height - 15f) / 16); //detect blocks slightly ahead of floor
                if (armContainsAnItem)
                {
                    num107 = (int)(((npc.position.X + (npc.width / 2)) + ((npc.width / 2) + 16) * npc.direction) / 16);
                }
                // Creates the probed tiles so the checks below never read a null entry.
                if (Main.tile[num107, num108] == null)
                {
                    Main.tile[num107, num108] = new Tile();
                }
                if (Main.tile[num107, num108 - 1] == null)
                {
                    Main.tile[num107, num108 - 1] = new Tile();
                }
                if (Main.tile[num107, num108 - 2] == null)
                {
                    Main.tile[num107, num108 - 2] = new Tile();
                }
                if (Main.tile[num107, num108 - 3] == null)
                {
                    Main.tile[num107, num108 - 3] = new Tile();
                }
                if (Main.tile[num107, num108 + 1] == null)
                {
                    Main.tile[num107, num108 + 1] = new Tile();
                }
                if (Main.tile[num107 + npc.direction, num108 - 1] == null)
                {
                    Main.tile[num107 + npc.direction, num108 - 1] = new Tile();
                }
                if (Main.tile[num107 + npc.direction, num108 + 1] == null)
                {
                    Main.tile[num107 + npc.direction, num108 + 1] = new Tile();
                }
                //BLOCK ONE IN FRONT
                if (Main.tile[num107, num108 - 1].active && Main.tile[num107, num108 - 1].type == 10 && instantTileKill != false)
                {
                    npc.ai[2] += 1f;
                    npc.ai[3] = 0f;
                    // After 60 ticks at the door it hits it. ai[1] accumulates by dashMomentum and
                    // caps at 10, which allows the break or open attempt.
                    if (npc.ai[2] >= 60f)
                    {
                        if (!Main.bloodMoon)
                        {
                            if (useDoorKilling)
                            {
                                npc.ai[1] = 0f;
                            }
                        }
                        npc.velocity.X = 0.5f * -npc.direction;
                        npc.ai[1] += dashMomentum;
                        npc.ai[2] = 0f;
                        bool flag11 = false;
                        if (npc.ai[1] >= 10f)
                        {
                            flag11 = true;
                            npc.ai[1] = 10f;
                        }
                        WorldGen.KillTile(num107, num108 - 1, true, false, false);
                        if (flag11 && Main.netMode != 1)
                        {
                            if (mustBackUpIfFacingAwayFromPlayer)
                            {
                                WorldGen.KillTile(num107, num108 - 1, false, false, false);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)num107, (float)(num108 - 1), 0f, 0);
                                }
                            }
                            else
                            {
                                bool flag12 = WorldGen.OpenDoor(num107, num108, npc.direction);
                                if (!flag12)
                                {
                                    // A failed open marks it as fully stuck, which makes it
                                    // eligible to teleport.
                                    npc.ai[3] = num56;
                                    npc.netUpdate = true;
                                    npc.velocity.X = 0f;
                                }
                                if (Main.netMode == 2)
                                {
                                    if (flag12)
                                    {
                                        NetMessage.SendData(19, -1, -1, "", 0, (float)num107, (float)num108, (float)npc.direction, 0);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only checks for obstacles when moving the way it faces.
                    if ((npc.velocity.X < 0f && npc.spriteDirection == -1) || (npc.velocity.X > 0f && npc.spriteDirection == 1))
                    {
                        // Jump strength grows with obstacle height: two tiles up solid gives 7, or
                        // 8 if the third is solid too. One tile gives 6, and a floor-level block
                        // gives 5.
                        if (Main.tile[num107, num108 - 2].active && Main.tileSolid[(int)Main.tile[num107, num108 - 2].type])
                        {
                            if (Main.tile[num107, num108 - 3].active && Main.tileSolid[(int)Main.tile[num107, num108 - 3].type])
                            {
                                npc.velocity.Y = -8f;
                                npc.netUpdate = true;
                            }
                            else
                            {
                                npc.velocity.Y = -7f;
                                npc.netUpdate = true;
                            }
                        }
                        else if (Main.tile[num107, num108 - 1].active && Main.tileSolid[(int)Main.tile[num107, num108 - 1].type])
                        {
                            npc.velocity.Y = -6f;
                            npc.netUpdate = true;
                        }
                        else if (Main.tile[num107, num108].active && Main.tileSolid[(int)Main.tile[num107, num108].type])
                        {
                            npc.velocity.Y = -5f; //in case of wall
                            npc.netUpdate = true;
                        }
                        else
                        {
                            bool jumpedOverGap = false;
                            // Jumps a gap only when the target is above and both tiles below the
                            // next two columns are open. The jump also speeds up horizontally by
                            // 1.5x.
                            if (npc.directionY < 0)
                            {
                                if (jumpAtWall)
                                {
                                    if (!Main.tile[num107, num108 + 1].active || !Main.tileSolid[(int)Main.tile[num107, num108 + 1].type])
                                    {
                                        if (!Main.tile[num107 + npc.direction, num108 + 1].active || !Main.tileSolid[(int)Main.tile[num107 + npc.direction, num108 + 1].type])
                                        {
                                            npc.velocity.Y = -8f;
                                            npc.velocity.X *= 1.5f;
                                            npc.netUpdate = true;
                                            jumpedOverGap = true;
                                        }
                                    }
                                }
                            }
                            if (instantTileKill && !jumpedOverGap)
                            {
                                npc.ai[1] = 0f;
                                npc.ai[2] = 0f;
                            }
                        }
                    }

                    if (playerDetectionAttack && npc.velocity.Y == 0f && System.Math.Abs(npc.position.X + (npc.width / 2) - (Main.player[npc.target].position.X + (Main.player[npc.target].width / 2))) < jumpMomentum && System.Math.Abs(npc.position.Y + (npc.height / 2) - (Main.player[npc.target].position.Y + (Main.player[npc.target].height / 2))) < jumpMomentumY)
                    {
                        if (npc.direction > 0 && npc.velocity.X >= jumpPower || npc.direction < 0 && npc.velocity.X <= -jumpPower)
                        {
                            npc.velocity.X *= 2;
                            if (npc.velocity.X > jumpXMax)
                            {
                                npc.velocity.X = jumpXMax;
                            }
                            else if (npc.velocity.X < -jumpXMax)
                            {
                                npc.velocity.X = -jumpXMax;
                            }
                            npc.velocity.Y = -jumpXStrength;
                            npc.netUpdate = true;
                        }
                    }
                    // Boosts a jump set this same tick by 10%, so -8 becomes -8.8.
                    if (bounceOnPlayer && npc.velocity.Y < 0f)
                    {
                        npc.velocity.Y *= 1.1f;
                    }
                }
            }
            else if (instantTileKill)
            {
                npc.ai[1] = 0f;
                npc.ai[2] = 0f;
            }

            if (Main.netMode != 1)
            {
                // After 60 stuck ticks, the server looks for a spot near the target to teleport
                // to.
                if (bounceOnPlayer && npc.ai[3] >= num56)
                {
                    int num127 = (int)Main.player[npc.target].position.X / 16;
                    int num128 = (int)Main.player[npc.target].position.Y / 16;
                    int num129 = (int)npc.position.X / 16;
                    int num130 = (int)npc.position.Y / 16;
                    int num131 = 40;
                    int num132 = 0;
                    bool flag21 = false;
                    // If the Manhattan distance is over 2000 px, it marks the search as done
                    // without moving, so distant demons stay put.
                    if (System.Math.Abs(npc.position.X - Main.player[npc.target].position.X) + System.Math.Abs(npc.position.Y - Main.player[npc.target].position.Y) > 2000f)
                    {
                        num132 = 100;
                        flag21 = true;
                    }
                    // Makes up to 100 random tries, each picking a column within 40 tiles of the
                    // target.
                    while (!flag21 && num132 < 100)
                    {
                        num132++;
                        int num133 = Main.rand.Next(num127 - num131, num127 + num131);
                        int num134 = Main.rand.Next(num128 - num131, num128 + num131);
                        // Scans downward from a random row to 40 rows below the target, looking
                        // for ground.
                        for (int j = num134; j < num128 + num131; j++)
                        {
                            // Skips a 13-tile box around the target and the 3x3 tiles around the
                            // demon itself.
                            if (j < num128 - 13 || j > num128 + 13 || num133 < num127 - 13 || num133 > num127 + 13)
                            {
                                if (j < num130 - 1 || j > num130 + 1 || num133 < num129 - 1 || num133 > num129 + 1)
                                {
                                    if (Main.tile[num133, j].active)
                                    {
                                        bool flag22 = true;
                                        bool flag23 = false;
                                        if (flag23 && Main.tile[num133, j - 1].wall == 0)
                                        {
                                            flag22 = false;
                                        }
                                        else if (Main.tile[num133, j - 1].lava)
                                        {
                                            flag22 = false;
                                        }
                                        // Needs a solid tile with 3 columns by 4 rows of open
                                        // space above it.
                                        if (flag22 && Main.tileSolid[(int)Main.tile[num133, j].type] && !Collision.SolidTiles(num133 - 1, num133 + 1, j - 4, j - 1))
                                        {
                                            // Centres the demon on the column with its feet on the
                                            // tile top. The -120 marker triggers the teleport
                                            // effects next tick.
                                            npc.position.X = (num133 * 16) - (npc.width / 2);
                                            npc.position.Y = (j * 16) - npc.height;
                                            npc.netUpdate = true;
                                            npc.ai[3] = -120f;
                                            flag21 = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (fixGolfMinigame)
            {
                if (npc.wet != true)
                {
                    npc.TargetClosest(true);
                    drownTimer = drownTimerMax;
                }
                if (npc.wet)
                {
                    drownTimer = drownTimer - 1; //if under water, drowns
                }

                // Underwater with more than 4000 ticks left on the drown timer, it keeps chasing.
                // At or below that, it stops targeting and is set to despawn in 10 ticks.
                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest(true);
                }

                //run away
                if (npc.wet && drownTimer <= drowningRisk)
                {
                    npc.TargetClosest(false);
                    if (npc.timeLeft > 10)
                    {
                        npc.timeLeft = 10;
                    }
                    npc.directionY = -1;
                    if (npc.velocity.Y > 0f)
                    {
                        npc.direction = 1;
                    }
                    npc.direction = -1;
                    if (npc.velocity.X > 0f)
                    {
                        npc.direction = 1;
                    }
                }

                //dead
                if (drownTimer <= 0)
                {
                    npc.life--;
                    if (npc.life <= 0)
                    {
                        Main.PlaySound(4, (int)npc.position.X, (int)npc.position.Y, 1);
                        npc.NPCLoot();
                        npc.netUpdate = true;
                    }
                }
            }
        }
        #endregion

        #region Death of the NPC
        public
 void NPCLoot()
        {
            // Gore appears only when life is 0 or less, so a call while the demon is alive does
            // nothing.
            if (npc.life <= 0)
            {
                // Next(-30, 31) times 0.2 gives each piece a speed from -6.0 to 6.0 on each axis.
                // Five pieces are spawned, with pieces 2 and 3 appearing twice.
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 1", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 2", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 3", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 2", 1f);
                Gore.NewGore(npc.position, new Microsoft.Xna.Framework.Vector2(Main.rand.Next(-30, 31) * 0.2f, Main.rand.Next(-30, 31) * 0.2f), "Ancient Demon Gore 3", 1f);
            }
        }
        #endregion
    }
}
