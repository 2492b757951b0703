/*
 * Checks the 009 mod's on-screen prompts and pad handling for talking NPCs, signs, chests, the
 * inventory cursor, the main menu and hint icons. Texts collects the quoted string of every text
 * draw in the frame, so each test reads which prompt buttons were shown and in what order. Each
 * test boots on a default file and places its objects through Hosted.Do. A "pad -" step between
 * presses releases the buttons, so the next press counts as new.
 */
using System.Linq;
using Terraria;
using XInputMod;
using Xunit;
using static Mod009;

public class InterfaceTests
{
  private static string[] Texts()
  {
    // Split('"')[1] takes the first quoted part, so each text draw must hold its string in double
    // quotes.
    return Config.mainInstance.spriteBatch.Drawn.Where(d => d.StartsWith("text ")).Select(d => d.Split('"')[1]).ToArray();
  }

  [Fact]
  public void InteractSpeaksAndTheChatButtonsPressCloseShopAndOther()
  {
    DefaultFile();
    Start();
    Hosted.Do("townnpc 22 1630 810 Guide", "frame");
    // A town NPC near the player shows a single Speak prompt.
    Assert.Equal(new[] { "Speak" }, Texts());
    Hosted.Do("pad DPadUp", "frame");
    // Interact opens the chat with the NPC at index 0. The number in the text counts how many
    // times it has spoken.
    Assert.Equal((0, "Guide: hello (1)"), (Me.talkNPC, Main.npcChatText));
    Assert.Equal(new[] { "Other", "Shop", "Close" }, Texts());
    Hosted.Do("pad X", "frame");
    // X asks for more, raising the count to 2.
    Assert.Equal("Guide: hello (2)", Main.npcChatText);
    Hosted.Do("pad A", "frame");
    // A opens the shop of NPC type 22 together with the inventory.
    Assert.True(Main.npcShop == 22 && Main.playerInventory);
    Hosted.Do("pad -", "frame", "pad Back", "frame", "pad -", "frame", "pad B", "frame");
    // Back closes the inventory, then B ends the chat and empties its text.
    Assert.Equal((-1, ""), (Me.talkNPC, Main.npcChatText));
  }

  [Fact]
  public void ASignShowsItsTextAndEditsAndCloses()
  {
    DefaultFile();
    Start();
    // An unused slot comes before the sign by the player.
    Hosted.Do("sign 10 10 Far away", "sign 100 50 Hello there");
    // Slot 0 is left null, so finding the near sign at index 1 means null slots are skipped.
    Main.sign[0] = null;
    Hosted.Do("frame");
    Assert.Equal(new[] { "View Text" }, Texts());
    Hosted.Do("pad DPadUp", "frame");
    // Interact copies sign 1's text into the chat text.
    Assert.Equal((1, "Hello there"), (Me.sign, Main.npcChatText));
    Hosted.Do("pad X", "frame");
    Assert.True(Main.editSign);
    // X starts editing and offers Close and Save. A second X saves the chat text into the sign and
    // stops editing.
    Assert.Equal(new[] { "Close", "Save" }, Texts());
    Main.npcChatText = "Changed";
    Hosted.Do("pad -", "frame", "pad X", "frame");
    Assert.Equal(("Changed", false), (Main.sign[1].text, Main.editSign));
    Hosted.Do("pad B", "frame");
    // B closes the sign, setting it to -1.
    Assert.Equal(-1, Me.sign);
  }

  [Fact]
  public void AChestOpensWithTheInventoryAndSaysWhenEmpty()
  {
    DefaultFile();
    Start();
    // An unused slot comes before the chest by the player.
    Hosted.Do("chest 10 10", "chest 99 49");
    // Slot 0 is left null, as with the signs above.
    Main.chest[0] = null;
    Hosted.Do("frame");
    // The "(Empty)" suffix shows while the chest holds no item, and putting a sword in it removes
    // the suffix.
    Assert.Equal(new[] { "Open Chest (Empty)" }, Texts());
    Main.chest[1].item[3].SetDefaults("Wooden Sword");
    Hosted.Do("frame");
    Assert.Equal(new[] { "Open Chest" }, Texts());
    Hosted.Do("pad DPadUp", "frame");
    // Interact opens the inventory on chest 1 at x 99 and swaps the prompts for Accept and Close.
    Assert.True(Main.playerInventory && Me.chest == 1 && Me.chestX == 99);
    Assert.Equal(new[] { "Accept", "Close" }, Texts());
  }

