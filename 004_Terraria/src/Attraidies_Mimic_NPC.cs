/*
 * Drives a boss-style NPC through a cycle of timed attack phases, and handles its animation frame,
 * transparency and death dust. AI runs once per tick on the wrapped npc. It counts genericTimer up
 * toward phaseTime and runs one-time setup for the current attackPhase while phaseStarted is
 * false. It then applies per-tick movement and projectile fire paced by genericTimer2, and at the
 * end rolls a new random phase and clears the timers. Teleport is the move-with-dust helper that
 * phases 0 and 1 share. FindFrame reads the lookMode and velocity that AI leaves behind to pick
 * the sprite frame and facing, and NPCLoot bursts dust once life is at or below zero.
 */
using System;
using Microsoft.Xna.Framework;

namespace Terraria
{
    /// <summary>
    /// All phase state lives in private fields of the instance, so each wrapped NPC needs its own
    /// instance for its phases and timers to advance independently.
    /// </summary>
    public class Attraidies_Mimic_NPC
    {
        /// <summary>
        /// The NPC whose position, velocity, frame and alpha every method reads and writes. The
        /// parameterless constructor leaves it null, so it has to be assigned before AI, Teleport,
        /// FindFrame or NPCLoot run.
        /// </summary>
        public NPC npc;

        /// <summary>
        /// Starts in idle phase -1. The 400 set here is replaced by 120 on the first AI tick, so
        /// the idle phase lasts 120 ticks.
        /// </summary>
        public Attraidies_Mimic_NPC()
        {
            this.attackPhase = -1;
            this.phaseTime = 400;
        }

        public Attraidies_Mimic_NPC(NPC npc)
        {
            this.attackPhase = -1;
            this.phaseTime = 400;
            this.npc = npc;
        }


        /// <summary>
        /// Moves the NPC's top-left corner to (X, Y) and stops it, with 20 dust puffs at the old
        /// spot and 20 at the new one. Velocity is zeroed before the second loop, so the velocity
        /// terms there add nothing and the arrival dust gets only the random spread.
        /// </summary>
        public void Teleport(float X, float Y)
        {
            int dustIndex = 0;
            int num = 0;
            while (num < 20)
            {
                dustIndex = Dust.NewDust(new Vector2(this.npc.position.X, this.npc.position.Y), this.npc.width, this.npc.height, 0x36, (float) Main.rand.Next(-10, 10), (float) Main.rand.Next(-10, 10), 200, (Color) Color.White, 6f);
                Main.dust[dustIndex].noGravity = true;
                num++;
            }
            this.npc.position.X = X;
            this.npc.position.Y = Y;
            this.npc.velocity.X = 0f;
            this.npc.velocity.Y = 0f;
            int i = 0;
            while (i < 20)
            {
                dustIndex = Dust.NewDust(new Vector2(X, Y), this.npc.width, this.npc.height, 0x36, this.npc.velocity.X + ((float) Main.rand.Next(-10, 10)), this.npc.velocity.Y + ((float) Main.rand.Next(-10, 10)), 200, (Color) Color.White, 6f);
                Main.dust[dustIndex].noGravity = true;
                i++;
            }
        }

