/*
 * Runs a boss-like enemy. SpawnNPC decides whether one may appear near a player. AI runs each
 * frame to move it, charge at its target, cast spells and summon minions. DamagePlayer, DealtNPC
 * and NPCLoot react to hits and death. DealtNPC and AI share comboDamage and breakCombo: damage
 * taken builds up until it passes 1050, and the next AI frame then forces a charge. AI keeps its
 * per-frame counters in npc.ai[0..3], which are the values that netUpdate shares, while the
 * private fields belong only to this wrapper.
 */
using System;
using Microsoft.Xna.Framework;


namespace Terraria
{
    /// <summary>
    /// Wraps one NPC, which the one-argument constructor sets. Every instance member reads npc, so
    /// a wrapper made with the parameterless constructor needs npc assigned before AI, DealtNPC or
    /// NPCLoot runs.
    /// </summary>
    public class Dark_Cloud_NPC
    {
        public NPC npc;
        /// <summary>
        /// Damage taken since the last combo break. DealtNPC adds to it and clears it once it
        /// passes 1050. AI also scales the aura dust by 1 + comboDamage / 500, so at 1000 the dust
        /// is drawn at scale 3.
        /// </summary>
        private float comboDamage = 0;
        /// <summary>
        /// Set by DealtNPC when the combo threshold is passed and cleared by AI as soon as the
        /// forced charge starts, so one crossing gives one charge.
        /// </summary>
        private bool breakCombo = false;
        /// <summary>
        /// Spell meter. While not bored it grows by 0.2 to 0.4 times npc.scale each frame. Spell
        /// and minion rolls are only tried once it reaches 10, and some successful casts drop it
        /// back to 1.
        /// </summary>
        private float customAi1 = 0;
        /// <summary>
        /// Counts frames with exactly zero horizontal speed while not bored. It is only cleared
        /// when boredom ends, so the stopped frames need not be consecutive.
        /// </summary>
        private int boredTimer = 0;
        /// <summary>
        /// Frames spent bored. Once it passes bReset, the NPC retargets and leaves the bored state.
        /// </summary>
        private int boredResetT = 0;
        /// <summary>
        /// While true, AI skips the whole attack block: charges, spells, minions and the early exit
        /// when the target is dead.
        /// </summary>
        private bool bored = false;
        /// <summary>
        /// Frames elapsed in the current charge. At 96 the charge ends, and damage and knockback
        /// resistance go back to 95 and 0.2.
        /// </summary>
        private int chargeDamage = 0;
        /// <summary>
        /// True while a charge is active. Each frame it is set, contact damage is forced to 120 and
        /// knockback resistance to 0.
        /// </summary>
        private bool chargeDamageFlag = false;

        /// <summary>
        /// How many minions of each kind this wrapper has spawned. AI caps the first kind at one
        /// and the second at two.
        /// </summary>
        private float customspawn1 = 0;
        private float customspawn2 = 0;
        private float customspawn3 = 0;
        private int drownTimerMax = 2000;
        private int drownTimer = 2000;
        private int drowningRisk = 1200;
        private int tBored = 1;
        private int bReset = 50;

        /// <summary>
        /// Looked up again on every access, so it follows any retargeting that TargetClosest does
        /// earlier in the same frame.
        /// </summary>
        private Player TargetPlayer
        {
            get { return Main.player[npc.target]; }
        }

