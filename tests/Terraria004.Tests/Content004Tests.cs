/*
 * Tests the 004 Terraria content through the hosted game. It covers spawn odds that depend on
 * world flags, zones, town NPCs, depth and column; enemy AI that casts, charges, teleports, shoots
 * and drains; player spells that steer and burst; enemy fireballs; and a damage bonus on vanilla
 * projectiles. Start gives each test a fresh world and is shared with the worm tests.
 */
using System.Linq;
using Terraria;
using Xunit;

public class Content004Tests
{
  private static Player Me { get { return Main.player[Main.myPlayer]; } }

  /// <summary>
  /// ModWorld keeps superHardmode and Slayed in statics, so they are cleared before every hosting.
  /// Otherwise a previous test's hardmode or kill list would change the spawn odds.
  /// </summary>
  public static void Start()
  {
    ModWorld.superHardmode = false;
    ModWorld.Slayed.Clear();
    Hosted.Start("004_Terraria", typeof(ModWorld));
  }

  /// <summary>
  /// Runs spawncheck the given number of times and expects exactly one output line. The allowed
  /// count is the third word from the end of that line.
  /// </summary>
  private static int Allowed(string npc, int times = 400)
  {
    string line = Hosted.Do("spawncheck " + times + " " + npc).Single();
    return int.Parse(line.Split(' ')[line.Split(' ').Length - 3]);
  }

  private static Projectile[] Active(string name)
  {
    return Main.projectile.Where(p => p.active && p.name == name).ToArray();
  }

  [Fact]
  public void SpawnRulesAnswerFromTheWorldAndThePlayer()
  {
    Start();
    // Positions are pixels at 16 per tile, so 8000 4000 is column 500, row 250. That row lies
    // between the surface, which ends at row 200, and the rock layer at row 300.
    Hosted.Do("move 8000 4000");
    Assert.Equal(0, Allowed("Dark Knight"));
    Hosted.Do("world superhard on");
    Assert.InRange(Allowed("Dark Knight"), 5, 45);
    Hosted.Do("world night on");
    Assert.InRange(Allowed("Dark Knight"), 40, 100);
    Hosted.Do("zone jungle on");
    Assert.Equal(0, Allowed("Dark Knight"));
    // With jungle off, two town NPCs alone still keep the knight away. The bat also stays out at
    // row 250 but spawns at row 437, after the move to 7000.
    Hosted.Do("zone jungle off", "townnpcs 2");
    Assert.Equal(0, Allowed("Dark Knight"));
    Assert.Equal(0, Allowed("Vampire Bat"));
    Hosted.Do("move 8000 7000");
    Assert.InRange(Allowed("Vampire Bat"), 10, 50);
  }

  [Fact]
  public void SpawnRulesMeasureThePlayersDepthAndPlaceInTiles()
  {
    // The world's surface ends at row 200 and its rock layer starts at row 300; row 125 is surface, row 250 between.
    Start();
    Hosted.Do("world superhard on", "world night", "move 8000 2000");
    Assert.InRange(Allowed("Dark Cloud", 30000), 1, 30);
    Hosted.Do("world day", "zone jungle on");
    Assert.Equal(0, Allowed("Dark Blood Knight"));
    Hosted.Do("zone dungeon on");
    Assert.Equal(0, Allowed("Man Hunter"));
    Hosted.Do("world superhard off", "world hardmode on", "zone dungeon off", "move 8000 4000");
    Assert.Equal(0, Allowed("Tonberry", 3000));
    // 5600 / 16 = row 350, below the rock line at 300, where the Tonberry starts to spawn; at row
    // 250 it did not.
    Hosted.Do("move 8000 5600");
    Assert.InRange(Allowed("Tonberry", 3000), 1, 40);
    // Columns 400 to 600 are the middle of the world, where the knight does not come.
    Hosted.Do("world superhard on", "world bloodmoon on", "zone jungle off", "move 8000 9000");
    // 8000 / 16 = column 500, inside the middle band of 400 to 600. The move to 3000 gives column
    // 187, outside the band.
    Assert.Equal(0, Allowed("Great Red Knight of the Abyss", 7000));
    Hosted.Do("move 3000 2000");
    Assert.InRange(Allowed("Great Red Knight of the Abyss", 20000), 1, 30);
  }

  [Fact]
  public void ACasterTargetsAndCastsItsSpellAtThePlayer()
  {
    Start();
    Hosted.Do("move 8000 4000", "spawn 8150 4040 Dark Knight", "frames 41");
    Projectile spell = Active("Enemy Spell Abyss Storm Wave").Single();
    Assert.Equal(0, Main.npc[0].target);
    // The knight was spawned at 8150, right of the player at 8000, so a spell aimed at the player
    // flies left.
    Assert.True(spell.velocity.X < 0f && spell.damage == 90);
  }