        public void AI()
        {
            this.npc.TargetClosest(true);
            // With no usable target (an index below 0, the 255 value, or a dead or inactive
            // player), the NPC is sent off to -1000, -1000 and timeLeft is set to 0. The rest of
            // the tick still runs.
            if (((this.npc.target < 0) || (this.npc.target == 0xff)) || (Main.player[this.npc.target].dead || !Main.player[this.npc.target].active))
            {
                this.Teleport(-1000f, -1000f);
                this.npc.timeLeft = 0;
            }
            // The center is taken before this tick's phase code moves the NPC, so it reflects the
            // position from the start of the tick.
            Vector2 center = new Vector2(this.npc.position.X + (this.npc.width / 2), this.npc.position.Y + (this.npc.height / 2));
            this.genericTimer++;
            // attackPhase changes only at the end of AI, so just one phase block runs per tick.
            // Idle phase -1 neither moves nor attacks; FindFrame only turns the sprite toward the
            // target.
            if (this.attackPhase == -1)
            {
                this.lookMode = 0;
                this.phaseTime = 120;
            }
            if (this.attackPhase == 0)
            {
                if (!this.phaseStarted)
                {
                    this.lookMode = 1;
                    this.phaseTime = 90;
                    // Appears 500 units to one side of the target, chosen by a coin flip, and 400
                    // units along +Y from it.
                    if (Main.rand.Next(2) == 0)
                    {
                        this.Teleport(Main.player[this.npc.target].position.X - 500f, Main.player[this.npc.target].position.Y + 400f);
                    }
                    else
                    {
                        this.Teleport(Main.player[this.npc.target].position.X + 500f, Main.player[this.npc.target].position.Y + 400f);
                    }
                    this.phaseStarted = true;
                }
                // Despite its name, playerOnLeft is true when the NPC is to the right of the
                // player, so the orb below gets a negative X speed and heads toward the player.
                bool playerOnLeft = false;
                if (this.npc.position.X < Main.player[this.npc.target].position.X)
                {
                    playerOnLeft = false;
                }
                // When both X positions are equal, playerOnLeft stays false and the orb goes right.
                if (this.npc.position.X > Main.player[this.npc.target].position.X)
                {
                    playerOnLeft = true;
                }
                this.genericTimer2++;
                // Vertical speed is forced to -7 on every tick of this phase, so the NPC climbs
                // steadily; X speed is not touched here.
                this.npc.velocity.Y = -7f;
                // Fires once per 15 ticks. Over the 90-tick phase genericTimer2 reaches 15, 30,
                // 45, 60, 75 and 90, giving six orbs.
                if (this.genericTimer2 == 15)
                {
                    if (playerOnLeft)
                    {
                        // The Y speed comes from integer division by 5, so it takes only whole
                        // values; for example a roll of 7 gives 1 and -7 gives -1.
                        Projectile.NewProjectile(center.X, center.Y, (float) ((-6 + Main.rand.Next(-1, 1))), (float) ((Main.rand.Next(-10, 10) / 5)), "Crazed Orb", 0x38, 0f, 0, null);
                    }
                    else
                    {
                        Projectile.NewProjectile(center.X, center.Y, (float) (6 + Main.rand.Next(-1, 1)), (float) ((Main.rand.Next(-10, 10) / 5)), "Crazed Orb", 0x38, 0f, 0, null);
                    }
                    this.genericTimer2 = 0;
                }
            }
            if (this.attackPhase == 1)
            {
                if (!this.phaseStarted)
                {
                    // Picks the ring attack (0) or the variant that fires nothing (1), but any
                    // active Energy Pulse projectile forces 0.
                    this.subPhase = Main.rand.Next(2);
                    int i = 0;
                    while (i < Main.projectile.Length)
                    {
                        if (Main.projectile[i].active && (Main.projectile[i].type == Config.projDefs.byName["Energy Pulse"].type))
                        {
                            this.subPhase = 0;
                            break;
                        }
                        i++;
                    }
                    this.lookMode = 0;
                    this.phaseTime = 60;
                    // Lands within 50 units of the target on each axis, shifted 300 units along
                    // -Y.
                    this.Teleport(Main.player[this.npc.target].position.X + ((float) Main.rand.Next(-50, 50)), (Main.player[this.npc.target].position.Y + ((float) Main.rand.Next(-50, 50))) - 300f);
                    this.phaseStarted = true;
                }
                this.genericTimer2++;
                // With a 60-tick phase this triggers once, when genericTimer2 reaches 50.
                if (this.genericTimer2 >= 50)
                {
                    // Halves the roll with integer division; for example 15 gives 7 and -15 gives
                    // -7.
                    int angleOffset = Main.rand.Next(-20, 20) / 2;
                    if (this.subPhase == 0)
                    {
                        int orb = 0;
                        while (orb < 9)
                        {
                            // Orb k (0..8) gets angle angleOffset + 81 * (k + 1), read as radians,
                            // so the first one is angleOffset + 81. Sin feeds X and cos feeds Y,
                            // giving every orb a speed of 1.
                            Projectile.NewProjectile(center.X, center.Y, (float) Math.Sin((double) (angleOffset + ((27 * (1 + orb)) * 3))), (float) Math.Cos((double) (angleOffset + ((27 * (1 + orb)) * 3))), "Shadow Orb", 50, 0f, 0, null);
                            orb++;
                        }
                        this.genericTimer2 = 0;
                    }
                    if (this.subPhase == 1)
                    {
                        // Setting the counter to -200 keeps it below 50 for the rest of the
                        // 60-tick phase, so nothing more fires.
                        this.genericTimer2 = -200;
                    }
                }
            }
            if (this.attackPhase == 2)
            {
                if (!this.phaseStarted)
                {
                    this.lookMode = 2;
                    this.phaseTime = 100;
                    // Places the NPC relative to the target with separate angle rolls for X and Y.
                    // Each axis offset is therefore within 600 units, but the point need not lie
                    // on a 600-unit circle. This move bypasses Teleport, so it spawns no dust.
                    this.npc.position.X = Main.player[this.npc.target].position.X + ((float) ((((600d * Math.Cos((double) (float) (Main.rand.Next(360) * 0.017453292519943295))) * 1.0) * -1.0) * 1.0));
                    this.npc.position.Y = Main.player[this.npc.target].position.Y + ((float) ((((600d * Math.Sin((double) (float) (Main.rand.Next(360) * 0.017453292519943295))) * 1.0) * -1.0) * 1.0));
                    Vector2 newCenter = new Vector2(this.npc.position.X + (this.npc.width * 0.5f), this.npc.position.Y + (this.npc.height / 2));
                    // Atan2 of the NPC center minus the target center points away from the target.
                    // Negating cos and sin below reverses that, so the NPC dashes toward the
                    // target at speed 16.
                    float angle = (float) Math.Atan2((double) ((newCenter.Y - (Main.player[this.npc.target].position.Y + (Main.player[this.npc.target].height * 0.5f))) * 1.0), (double) ((newCenter.X - (Main.player[this.npc.target].position.X + (Main.player[this.npc.target].width * 0.5f))) * 1.0));
                    this.npc.velocity.X = ((float) ((((Math.Cos((double) angle) * 16.0) * 1.0) * -1.0) * 1.0)) * 1f;
                    this.npc.velocity.Y = ((float) ((((Math.Sin((double) angle) * 16.0) * 1.0) * -1.0) * 1.0)) * 1f;
                    this.phaseStarted = true;
                }
                this.genericTimer2++;
                // Every 20 ticks a blast is aimed at the target's center with speed 0.5. In the
                // 100-tick phase genericTimer2 reaches 20, 40, 60, 80 and 100, giving five shots.
                if (this.genericTimer2 >= 20)
                {
                    float angle = (float) Math.Atan2((double) ((center.Y - (Main.player[this.npc.target].position.Y + (Main.player[this.npc.target].height * 0.5f))) * 1.0), (double) ((center.X - (Main.player[this.npc.target].position.X + (Main.player[this.npc.target].width * 0.5f))) * 1.0));
                    angle += Main.rand.Next(-50, 50) / 100;
                    Projectile.NewProjectile(center.X, center.Y, (float) ((Math.Cos((double) angle) * 0.5) * -1.0), (float) ((Math.Sin((double) angle) * 0.5) * -1.0), "Anti Matter Blast", 50, 0f, 0, null);
                    this.genericTimer2 = 0;
                }
            }
            if (this.attackPhase == 3)
            {
                if (!this.phaseStarted)
                {
                    this.lookMode = 2;
                    this.phaseTime = 180;
                    // Uses the same placement and aiming as phase 2, but with a dash speed of 14,
                    // no projectiles, and a 180-tick phase.
                    this.npc.position.X = Main.player[this.npc.target].position.X + (float) ((((600d * Math.Cos((double) (float) (Main.rand.Next(360) * 0.017453292519943295))) * 1.0) * -1.0) * 1.0);
                    this.npc.position.Y = Main.player[this.npc.target].position.Y + (float) ((((600d * Math.Sin((double) (float) (Main.rand.Next(360) * 0.017453292519943295))) * 1.0) * -1.0) * 1.0);
                    Vector2 newCenter = new Vector2(this.npc.position.X + (this.npc.width * 0.5f), this.npc.position.Y + (this.npc.height / 2));
                    float angle = (float) Math.Atan2((double) ((newCenter.Y - (Main.player[this.npc.target].position.Y + (Main.player[this.npc.target].height * 0.5f))) * 1.0), (double) ((newCenter.X - (Main.player[this.npc.target].position.X + (Main.player[this.npc.target].width * 0.5f))) * 1.0));
                    this.npc.velocity.X = ((float) ((((Math.Cos((double) angle) * 14.0) * 1.0) * -1.0) * 1.0)) * 1f;
                    this.npc.velocity.Y = ((float) ((((Math.Sin((double) angle) * 14.0) * 1.0) * -1.0) * 1.0)) * 1f;
                    this.phaseStarted = true;
                }
                this.genericTimer2++;
                // Velocity decays by 1% per tick. A dash speed of 14 falls to about 5.1 after 100
                // ticks and about 2.3 after 180.
                this.npc.velocity.X *= 0.99f;
                this.npc.velocity.Y *= 0.99f;
            }
            // Rolls the next phase with Main.rand.Next(4) and clears both timers and phaseStarted,
            // so the next tick runs that phase's setup. Phase -1 is entered only through the
            // constructors.
            if (this.genericTimer >= this.phaseTime)
            {
                this.attackPhase = Main.rand.Next(4);
                this.genericTimer = 0;
                this.genericTimer2 = 0;
                this.phaseStarted = false;
            }
        }