  [Fact]
  public void InventoryCursorClicksRepeatFasterAndRecipesScroll()
  {
    DefaultFile();
    Start();
    // Five recipes give the right stick something to scroll. Holding the stick five frames gets
    // the cursor accelerating.
    Hosted.Do("recipes 5", "pad Start", "frame", "pad LS=1,0", "frames 5");
    float x0 = XInput.menuMouseX;
    Hosted.Do("frame");
    float x1 = XInput.menuMouseX;
    Hosted.Do("frame");
    Assert.True(XInput.menuMouseX - x1 > x1 - x0);
    Hosted.Do("pad A", "frame");
    Assert.True(Main.mouseLeft);
    var clicks = new System.Collections.Generic.List<int>();
    // Holding X for 60 frames repeats right clicks. The gaps between clicks shrink over time but
    // always stay above one frame.
    for (int f = 0; f < 60; f++)
    {
      Hosted.Do("pad X", "frame");
      if (Main.mouseRight) clicks.Add(f);
    }
    var gaps = clicks.Zip(clicks.Skip(1), (a, b) => b - a).ToArray();
    Assert.True(gaps.Length >= 3 && gaps.First() > gaps.Last() && gaps.All(g => g > 1));
    Hosted.Do("pad RS=0,-1", "frames 15");
    // Pushing the right stick down moves focus to a later recipe.
    Assert.True(Main.focusRecipe >= 1);
    Hosted.Do("pad Back", "frame");
    Assert.False(Main.playerInventory);
  }

  [Fact]
  public void PausedInTheInventoryTheCursorRunsFromPostDraw()
  {
    DefaultFile();
    Start();
    // With the game paused in the inventory, the A press is handled only when ModWorld's PostDraw
    // runs. Calling it directly turns it into a left click.
    Hosted.Do("pad Start", "frame", "pause on", "pad A");
    Config.RunGlobal("ModWorld", "PostDraw", new Microsoft.Xna.Framework.Graphics.SpriteBatch());
    Assert.True(Main.mouseLeft);
  }

  [Fact]
  public void MainMenuMovesSelectsGoesBackClicksAndRestoresTheDefaultFile()
  {
    DefaultFile("Jump=B");
    Start();
    Assert.Equal(1, Hosted.MenuFocus("menu 0 3"));
    Assert.Equal(2, Hosted.MenuFocus("pad LS=0,-1", "menu 0 3"));
    // With 3 entries, down from 2 wraps to 0, and up from 0 wraps back to 2.
    Assert.Equal(0, Hosted.MenuFocus("pad -", "menu 0 3", "pad LS=0,-1", "menu 0 3"));
    Assert.Equal(2, Hosted.MenuFocus("pad LS=0,1", "menu 0 3"));
    Hosted.Do("pad A", "menu 0 3");
    Assert.Equal(2, Config.mainInstance.selectedMenu);
    Hosted.Do("pad B", "menu 0 3");
    Assert.Equal(-1, Config.mainInstance.selectedMenu);
    Hosted.Do("pad -", "menu 1 4", "pad B", "menu 1 4");
    // On menu type 1 with 4 entries, B selects entry 3 instead of -1.
    Assert.Equal(3, Config.mainInstance.selectedMenu);
    Hosted.Do("pad RT=1", "menu 1 4");
    // The right trigger acts as a left click in the menu.
    Assert.True(Main.mouseLeft);

    // Y asks to restore the default file, and A confirms. This rewrites Jump from B back to A and
    // logs a message.
    Hosted.Do("pad Y", "menu 1 4");
    Assert.Contains("Yes", Texts());
    Hosted.Do("pad A", "menu 1 4");
    Assert.Equal("A", XInputConfig.GetString("Controls", "Jump", ""));
    Assert.Contains(Host.Output, l => l.EndsWith("message: Config file has been defaulted."));
  }


  [Fact]
  public void HintIconsCycleWithAFadeInTheChosenStyle()
  {
    DefaultFile();
    Start();
    Hosted.Do("chest 99 49", "frame");
    // Interact is bound to DPad_Up (control 1): Xbox icons are the lower row of the button sheet.
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.StartsWith("draw ControllerButtons") && d.Contains("from (15,15) color {R:255 G:255 B:255 A:255}"));
    // Turning on UsePS3Icons moves the source to the upper row of the same column.
    XInput.Settings[Setting.UsePS3Icons] = "True";
    Hosted.Do("frame");
    Assert.Contains(Config.mainInstance.spriteBatch.Drawn, d => d.Contains("from (15,0)"));

    // Inventory is bound to Back and Start: after the cycle delay the second fades in as the first fades out.
    Hosted.Do("pad Start", "frame", "pad -", "frames 200");
    // Inventory has one alpha per bound button. After the delay the second alpha is above 0 and
    // above the first.
    float[] alphas = XInput.ControlDisplayAlphas[GameControl.Inventory];
    Assert.True(alphas[1] > 0f && alphas[1] > alphas[0]);
  }

  [Fact]
  public void TheModsLogoReplacesTheGamesUntilThePadIsPutDown()
  {
    DefaultFile();
    Start();
    // While a pad is in use, the game's logo texture is swapped for a blank one and the mod draws
    // its own Logo at (400,85).
    Assert.Equal("blankLogo", Main.logoTexture.Name);
    Hosted.Do("menu 0 3");
    Assert.StartsWith("draw Logo at (400,85)", Config.mainInstance.spriteBatch.Drawn[0]);
    Hosted.Do("nopad", "key A", "menu 0 3");
    // Putting the pad down and pressing a key brings back the game's logo.
    Assert.Equal("Logo", Main.logoTexture.Name);
  }
}