  [Fact]
  public void AWalkerChargesItsHitsAddBuffsAndItDropsItsGore()
  {
    Start();
    Hosted.Do("move 8000 4000", "spawn 8150 4040 Red Knight of Artorias", "frames 60");
    Assert.True(Main.npc[0].position.X < 8100f && Main.npc[0].velocity.X < 0f);
    string[] death = Hosted.Do("killnpc 0", "frame");
    Assert.Contains(death, l => l.Contains("gore Red Knight Gore 1"));
    // The kill freed slot 0, so the bat spawned next takes it and npchit 0 uses the bat. Seed 2
    // makes the first hit add no buff, and the second hit fills the first three buff slots.
    Hosted.Do("spawn 8150 4040 Vampire Bat", "frame", "seed 2", "npchit 0");
    Assert.Equal((0, 90), (Me.buffType[0], Me.statLife));
    Hosted.Do("npchit 0");
    Assert.Equal(new[] { Config.buffDefs.ID["Slowed Life Regeneration"], 30, 20 }, Me.buffType.Take(3));
  }

  [Fact]
  public void AStuckWalkerTeleportsToTheFirstGroundBelowTheRowItTries()
  {
    Start();
    Hosted.Do("move 8000 4000");
    for (int x = 470; x <= 530; x++) Hosted.Do("tile " + x + " 240 1", "tile " + x + " 262 1");
    Hosted.Do("seed 1", "spawn 8200 4040 Red Knight of Artorias", "frames 60");
    // Blocks span columns 470 to 530 at rows 240 and 262 around the spawn column 512. The walker
    // lands with its bottom on top of row 240: 240 * 16 - height.
    Assert.Equal(240 * 16 - Main.npc[0].height, Main.npc[0].position.Y);
  }

  [Fact]
  public void TheMimicsChargeShootsAndTheNecromancersDrainKills()
  {
    Start();
    Hosted.Do("move 8000 4000", "spawn 8200 4040 Attraidies Mimic", "frames 3000");
    Assert.Contains(Host.Output, l => l.Contains("Anti Matter Blast of player"));
    Start();
    Hosted.Do("move 8000 4000", "spawn 8200 4040 Hydris Necromancer", "frames 3000");
    Assert.True(Me.dead && Me.statLife == 0);
  }

  [Fact]
  public void APlayerSpellSteersWhileHeldAndItsBurstMakesEachIcicleOrBoltOnce()
  {
    Start();
    Hosted.Do("mouse 600 200", "channel on", "shoot 1610 820 2 0 Spell Ice 1 Ball", "frames 3");
    Projectile ball = Active("Spell Ice 1 Ball").Single();
    Assert.True(ball.velocity.X > 2f && ball.velocity.Y < 0f);
    Hosted.Do("channel off", "killproj Spell Ice 1 Ball");
    Assert.Single(Active("Spell Ice 1 Icicle"));
    Hosted.Do("shoot 1610 820 2 0 Spell Ice 4 Ball", "killproj Spell Ice 4 Ball", "shoot 1610 820 2 0 Spell Lightning 1 Ball", "killproj Spell Lightning 1 Ball");
    Assert.Equal((4, 1), (Active("Spell Ice 4 Icicle").Length, Active("Spell Lightning 1 Bolt").Length));
  }

  [Fact]
  public void AnEnemyFireballEndsOnAWall()
  {
    Start();
    Hosted.Do("shoot 1610 820 6 0 Enemy Spell Blaze Ball", "frames 30");
    // Assert.Single returns the surviving ball, and killing it stops it from being counted after
    // the second shot. At 6 px a frame for 30 frames, the ball moves from 1610 to 1790, which
    // crosses the tile at column 110 (1760 to 1776) on row 51 (820 / 16).
    Assert.Single(Active("Enemy Spell Blaze Ball")).Kill();
    Hosted.Do("tile 110 51 1", "shoot 1610 820 6 0 Enemy Spell Blaze Ball", "frames 30");
    Assert.Empty(Active("Enemy Spell Blaze Ball"));
  }

  [Fact]
  public void VanillaLasersAndFireGet30MoreDamage()
  {
    Start();
    Hosted.Do("shoot 0 0 1 0 Eye Laser", "shoot 0 0 1 0 Death Laser", "shoot 0 0 1 0 Eye Fire", "shoot 0 0 1 0 Bullet");
    // The unchanged Bullet shows the base damage of 10, so each laser or fire shot reads 10 + 30 =
    // 40.
    Assert.Equal(new[] { 40, 40, 40, 10 }, Main.projectile.Take(4).Select(p => p.damage));
  }
}