        /// <summary>
        /// Spawns one red dust particle carrying the NPC's velocity on each call. It then picks the
        /// frame from horizontal speed, steps alpha, and sets facing. The currentFrame argument is
        /// not read.
        /// </summary>
        public void FindFrame(int currentFrame)
        {
            int index = Dust.NewDust(new Vector2((float) this.npc.position.X, (float) this.npc.position.Y), this.npc.width, this.npc.height, 6, this.npc.velocity.X, this.npc.velocity.Y, 100, Color.Red, 1f);
            Main.dust[index].noGravity = true;
            int height = 1;
            // Texture sizes are read only when not running as a dedicated server; otherwise the
            // frame height stays 1.
            if (!Main.dedServ)
            {
                height = Main.npcTexture[this.npc.type].Height / Main.npcFrameCount[this.npc.type];
            }
            // Speed above +1.5 selects frame 1, below -1.5 frame 2, and anything between frame 0.
            // At exactly ±1.5 no branch matches, so frame.Y keeps its last value.
            if (this.npc.velocity.X > 1.5f)
            {
                this.npc.frame.Y = height;
            }
            if (this.npc.velocity.X < -1.5f)
            {
                this.npc.frame.Y = height * 2;
            }
            if ((this.npc.velocity.X > -1.5f) && (this.npc.velocity.X < 1.5f))
            {
                this.npc.frame.Y = 0;
            }
            // Alpha moves one step per call toward 4 when ShieldBroken is set and toward 100
            // otherwise; starting from 0, it takes 100 calls to reach 100.
            if (this.ShieldBroken)
            {
                if (this.npc.alpha > 4)
                {
                    this.npc.alpha--;
                }
                if (this.npc.alpha < 4)
                {
                    this.npc.alpha++;
                }
            }
            else
            {
                if (this.npc.alpha < 100)
                {
                    this.npc.alpha++;
                }
                if (this.npc.alpha > 100)
                {
                    this.npc.alpha--;
                }
            }
            // When both speed components are under 2 in magnitude, this overrides the frame chosen
            // above, so speeds between 1.5 and 2 still show frame 0. It also turns the sprite
            // toward the target. The three lookMode branches apply the same rule.
            if ((((this.lookMode == 0) && (this.npc.velocity.X > -2f)) && (this.npc.velocity.X < 2f)) && ((this.npc.velocity.Y > -2f) && (this.npc.velocity.Y < 2f)))
            {
                this.npc.frameCounter = 0.0;
                this.npc.frame.Y = 0;
                if (this.npc.position.X > Main.player[this.npc.target].position.X)
                {
                    this.npc.spriteDirection = -1;
                }
                else
                {
                    this.npc.spriteDirection = 1;
                }
            }
            if ((((this.lookMode == 1) && (this.npc.velocity.X > -2f)) && (this.npc.velocity.X < 2f)) && ((this.npc.velocity.Y > -2f) && (this.npc.velocity.Y < 2f)))
            {
                this.npc.frameCounter = 0.0;
                this.npc.frame.Y = 0;
                if (this.npc.position.X > Main.player[this.npc.target].position.X)
                {
                    this.npc.spriteDirection = -1;
                }
                else
                {
                    this.npc.spriteDirection = 1;
                }
            }
            if ((((this.lookMode == 2) && (this.npc.velocity.X > -2f)) && (this.npc.velocity.X < 2f)) && ((this.npc.velocity.Y > -2f) && (this.npc.velocity.Y < 2f)))
            {
                this.npc.frameCounter = 0.0;
                this.npc.frame.Y = 0;
                if (this.npc.position.X > Main.player[this.npc.target].position.X)
                {
                    this.npc.spriteDirection = -1;
                }
                else
                {
                    this.npc.spriteDirection = 1;
                }
            }
        }