        public Dark_Cloud_NPC() { }
        public Dark_Cloud_NPC(NPC npc) { this.npc = npc; }
        /// <summary>
        /// Decides whether a new instance may spawn for player PID. It returns false if any of the
        /// 200 NPC slots it scans holds an active NPC of this type, which keeps a second one from
        /// appearing. Otherwise it needs superHardmode plus a 1-in-3000 roll in at least one
        /// qualifying zone.
        /// </summary>
        public static bool SpawnNPC(int x, int y, int PID)
        {
            Player player = Main.player[PID];

            var playerY = player.position.Y;

            //Zone Data
            var zoneDungeon = player.zoneDungeon;
            var zoneHoly = player.zoneHoly;

            // Main.worldSurface is a tile row and positions are in pixels, so the row is
            // multiplied by 16 pixels per tile. For example, a surface at row 300 means above
            // surface is Y below 4800.
            bool aboveSurface = playerY < Main.worldSurface * 16;
            for (int i = 0; i < 200; i++)
            {
                //Checks to see if a Dark Cloud is already alive. If it is it won't spawn another.
                if (Main.npc[i].active && Main.npc[i].type == Config.npcDefs.byName["Dark Cloud"].type)
                {
                    return false;
                }
            }
            // Each branch draws its own roll, so a player who meets two conditions, such as being
            // in the dungeon above the surface at night, gets two 1-in-3000 chances per call.
            if (ModWorld.superHardmode && zoneDungeon && Main.rand.Next(3000) == 1)
            {
                return true;
            }
            if (ModWorld.superHardmode && aboveSurface && !Main.dayTime && Main.rand.Next(3000) == 1)
            {
                return true;
            }
            if (ModWorld.superHardmode && !aboveSurface && zoneHoly && !Main.dayTime && Main.rand.Next(3000) == 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds debuffs when the NPC hits a player and leaves damage unchanged. The two rolls are
        /// independent: 1 in 4 for the long set and 1 in 2 for the short set, so both land on the
        /// same hit 1 time in 8.
        /// </summary>
        public void DamagePlayer(Player player, ref int damage)
        {
            if (Main.rand.Next(4) == 0)
            {
                player.AddBuff(36, 600, false);
                player.AddBuff(20, 1800, false);
                player.AddBuff(30, 1800, false);
                player.AddBuff("Crippled", 1800, false);
            }

            if (Main.rand.Next(2) == 0)
            {
                player.AddBuff(36, 120, false);
                player.AddBuff(24, 180, false);
                player.AddBuff("Fracturing Armor", 3600, false);
                player.AddBuff("Crippled", 600, false);
            }
        }
        /// <summary>
        /// Adds each hit's damage to comboDamage. When the sum passes 1050, it flags breakCombo for
        /// the next AI frame, emits 70 dust particles over the NPC's box and restarts the sum at 0.
        /// Example: hits of 400, 400 and 300 reach 1100 on the third hit, and the 50 above the
        /// threshold is dropped rather than carried over.
        /// </summary>
        public void DealtNPC(double damage, Player player)
        {
            comboDamage += (float)damage;
            if (comboDamage > 1050)
            {
                breakCombo = true;
                Color color = new Color();
                for (int i = 0; i < 50; ++i)
                {
                    Dust.NewDust(
                        new Vector2((float)this.npc.position.X, (float)this.npc.position.Y),
                        this.npc.width,
                        this.npc.height,
                        6,
                        0,
                        0f,
                        100,
                        color,
                        2);
                }
                for (int i = 0; i < 20; ++i)
                {
                    Dust.NewDust(
                        new Vector2((float)this.npc.position.X, (float)this.npc.position.Y),
                        this.npc.width,
                        this.npc.height,
                        6,
                        0,
                        0f,
                        100,
                        color,
                        2);
                }
                comboDamage = 0;
            }
        }
        /// <summary>
        /// Runs once per frame, in this order: teleport arrival effects, stuck counting in ai[3],
        /// targeting or turning, enrage check, aura and walking, charges and spells (skipped while
        /// bored), ground and jump handling, teleport when stuck, and boredom tracking. Later steps
        /// read values set earlier in the same frame, such as movingBackwards, enraged and ai[3].
        /// </summary>
        public void AI()
        {
            bool canFireProjectiles = false;
            bool canOpenDoors = false;
            bool castsSpells = true;
            bool canTeleport = true;
            int stagnantFrameTimerMax = 20;
            // Ceiling for the stuck counter ai[3]. Past 200 the counter is reset to 0, so it
            // cannot grow without bound.
            int stagnantFrameTimerMaxMul = 10 * stagnantFrameTimerMax;

            bool fleesDaylight = false;
            bool resetsDoorProgress = false;
            int idleSound = 0;
            int idleSoundChance = 1000;
            float acceleration = 0.05f;
            float topSpeed = 3f;
            float brakingFactor = 0.2f;
            double stuckSpeedThreshold = 0.9;
            // Below 40% of lifeMax the NPC switches to the enraged acceleration and top speed, and
            // its random charge roll changes from 1 in 1700 to 1 in 700.
            float enrageLifeFraction = 0.4f;
            float enragedAcceleration = 0.1f;
            float enragedTopSpeed = 5f;
            bool lookFurtherAhead = false;
            bool canJumpGaps = true;
            bool canLeapAtTarget = true;
            float leapMinSpeed = 1f;
            float targetPlayerInRangeXN = 100f;
            float targetPlayerInRangeYN = 50f;
            float jumpSpeedN = 4f;
            float jumpMaxSpeedN = 3f;
            int rangedAttackLaunchTimerVal = 70;
            int rangedAttackDamageVal = 35;
            int rangedProjectileType = Config.projectileID["Enemy Spell Meteor"];
            float theAtkSpeed = 11f;
            float doorHitIncrement = 2f;
            bool breakDoors = false;
            bool canDrown = false;
            bool canGetBored = true;
            bool movingBackwards = false;
            // Only judged when vertical speed is 0. Moving against the facing direction then
            // counts as being stuck in the ai[3] update below.
            if (npc.velocity.Y == 0f)
            {
                if (npc.velocity.X > 0f && npc.direction < 0 || npc.velocity.X < 0f && npc.direction > 0)
                {
                    movingBackwards = true;
                }
            }
            // The teleport step at the end of an earlier frame sets ai[3] to -120. Seeing that
            // value marks the first frame after arrival: the NPC stops, plays a sound and draws
            // dust at both ends of the jump, and ai[3] goes back to 0 so this runs once.
            if (canTeleport && npc.ai[3] == -120f)
            {
                npc.velocity *= 0f;
                npc.ai[3] = 0f;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 8);
                Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                float dirX = (npc.oldPos[2].X + npc.width * 0.5f) - center.X;
                float dirY = (npc.oldPos[2].Y + npc.height * 0.5f) - center.Y;
                float distance = (float)System.Math.Sqrt(dirX * dirX + dirY * dirY);
                // Scales the offset toward oldPos[2] to length 2. Dust at the new spot drifts
                // toward the old position, and dust at the old spot drifts back toward the new
                // one.
                distance = 2f / distance;
                dirX *= distance;
                dirY *= distance;
                for (int j = 0; j < 20; j++)
                {
                    int dustIndex = Dust.NewDust(npc.position, npc.width, npc.height, 71, dirX, dirY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
                for (int k = 0; k < 20; k++)
                {
                    int dustIndex = Dust.NewDust(npc.oldPos[2], npc.width, npc.height, 71, -dirX, -dirY, 200, default(Color), 2f);
                    Main.dust[dustIndex].noGravity = true;
                    Dust dust = Main.dust[dustIndex];
                    dust.velocity.X = dust.velocity.X * 2f;
                }
            }
            if (!canFireProjectiles || npc.ai[2] <= 0f)
            {
                //This is where it checks if it is stuck and makes it move.
                if (npc.position.X == npc.oldPosition.X || npc.ai[3] >= stagnantFrameTimerMax || movingBackwards)
                {
                    npc.ai[3]++;
                }
                else if ((double)System.Math.Abs(npc.velocity.X) > stuckSpeedThreshold && npc.ai[3] > 0f)
                {
                    npc.ai[3]--;
                }
                // A hit clears the stuck count, so a struggling NPC that is being attacked keeps
                // tracking instead of teleporting.
                if (npc.justHit || npc.ai[3] > stagnantFrameTimerMaxMul)
                {
                    npc.ai[3] = 0f;
                }
                // Syncs only on the exact frame the counter reaches 20, not on every stuck frame.
                if (npc.ai[3] == stagnantFrameTimerMax)
                {
                    npc.netUpdate = true;
                }
            }
            // While ai[3] is below 20 the NPC keeps tracking the nearest player. Once stuck, it
            // stops retargeting and uses the turn-around logic in the else branch instead.
            if ((!fleesDaylight || !Main.dayTime || npc.position.Y > Main.worldSurface * 16.0) && npc.ai[3] < stagnantFrameTimerMax)
            {
                if (idleSound > 0 && Main.rand.Next(idleSoundChance) <= 0)
                {
                    Main.PlaySound(idleSound, (int)npc.position.X, (int)npc.position.Y, 1);
                }
                if (!(canDrown && npc.wet && (!canGetBored || boredTimer <= tBored)))
                {
                    npc.TargetClosest(true);
                }
            }
            else if (!canFireProjectiles || npc.ai[2] <= 0f)
            {
                if (fleesDaylight && Main.dayTime && npc.position.Y / 16f < Main.worldSurface && npc.timeLeft > 10)
                {
                    npc.timeLeft = 10;
                }
                if (npc.velocity.X == 0f)
                {
                    if (npc.velocity.Y == 0f)
                    {
                        //Basically this just checks if NPC is stuck and then just makes it switch direction.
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
                // A direction of 0 would give no push below, since acceleration is applied as
                // direction * acceleration.
                if (npc.direction == 0)
                {
                    npc.direction = 1;
                }
            }
            bool enraged = false;
            // Example: with lifeMax 10000 the threshold is 4000, so at life 3999 acceleration
            // becomes 0.1 and top speed 5 for this frame.
            if (enrageLifeFraction > 0f && npc.life < (float)npc.lifeMax * enrageLifeFraction)
            {
                enraged = true;
            }
            if (enraged)
            {
                acceleration = enragedAcceleration;
                topSpeed = enragedTopSpeed;
            }
            // One aura particle per frame, pushed 6 to the left of the NPC's velocity. It swells
            // with combo damage, so it grows as a forced charge nears.
            int auraDust = Dust.NewDust(new Vector2((float)this.npc.position.X, (float)this.npc.position.Y), this.npc.width, this.npc.height, 6, this.npc.velocity.X - 6f, this.npc.velocity.Y, 150, Color.Blue, 1f + comboDamage / 500);
            Main.dust[auraDust].noGravity = true;
            if (!canFireProjectiles || npc.ai[2] <= 0.0 && !npc.confused)
            {
                // Above top speed the NPC only brakes, by 20% per frame and only while grounded.
                // Below it, the NPC accelerates in its facing direction and is clamped to top
                // speed. Example: direction 1, speed 2.98 and acceleration 0.05 give 3.03, which
                // is clamped to 3.
                if (Math.Abs(npc.velocity.X) > topSpeed)
                {
                    if (npc.velocity.Y == 0f)
                    {
                        npc.velocity *= 1 - brakingFactor;
                    }
                }
                else if ((npc.velocity.X < topSpeed && npc.direction == 1) || (npc.velocity.X > 0 - topSpeed && npc.direction == -1))
                {
                    if (canTeleport && movingBackwards)
                    {
                        // When moving against its facing direction, speed is first scaled by 0.99
                        // and then pushed toward the facing direction.
                        npc.velocity.X = npc.velocity.X * 0.99f;
                    }
                    npc.velocity.X = npc.velocity.X + npc.direction * acceleration;
                    if (npc.direction * npc.velocity.X > topSpeed)
                    {
                        npc.velocity.X = npc.direction * topSpeed;
                    }
                }
            }
            if (canFireProjectiles)
            {
                if (npc.confused)
                {
                    npc.ai[2] = 0f;
                }
                else
                {
                    if (npc.ai[1] > 0f)
                    {
                        npc.ai[1]--;
                    }
                    if (npc.justHit)
                    {
                        npc.ai[1] = 30f;
                        npc.ai[2] = 0f;
                    }
                    if (npc.ai[2] > 0f)
                    {
                        npc.TargetClosest(true);
                        if (npc.ai[1] == rangedAttackLaunchTimerVal / 2)
                        {
                            Vector2 launchOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                            float aimX = TargetPlayer.position.X + TargetPlayer.width * 0.5f - launchOrigin.X;
                            float arc = Math.Abs(aimX) * 0.1f;
                            float aimY = TargetPlayer.position.Y + TargetPlayer.height * 0.5f - launchOrigin.Y - arc;
                            aimX += Main.rand.Next(-40, 41);
                            aimY += Main.rand.Next(-40, 41);
                            float length = (float)Math.Sqrt(aimX * aimX + aimY * aimY);
                            npc.netUpdate = true;
                            length = theAtkSpeed / length;
                            aimX *= length;
                            aimY *= length;
                            launchOrigin.X = launchOrigin.X + aimX;
                            launchOrigin.Y = launchOrigin.Y + aimY;
                            if (Main.netMode != 1)
                            {
                                Projectile.NewProjectile(launchOrigin.X, launchOrigin.Y, aimX, aimY, rangedProjectileType, rangedAttackDamageVal, 0f, Main.myPlayer, null);
                            }
                            SetAimDirection(aimX, aimY);
                        }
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
                    if (npc.ai[2] <= 0f && npc.velocity.Y == 0f && npc.ai[1] <= 0f && !TargetPlayer.dead && Collision.CanHit(npc.position, npc.width, npc.height, TargetPlayer.position, TargetPlayer.width, TargetPlayer.height))
                    {
                        float aimSpeed = 10f;
                        Vector2 aimOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height * 0.5f);
                        float aimX = TargetPlayer.position.X + TargetPlayer.width * 0.5f - aimOrigin.X;
                        float arc = Math.Abs(aimX) * 0.1f;
                        float aimY = TargetPlayer.position.Y + TargetPlayer.height * 0.5f - aimOrigin.Y - arc;
                        aimX += Main.rand.Next(-40, 41);
                        aimY += Main.rand.Next(-40, 41);
                        float length = (float)Math.Sqrt(aimX * aimX + aimY * aimY);
                        if (length < 700f)
                        {
                            npc.netUpdate = true;
                            npc.velocity.X = npc.velocity.X * 0.5f;
                            length = aimSpeed / length;
                            aimX *= length;
                            aimY *= length;
                            npc.ai[2] = 3f;
                            npc.ai[1] = rangedAttackLaunchTimerVal;
                            SetAimDirection(aimX, aimY);
                        }
                    }
                }
            }
            if (!bored)
            {
                if (castsSpells && !TargetPlayer.dead)
                {
                    // The && binds tighter than ||, so the 1-in-700 roll counts only while enraged
                    // and the 1-in-1700 roll only otherwise. A combo break always starts a charge
                    // while the target is alive.
                    if (breakCombo || (enraged && Main.rand.Next(700) == 1 || !enraged && Main.rand.Next(1700) == 1))
                    {
                        chargeDamageFlag = true;
                        DashAtTarget(10.0);
                        npc.knockBackResist = 0f;
                        breakCombo = false;
                        npc.netUpdate = true;
                    }
                    // Also runs on the frame the charge starts, so chargeDamage counts that frame.
                    // After 96 frames, damage drops to 95 and knockback resistance to 0.2.
                    if (chargeDamageFlag)
                    {
                        npc.damage = 120;
                        npc.knockBackResist = 0f;
                        chargeDamage++;
                    }
                    if (chargeDamage >= 96)
                    {
                        chargeDamageFlag = false;
                        npc.damage = 95;
                        npc.knockBackResist = 0.2f;
                        chargeDamage = 0;
                    }
                    // At scale 1 this adds 0.2, 0.3 or 0.4 per frame, so from 0 the meter reaches
                    // 10 in 25 to 50 frames. From the reset value 1 it needs 9 more.
                    customAi1 += Main.rand.Next(2, 5) * 0.1f * npc.scale;
                    // Once charged, every roll below is tried each frame until a cast that resets
                    // customAi1 succeeds. Casts that set ai[1] instead leave the meter full.
                    if (customAi1 >= 10f)
                    {
                        npc.TargetClosest(true);
                        // The customspawn counters cap how many of each minion ever spawn from
                        // this wrapper.
                        if (customspawn1 < 1f && Main.rand.Next(1000) == 1)
                        {
                            SpawnMinion("Crystal Knight II");
                            customspawn1++;
                        }
                        if (customspawn2 < 2f && Main.rand.Next(3500) == 1)
                        {
                            SpawnMinion("Barrow Wight Nemesis");
                            customspawn2++;
                        }
                        if (customspawn3 < 0f && Main.rand.Next(9950) == 1)
                        {
                            SpawnMinion("Assassin");
                            customspawn3++;
                        }
                        Vector2 castOrigin = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height / 2);
                        // && short-circuits, so CastSpell runs only after its roll wins. CastSpell
                        // may still fire nothing if the NPC is not moving toward the target's
                        // side, and the meter resets only when it returns true.
                        if (Main.rand.Next(700) == 1 && CastSpell(castOrigin, 10f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 150, "Enemy Spell Sudden Death Ball", 6, 1))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(195) == 1 && CastSpell(castOrigin, 13f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 92, "Enemy Spell Abyss Poison Strike Ball", 700, 23))
                        {
                            customAi1 = 1f;
                        }
                        // A straight dash at speed 14. Unlike the combo charge, it does not set
                        // chargeDamageFlag, so contact damage stays unchanged.
                        if (Main.rand.Next(520) == 1)
                        {
                            DashAtTarget(14.0);
                            npc.ai[1] = 1f;
                            npc.netUpdate = true;
                        }
                        // The origin is 100 pixels above the NPC's center.
                        if (Main.rand.Next(640) == 1 && CastSpell(new Vector2(castOrigin.X, npc.position.Y - 100f + npc.height / 2), 18f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 70, "Enemy Spell Hold Ball", 105, 1))
                        {
                            npc.ai[1] = 1f;
                        }
                        // The shot starts 10 pixels above the NPC's center and aims 10 pixels
                        // above the target's center.
                        if (Main.rand.Next(120) == 1 && CastSpell(new Vector2(castOrigin.X, npc.Center.Y - 10f), 13f, -10f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 135, "Enemy Dragoon Lance", 700, 1))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(300) == 1 && CastSpell(castOrigin, 15f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 75, "Enemy Spell Abyss Poison Strike Ball", 600, 23))
                        {
                            npc.ai[1] = 1f;
                        }
                        // The spread here is uneven: X from -10 to 19 and Y from -10 to 29, so
                        // these shots lean right of and below the target.
                        if (Main.rand.Next(85) == 1 && CastSpell(castOrigin, 12f, 0f, Main.rand.Next(-10, 20), Main.rand.Next(-10, 30), 80, "Enemy Spell Abyss Poison Strike Ball", 450, 23))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(750) == 1 && CastSpell(castOrigin, 12f, 0f, Main.rand.Next(-10, 20), Main.rand.Next(-10, 30), 130, "Enemy Spell Armageddon Blast Ball", 0, 23))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(70) == 1 && CastSpell(castOrigin, 14f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 70, "Enemy Spell Gravity 1 Ball", 40, 1))
                        {
                            npc.ai[1] = 1f;
                        }
                        if (Main.rand.Next(280) == 1 && CastSpell(castOrigin, 11f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 105, "Enemy Spell Abyss Poison Strike Ball", 270, 23))
                        {
                            customAi1 = 1f;
                        }
                        // The origin is 1000 pixels above the NPC's center, so the shot comes down
                        // toward the target from far overhead.
                        if (Main.rand.Next(350) == 1 && CastSpell(new Vector2(castOrigin.X, npc.position.Y - 1000f + npc.height / 2), 13f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 80, "Crazed Purple Crush", 600, 1))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(526) == 1 && CastSpell(castOrigin, 7f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 80, "Shadow Shot", 200, 23))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(50) == 1 && CastSpell(castOrigin, 8f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 65, "Enemy Spell Icestorm Ball", 0, 1))
                        {
                            npc.ai[1] = 1f;
                        }
                        if (Main.rand.Next(65) == 1 && CastSpell(castOrigin, 13f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 90, "Enemy Arrow of Dark Cloud", 1300, 1))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(555) == 1 && CastSpell(castOrigin, 13f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 95, "Enemy Spell Abyss Storm Wave", 1300, 1))
                        {
                            customAi1 = 1f;
                        }
                        if (Main.rand.Next(205) == 1 && CastSpell(castOrigin, 15f, 0f, Main.rand.Next(-20, 21), Main.rand.Next(-20, 21), 95, "Enemy Arrow of Dark Cloud", 1300, 1))
                        {
                            customAi1 = 1f;
                        }
                    }
                }
                // A dead target cuts the despawn timer to 5 and ends the frame here, skipping
                // movement, teleport and boredom updates.
                if (TargetPlayer.dead && npc.timeLeft > 10)
                {
                    npc.timeLeft = 5;
                    return;
                }
            }
            bool onGround = false;
            if (npc.velocity.Y == 0f)
            {
                // Checks the tile row 8 pixels below the feet across every column the hitbox
                // spans. Example: X 100 and width 40 give columns 6 to 8. A null tile ends the
                // whole AI frame.
                int groundY = (int)(npc.position.Y + npc.height + 8f) / 16;
                int groundXStart = (int)npc.position.X / 16;
                int groundXEnd = (int)(npc.position.X + npc.width) / 16;
                for (int groundX = groundXStart; groundX <= groundXEnd; groundX++)
                {
                    if (Main.tile[groundX, groundY] == null)
                    {
                        return;
                    }
                    if (Main.tile[groundX, groundY].active && Main.tileSolid[Main.tile[groundX, groundY].type])
                    {
                        onGround = true;
                        break;
                    }
                }
            }
            if (onGround)
            {
                // The column 15 pixels past the center in the facing direction, and the lowest
                // body row 15 pixels above the feet. Example: center X 200 facing right gives
                // column 215 / 16 = 13.
                int aheadX = (int)((npc.position.X + npc.width / 2 + 15 * npc.direction) / 16f);
                int aheadY = (int)((npc.position.Y + npc.height - 15f) / 16f);
                if (lookFurtherAhead)
                {
                    aheadX = (int)((npc.position.X + npc.width / 2 + (npc.width / 2 + 16) * npc.direction) / 16f);
                }
                // Missing tiles ahead are filled with new Tile objects so the reads below never
                // meet null.
                if (Main.tile[aheadX, aheadY] == null)
                {
                    Main.tile[aheadX, aheadY] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 1] == null)
                {
                    Main.tile[aheadX, aheadY - 1] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 2] == null)
                {
                    Main.tile[aheadX, aheadY - 2] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 3] == null)
                {
                    Main.tile[aheadX, aheadY - 3] = new Tile();
                }
                if (Main.tile[aheadX, aheadY + 1] == null)
                {
                    Main.tile[aheadX, aheadY + 1] = new Tile();
                }
                if (Main.tile[aheadX + npc.direction, aheadY - 1] == null)
                {
                    Main.tile[aheadX + npc.direction, aheadY - 1] = new Tile();
                }
                if (Main.tile[aheadX + npc.direction, aheadY + 1] == null)
                {
                    Main.tile[aheadX + npc.direction, aheadY + 1] = new Tile();
                }
                if (Main.tile[aheadX, aheadY - 1].active && Main.tile[aheadX, aheadY - 1].type == 10 && canOpenDoors)
                {
                    npc.ai[2]++;
                    npc.ai[3] = 0f;
                    if (npc.ai[2] >= 60f)
                    {
                        if (!Main.bloodMoon && resetsDoorProgress)
                        {
                            npc.ai[1] = 0f;
                        }
                        npc.velocity.X = 0.5f * -npc.direction;
                        npc.ai[1] += doorHitIncrement;
                        npc.ai[2] = 0f;
                        bool doorGivesWay = false;
                        if (npc.ai[1] >= 10f)
                        {
                            doorGivesWay = true;
                            npc.ai[1] = 10f;
                        }
                        WorldGen.KillTile(aheadX, aheadY - 1, true, false, false, null);
                        if (doorGivesWay && Main.netMode != 1)
                        {
                            if (breakDoors)
                            {
                                WorldGen.KillTile(aheadX, aheadY - 1, false, false, false, null);
                                if (Main.netMode == 2)
                                {
                                    NetMessage.SendData(17, -1, -1, "", 0, (float)aheadX, (float)(aheadY - 1), 0f, 0);
                                }
                            }
                            else
                            {
                                bool doorOpened = WorldGen.OpenDoor(aheadX, aheadY, npc.direction);
                                if (!doorOpened)
                                {
                                    npc.ai[3] = stagnantFrameTimerMax;
                                    npc.netUpdate = true;
                                    npc.velocity.X = 0f;
                                }
                                if (Main.netMode == 2 && doorOpened)
                                {
                                    NetMessage.SendData(19, -1, -1, "", 0, (float)aheadX, (float)aheadY, (float)npc.direction, 0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only checked while moving the way the sprite faces. The higher the first
                    // solid tile ahead, the stronger the jump: -5 at row aheadY, -6 one row up, -7
                    // two rows up, and -8 when the third row up is solid too.
                    if (npc.velocity.X < 0f && npc.spriteDirection == -1 || npc.velocity.X > 0f && npc.spriteDirection == 1)
                    {
                        if (Main.tile[aheadX, aheadY - 2].active && Main.tileSolid[Main.tile[aheadX, aheadY - 2].type])
                        {
                            if (Main.tile[aheadX, aheadY - 3].active && Main.tileSolid[Main.tile[aheadX, aheadY - 3].type])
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
                        else if (Main.tile[aheadX, aheadY - 1].active && Main.tileSolid[Main.tile[aheadX, aheadY - 1].type])
                        {
                            npc.velocity.Y = -6f;
                            npc.netUpdate = true;
                        }
                        else if (Main.tile[aheadX, aheadY].active && Main.tileSolid[Main.tile[aheadX, aheadY].type])
                        {
                            npc.velocity.Y = -5f;
                            npc.netUpdate = true;
                        }
                        else if (npc.directionY < 0 && canJumpGaps
                            && (!Main.tile[aheadX, aheadY + 1].active || !Main.tileSolid[Main.tile[aheadX, aheadY + 1].type])
                            && (!Main.tile[aheadX + npc.direction, aheadY + 1].active || !Main.tileSolid[Main.tile[aheadX + npc.direction, aheadY + 1].type]))
                        {
                            npc.velocity.Y = -8f;
                            npc.velocity.X = npc.velocity.X * 1.5f;
                            npc.netUpdate = true;
                        }
                        else if (canOpenDoors)
                        {
                            npc.ai[1] = 0f;
                            npc.ai[2] = 0f;
                        }
                    }
                    // Within 100 by 50 pixels of the target's center, and moving at least 1 in its
                    // facing direction, the NPC doubles its horizontal speed (capped at 3) and
                    // jumps at -4. Example: 2 becomes 4, which is clamped to 3.
                    if (canLeapAtTarget && npc.velocity.Y == 0f
                        && Math.Abs(npc.position.X + npc.width / 2 - (TargetPlayer.position.X + TargetPlayer.width / 2)) < targetPlayerInRangeXN
                        && Math.Abs(npc.position.Y + npc.height / 2 - (TargetPlayer.position.Y + TargetPlayer.height / 2)) < targetPlayerInRangeYN)
                    {
                        if (npc.direction > 0 && npc.velocity.X >= leapMinSpeed || npc.direction < 0 && npc.velocity.X <= -leapMinSpeed)
                        {
                            npc.velocity.X = npc.velocity.X * 2f;
                            if (npc.velocity.X > jumpMaxSpeedN)
                            {
                                npc.velocity.X = jumpMaxSpeedN;
                            }
                            else if (npc.velocity.X < -jumpMaxSpeedN)
                            {
                                npc.velocity.X = -jumpMaxSpeedN;
                            }
                            npc.velocity.Y = -jumpSpeedN;
                            npc.netUpdate = true;
                        }
                    }
                    // This only runs inside the grounded branch, so it boosts a jump set earlier
                    // in this frame. A -8 jump leaves as -8.8.
                    if (canTeleport && npc.velocity.Y < 0f)
                    {
                        npc.velocity.Y = npc.velocity.Y * 1.1f;
                    }
                }
            }
            else if (canOpenDoors)
            {
                npc.ai[1] = 0f;
                npc.ai[2] = 0f;
            }
            // Runs when netMode is not 1 and the NPC has been stuck for 20 frames. Up to 100 tries
            // each pick a random column and starting row from 25 below to 24 above the target's
            // tile, then scan down for an active solid tile with no lava above it and no solid
            // tiles in the 3 by 4 block over it.
            if (Main.netMode != 1 && canTeleport && npc.ai[3] >= stagnantFrameTimerMax)
            {
                int targetTileX = (int)TargetPlayer.position.X / 16;
                int targetTileY = (int)TargetPlayer.position.Y / 16;
                int npcTileX = (int)npc.position.X / 16;
                int npcTileY = (int)npc.position.Y / 16;
                int teleportRange = 25;
                int attempts = 0;
                bool teleported = false;
                // The distance is the sum of the X and Y gaps. Beyond 2000 pixels the search is
                // skipped by marking it done. Example: gaps of 1500 and 600 give 2100, so no
                // teleport happens.
                if (Math.Abs(npc.position.X - TargetPlayer.position.X) + Math.Abs(npc.position.Y - TargetPlayer.position.Y) > 2000f)
                {
                    attempts = 100;
                    teleported = true;
                }
                while (!teleported && attempts < 100)
                {
                    attempts++;
                    int tileX = Main.rand.Next(targetTileX - teleportRange, targetTileX + teleportRange);
                    int startTileY = Main.rand.Next(targetTileY - teleportRange, targetTileY + teleportRange);
                    for (int tileY = startTileY; tileY < targetTileY + teleportRange; tileY++)
                    {
                        // Spots must lie outside a box around the target (9 tiles up, down and
                        // left, 6 right) and must not be the NPC's own tile or its direct
                        // neighbours.
                        if ((tileY < targetTileY - 9 || tileY > targetTileY + 9 || tileX < targetTileX - 9 || tileX > targetTileX + 6)
                            && (tileY < npcTileY - 1 || tileY > npcTileY + 1 || tileX < npcTileX - 1 || tileX > npcTileX + 1)
                            && Main.tile[tileX, tileY].active)
                        {
                            bool safeSpot = true;
                            if (Main.tile[tileX, tileY - 1].lava)
                            {
                                safeSpot = false;
                            }
                            if (safeSpot && Main.tileSolid[Main.tile[tileX, tileY].type] && !Collision.SolidTiles(tileX - 1, tileX + 1, tileY - 4, tileY - 1))
                            {
                                // Centers the NPC over the tile with its feet on the tile's top
                                // edge. Example: tile (50, 30), width 40 and height 60 give X 780
                                // and Y 420. ai[3] = -120 triggers the arrival effects next frame.
                                npc.position.X = tileX * 16 - npc.width / 2;
                                npc.position.Y = tileY * 16 - npc.height;
                                npc.netUpdate = true;
                                npc.ai[3] = -120f;
                                teleported = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (canDrown)
            {
                if (!npc.wet)
                {
                    npc.TargetClosest(true);
                    drownTimer = drownTimerMax;
                }
                if (npc.wet)
                {
                    drownTimer--;
                }
                if (npc.wet && drownTimer > drowningRisk)
                {
                    npc.TargetClosest(true);
                }
                else if (npc.wet && drownTimer <= drowningRisk)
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
            // tBored is 1, so two stopped frames in a row make the NPC bored. It drops its target,
            // is set to despawn soon, and skips spells and charges for bReset (50) frames.
            if (canGetBored)
            {
                if (!bored && npc.velocity.X == 0f)
                {
                    boredTimer++;
                    if (boredTimer > tBored)
                    {
                        boredResetT = 0;
                        // Drops the target and caps the despawn timer at 10, so a bored NPC
                        // disappears soon unless something keeps it alive.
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
                        bored = true;
                    }
                }
                if (bored)
                {
                    boredResetT++;
                    // boredResetT reads 1 on the frame boredom starts, so boredom ends on the 51st
                    // bored frame, when the counter passes 50.
                    if (boredResetT > bReset)
                    {
                        boredTimer = 0;
                        npc.TargetClosest(true);
                        bored = false;
                    }
                }
            }
        }
        /// <summary>
        /// Sorts an aim vector into five values of ai[2], where positive Y points down: 1 steep
        /// down, 5 steep up, 3 near level, 2 diagonal down, 4 diagonal up. Steep means |y| is more
        /// than twice |x|. Examples: (3, 10) gives 1, (10, 3) gives 3, and (4, -5) gives 4.
        /// </summary>
        private void SetAimDirection(float aimX, float aimY)
        {
            if (Math.Abs(aimY) > Math.Abs(aimX) * 2f)
            {
                if (aimY > 0f)
                {
                    npc.ai[2] = 1f;
                }
                else
                {
                    npc.ai[2] = 5f;
                }
            }
            else if (Math.Abs(aimX) > Math.Abs(aimY) * 2f)
            {
                npc.ai[2] = 3f;
            }
            else if (aimY > 0f)
            {
                npc.ai[2] = 2f;
            }
            else
            {
                npc.ai[2] = 4f;
            }
        }
        /// <summary>
        /// Sets velocity to the given speed straight at the target's center. The angle is measured
        /// from the target to the NPC, so both parts are negated. Example: a target 300 pixels
        /// directly right gives angle π, which gives velocity (speed, 0).
        /// </summary>
        private void DashAtTarget(double speed)
        {
            Vector2 center = new Vector2(npc.position.X + npc.width * 0.5f, npc.position.Y + npc.height / 2);
            float angle = (float)Math.Atan2(center.Y - (TargetPlayer.position.Y + TargetPlayer.height * 0.5f), center.X - (TargetPlayer.position.X + TargetPlayer.width * 0.5f));
            npc.velocity.X = (float)(Math.Cos(angle) * speed) * -1f;
            npc.velocity.Y = (float)(Math.Sin(angle) * speed) * -1f;
        }
        /// <summary>
        /// Spawns the named NPC at this NPC's center and tosses it upward at -8 with a sideways
        /// speed from -1.0 to 0.9. It also sets this NPC's ai[0] to a value from -59 to 20, and
        /// sends the spawn when netMode is not 1.
        /// </summary>
        private void SpawnMinion(string name)
        {
            int minion = NPC.NewNPC((int)npc.position.X + npc.width / 2, (int)npc.position.Y + npc.height / 2, name, 0);
            Main.npc[minion].velocity.Y = -8f;
            Main.npc[minion].velocity.X = Main.rand.Next(-10, 10) / 10f;
            npc.ai[0] = 20 - Main.rand.Next(80);
            if (Main.netMode != 1)
            {
                NetMessage.SendData(23, -1, -1, "", minion, 0f, 0f, 0f, 0);
            }
        }
        /// <summary>
        /// Aims from origin at the target's center, shifted by the spread and targetOffsetY. It
        /// fires only when the aim's X and the NPC's horizontal velocity share a sign, so with zero
        /// velocity nothing is cast. The aim is scaled to the given speed. Example: aim (300, 400)
        /// at speed 10 gives (6, 8). netUpdate is set whether or not a shot goes out.
        /// </summary>
        private bool CastSpell(Vector2 origin, float speed, float targetOffsetY, int spreadX, int spreadY, int damage, string projectileName, int timeLeft, int aiStyle)
        {
            Player target = TargetPlayer;
            float speedX = target.position.X + target.width * 0.5f - origin.X + spreadX;
            float speedY = target.position.Y + targetOffsetY + target.height * 0.5f - origin.Y + spreadY;
            bool cast = false;
            if (speedX < 0f && npc.velocity.X < 0f || speedX > 0f && npc.velocity.X > 0f)
            {
                float length = (float)Math.Sqrt(speedX * speedX + speedY * speedY);
                length = speed / length;
                speedX *= length;
                speedY *= length;
                // The projectile type comes from a name lookup in Config.projectileID. The given
                // timeLeft and aiStyle then overwrite the new projectile's own values.
                int projectile = Projectile.NewProjectile(origin.X, origin.Y, speedX, speedY, Config.projectileID[projectileName], damage, 0f, Main.myPlayer, null);
                Main.projectile[projectile].timeLeft = timeLeft;
                Main.projectile[projectile].aiStyle = aiStyle;
                Main.PlaySound(2, (int)npc.position.X, (int)npc.position.Y, 17);
                cast = true;
            }
            npc.netUpdate = true;
            return cast;
        }
        /// <summary>
        /// The death dust burst appears only when life is 0 or below, but the message is posted on
        /// every call.
        /// </summary>
        public void NPCLoot()
        {
            if (npc.life <= 0)
            {
                Dust.NewDust(npc.position, npc.width, npc.height, 52, 0.3f, 0.3f, 200, default(Color), 1f);
                Dust.NewDust(npc.position, npc.height, npc.width, 52, 0.2f, 0.2f, 200, default(Color), 3f);
                Dust.NewDust(npc.position, npc.width, npc.height, 52, 0.2f, 0.2f, 200, default(Color), 3f);
                Dust.NewDust(npc.position, npc.height, npc.width, 52, 0.2f, 0.2f, 200, default(Color), 3f);
                Dust.NewDust(npc.position, npc.height, npc.width, 52, 0.2f, 0.2f, 200, default(Color), 2f);
                Dust.NewDust(npc.position, npc.width, npc.height, 52, 0.2f, 0.2f, 200, default(Color), 4f);
                Dust.NewDust(npc.position, npc.height, npc.width, 52, 0.2f, 0.2f, 200, default(Color), 2f);
                Dust.NewDust(npc.position, npc.height, npc.width, 52, 0.2f, 0.2f, 200, default(Color), 2f);
                Dust.NewDust(npc.position, npc.height, npc.width, 52, 0.2f, 0.2f, 200, default(Color), 4f);
            }
            Main.NewText("You have vanquished your shadow...", 255, 255, 255);
        }
    }
}
