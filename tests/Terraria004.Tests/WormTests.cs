/*
 * Checks the worm enemies, whose head spawns a chain of parts in consecutive NPC slots. Each part
 * stores the slot of the part ahead of it in ai[1]. Tests cover the chain's order, that the head
 * chases the player while the parts keep their spacing, that a dead head or a missing leader ends
 * the chain with its gore, and the wyvern head's debuff. Each test starts from
 * Content004Tests.Start for a fresh world.
 */
using System;
using System.Linq;
using Terraria;
using Xunit;

public class WormTests
{
  private static int Type(string name)
  {
    return Config.npcDefs.byName[name].type;
  }

  [Fact]
  public void EachHeadMakesItsWholeChainInOrder()
  {
    foreach (string worm in new[] { "MechaDragon", "Shadow Dragon", "Jungle Wyvern" })
    {
      Content004Tests.Start();
      Hosted.Do("spawn 1900 700 " + worm + " Head", "frame");
      NPC[] chain = Main.npc.Where(n => n.active).ToArray();
      Assert.Equal(23, chain.Length);
      Assert.Equal(Type(worm + " Head"), chain[0].type);
      // Of the 23 parts, the head comes first, then Body, Body and Legs. Skip(20) leaves the last
      // three, which are Body 2, Body 3 and Tail.
      Assert.Equal(new[] { Type(worm + " Body"), Type(worm + " Body"), Type(worm + " Legs") }, chain.Skip(1).Take(3).Select(n => n.type));
      Assert.Equal(new[] { Type(worm + " Body 2"), Type(worm + " Body 3"), Type(worm + " Tail") }, chain.Skip(20).Select(n => n.type));
      // Each part's leader is the slot just before it, so the chain is spawned from head to tail.
      Assert.All(chain.Skip(1), n => Assert.Equal(n.whoAmI - 1, (int)n.ai[1]));
    }
  }

  [Fact]
  public void TheHeadChasesThePlayerAndThePartsFollowInALine()
  {
    Content004Tests.Start();
    Hosted.Do("spawn 1900 700 MechaDragon Head", "frames 60");
    NPC[] chain = Main.npc.Where(n => n.active).ToArray();
    Player me = Main.player[Main.myPlayer];
    // After 60 frames the head is within 300 - 60 = 240 pixels of the player horizontally.
    Assert.True(Math.Abs(chain[0].Center.X - me.Center.X) < 300f - 60f);
    for (int i = 1; i < 10; i++)
    {
      // Each part sits one own width, within half a pixel, from the part ahead of it.
      Assert.InRange(Microsoft.Xna.Framework.Vector2.Distance(chain[i].Center, chain[i - 1].Center), chain[i].width - 0.5f, chain[i].width + 0.5f);
    }
  }

  [Fact]
  public void KillingTheHeadEndsTheChainWithItsLoot()
  {
    Content004Tests.Start();
    Hosted.Do("spawn 1900 700 MechaDragon Head", "frames 5");
    string[] death = Hosted.Do("killnpc 0", "frame");
    Assert.DoesNotContain(Main.npc, n => n.active);
    // Each of the fourteen plain bodies leaves four pieces of debris.
    Assert.True(death.Single(l => l.Contains("gore")).Split("gore").Length - 1 >= 4 * 14);
  }

  [Fact]
  public void APartWhoseLeaderIsGoneDiesAndDropsItsGore()
  {
    Content004Tests.Start();
    Hosted.Do("spawn 1900 700 Dark Knight", "spawn 1900 700 Hellkite Dragon Body 2", "spawn 1900 700 Lich King Serpent Body", "spawn 1900 700 MechaDragon Tail", "frame");
    // Slot 3 holds the MechaDragon Tail. Pointing its leader at slot 0, the Dark Knight, makes
    // that kill orphan it as well.
    Main.npc[3].ai[1] = 0;
    Assert.Equal(4, Main.npc.Count(n => n.active));
    string[] death = Hosted.Do("killnpc 0", "frame");
    Assert.DoesNotContain(Main.npc, n => n.active);
    Assert.Contains(death, l => l.Contains("gore Hellkite Dragon Body Gore 2, gore Lich King Serpent Body Gore, gore Lich King Serpent Body Gore"));
  }

  [Fact]
  public void TheWyvernHeadsHitsAddItsDebuffs()
  {
    Content004Tests.Start();
    Hosted.Do("spawn 1900 700 Jungle Wyvern Head", "frame", "seed 1", "npchit 0");
    Assert.Contains(Config.buffDefs.ID["Crippled"], Main.player[0].buffType);
  }
}