        /// <summary>
        /// Set during phase setup (0 for idle and phase 1, 1 for phase 0, 2 for phases 2 and 3) and
        /// read only by FindFrame.
        /// </summary>
        private int lookMode;


        /// <summary>
        /// When life is at or below 0, runs 50 rounds of four large dust puffs (200 in all),
        /// alternating two dust types. Each puff's velocity is a doubled roll, so its components
        /// are even whole values.
        /// </summary>
        public void NPCLoot()
        {
            if (this.npc.life <= 0)
            {
                for (int i = 0; i < 50; i++)
                {
                    int index = Dust.NewDust(new Vector2((float) this.npc.position.X, (float) this.npc.position.Y), this.npc.width, this.npc.height, 0x36, (float) (Main.rand.Next(-20, 20) * 2), (float) (Main.rand.Next(-20, 20) * 2), 100, new Color(), 4f);
                    Main.dust[index].noGravity = true;
                    index = Dust.NewDust(new Vector2((float) this.npc.position.X, (float) this.npc.position.Y), this.npc.width, this.npc.height, 0x3e, (float) (Main.rand.Next(-20, 20) * 2), (float) (Main.rand.Next(-20, 20) * 2), 100, new Color(), 4f);
                    Main.dust[index].noGravity = true;
                    index = Dust.NewDust(new Vector2((float) this.npc.position.X, (float) this.npc.position.Y), this.npc.width, this.npc.height, 0x36, (float) (Main.rand.Next(-20, 20) * 2), (float) (Main.rand.Next(-20, 20) * 2), 100, new Color(), 4f);
                    Main.dust[index].noGravity = true;
                    index = Dust.NewDust(new Vector2((float) this.npc.position.X, (float) this.npc.position.Y), this.npc.width, this.npc.height, 0x3e, (float) (Main.rand.Next(-20, 20) * 2), (float) (Main.rand.Next(-20, 20) * 2), 100, new Color(), 4f);
                    Main.dust[index].noGravity = true;
                }
            }
        }

        /// <summary>
        /// Selects the alpha that FindFrame steps toward: 4 when set, 100 when not.
        /// </summary>
        private bool ShieldBroken;
        /// <summary>
        /// Phase 1 variant: 0 fires the nine-orb ring, 1 fires nothing.
        /// </summary>
        private int subPhase;
        /// <summary>
        /// Counts ticks in the current phase and is compared with phaseTime at the end of AI.
        /// </summary>
        private int genericTimer;
        /// <summary>
        /// Paces attacks within a phase; it is reset on each phase switch and after each volley.
        /// </summary>
        private int genericTimer2;
        /// <summary>
        /// False for the first tick of each phase, which triggers that phase's one-time setup.
        /// </summary>
        private bool phaseStarted;
        /// <summary>
        /// Holds -1 for the idle start, then 0 to 3 as rolled at each phase switch.
        /// </summary>
        private int attackPhase { get; set; }
        /// <summary>
        /// Phase length in ticks, set each tick in the idle phase and at setup in the others.
        /// </summary>
        private int phaseTime { get; set; }
    }
}
