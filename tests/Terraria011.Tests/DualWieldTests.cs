/*
 * Checks the 011 mod's dual wielding, where the item at index 9 is used as an off hand beside
 * whatever the main hand uses. Start boots the host, clears the static KillingOffhand flag, and
 * equips a pistol at index 0 and a gun at index 9. Each projectile carries a Global_Projectile
 * hook first in its subClasses, and that hook's offhand flag records which hand made it. The tests
 * follow that flag through firing, projectile AI, death, network messages and drawing.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Terraria;
using Xunit;

public class DualWieldTests
{
  private static Player Me { get { return Main.player[Main.myPlayer]; } }

  private static void Start()
  {
    Hosted.Start("011_Terraria", typeof(ModPlayer));
    // Static fields outlive each test in the same process, so the flag is reset before every run.
    Global_Projectile.KillingOffhand = false;
    Hosted.Do("item 0 Flintlock Pistol", "item 9 Space Gun");
  }

  private static Global_Projectile Hook(Projectile p)
  {
    // Relies on the mod's hook being the first subclass. Test hooks such as Spy are added after
    // it.
    return (Global_Projectile)p.subClasses[0];
  }

  private static Projectile[] Active()
  {
    return Main.projectile.Where(p => p.active).ToArray();
  }

  [Fact]
  public void OffHandUsesSlot10BesideTheMainHand()
  {
    Start();
    Item ammo = new Item();
    Me.inventory[44] = ammo;
    Hosted.Do("left down", "right down", "frame");
    ModPlayer.DWSet dw = ModPlayer.GetSet(Me);
    // After one frame the player shows the pistol's animation 16 and crit 4, while the off hand
    // keeps its own animation of 19 in its DWSet.
    Assert.Equal((0, 16, 4), (Me.selectedItem, Me.itemAnimation, Me.meleeCrit));
    Assert.Equal(19, dw.itemAnimation);
    // The ammo slot still holds the very same Item object after both hands fire.
    Assert.Same(ammo, Me.inventory[44]);
    // The first active projectile is the off-hand Green Laser and the second is the main-hand
    // Bullet.
    Assert.Equal(new[] { true, false }, Active().Select(p => Hook(p).offhand));
    Assert.Equal(new[] { "Green Laser", "Bullet" }, Active().Select(p => p.name));
  }

  [Fact]
  public void AnEmptyMainHandIsEmptiedAgainAndTheInterfaceBlocks()
  {
    Start();
    Hosted.Do("select 1", "right down", "frame");
    // With an empty main slot only the off hand fires. The slot is left empty and NoMain is
    // cleared again afterwards.
    Assert.Equal(0, Me.inventory[1].type);
    Assert.False(ModPlayer.GetSet(Me).NoMain);
    Assert.Single(Active());
    Start();
    // A second Start resets the scene; with the interface open, the right press fires nothing.
    Hosted.Do("interface on", "right down", "frame");
    Assert.Empty(Active());
  }

  [Fact]
  public void OffHandProjectilesRunWithTheOffHandStateAndMarkWhatTheyMakeAsTheyDie()
  {
    Start();
    Hosted.Do("right down", "frame", "right up");
    Projectile off = Active()[0];
    bool sawOffHand = false;
    // Spy runs in PreAI after the mod's hook, so it sees the selected slot as it stands while an
    // off-hand projectile updates.
    off.subClasses.Add(new Spy(() => sawOffHand = Me.selectedItem == ModPlayer.OffhandSlot));
    Hosted.Do("frame");
    Assert.True(sawOffHand);
    // The main slot is selected again once the update is over.
    Assert.Equal(0, Me.selectedItem);

    // Projectiles spawned between PreKill and PostKill are marked off-hand. Those spawned after
    // PostKill are not.
    off.RunMethod("PreKill");
    int made = Projectile.NewProjectile(0, 0, 0, 0, 1, 1, 0, 0);
    off.RunMethod("PostKill");
    int after = Projectile.NewProjectile(0, 0, 0, 0, 1, 1, 0, 0);
    Assert.True(Hook(Main.projectile[made]).offhand);
    Assert.False(Hook(Main.projectile[after]).offhand);
  }

  // A script hook that looks at the owner during the projectile's AI.
  public class Spy
  {
    private readonly Action seen;
    public Spy(Action seen) { this.seen = seen; }
    /// <summary>
    /// Called through the projectile's script hooks during its AI.
    /// </summary>
    public void PreAI() { seen(); }
  }

  [Fact]
  public void ClientSendsServerRelaysOtherClientApplies()
  {
    Start();
    Hosted.Do("netmode 1", "right down", "frame");
    // In client mode, one press sends two mod messages: type 1, then type 2.
    Assert.Equal(new[] { "mod 0 message 1 [0 1]", "mod 0 message 2 [0]" }, NetMessage.sent.Select(m => m.ToString()));
    Hosted.Do("netmode 2", "deliver");
    // Delivering as the server leaves the count of sent messages at two.
    Assert.Equal(2, NetMessage.sent.Count);
    // Both values are cleared so the client delivery below can be seen setting them again.
    ModPlayer.press[0] = false;
    Hook(Main.projectile[0]).offhand = false;
    Hosted.Do("netmode 1", "deliver");
    Assert.True(ModPlayer.press[0]);
    Assert.True(Hook(Main.projectile[0]).offhand);
  }

  [Fact]
  public void PreDrawDrawsTheOffHandItemTurnedWithAnOverlay()
  {
    Start();
    Me.inventory[9].color = Color.Red;
    Hosted.Do("right down", "frame");
    // Keeps only draws of the gun's texture Item_3: the turned item first, then its colour
    // overlay.
    string[] drawn = Config.mainInstance.spriteBatch.Drawn.Where(d => d.StartsWith("draw Item_3")).ToArray();
    Assert.Equal(2, drawn.Length);
    Assert.Contains("origin (-10,16)", drawn[0]);
    // Facing right with normal gravity draws with origin (-10,16) and no flip.
    Assert.EndsWith(" None", drawn[0]);
    Assert.Contains("color {R:255 G:0 B:0 A:255}", drawn[1]);
    Me.direction = -1;
    ModPlayer.GetSet(Me).direction = -1;
    Me.gravDir = -1f;
    // A fresh batch makes Drawn[0] the first draw of this PreDraw call.
    Config.mainInstance.spriteBatch = new Microsoft.Xna.Framework.Graphics.SpriteBatch();
    Config.RunGlobal("ModPlayer", "PreDraw", Me, Config.mainInstance.spriteBatch, false);
    // Facing left and upside down moves the origin to (42,16) and flips both ways.
    Assert.EndsWith("origin (42,16) scale 1 FlipHorizontally, FlipVertically", Config.mainInstance.spriteBatch.Drawn[0]);
  }
}
