/*
 * Connects the game's mod callback classes to the static XInput class, so that controller input,
 * rumble and controller graphics are handled from the game's own update and draw hooks. Most hooks
 * first check XInput.IsClient and call CheckInit. They then do controller work when
 * IsUsingController is set and call ShowCursor otherwise. The draw hooks end the caller's sprite
 * batch, restart it with point-clamp sampling for controller graphics, then restart it with
 * default settings so the game can keep drawing. ModGeneric steers main-menu focus from the stick
 * and buttons and keeps the selection in static fields between frames, while ModPlayer updates the
 * controller, aim and rumble for the local player only.
 */
using Terraria;
using System.Collections.Generic;
using System;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ExtensionMethods;

namespace XInputMod
{
	/// <summary>
	/// An on-screen prompt that pairs a control icon with a line of text, drawn inside a stretched
	/// three-part frame.
	/// </summary>
	public class XInputContext
	{
		public GameControl Icons;
		public string Text = "";
		/// <summary>
		/// Text colour; the two-argument constructor leaves it white.
		/// </summary>
		public Color color = Color.White;

		public XInputContext(GameControl _icons, string _text)
		{
			Text = _text;
			Icons = _icons;
		}

		public XInputContext(GameControl _icons, string _text, Color _color)
		{
			Text = _text;
			Icons = _icons;
			color = _color;
		}
		
		/// <summary>
		/// Draws a three-slice frame from XInput.contextBackground. The source pieces are 32-wide,
		/// 96-tall columns at x 0, 32 and 64, and the two destination caps are 16 wide. The middle
		/// is drawRect.Width minus 32, so the three parts fill the width exactly. For a width of
		/// 200, the left cap is at X, the middle is 168 wide at X+16, and the right cap is at
		/// X+184. The sprite batch must already be begun, and it is left begun for the caller.
		/// </summary>
		public void Draw(SpriteBatch sb,  Rectangle drawRect)
		{
			int imgSize = 32;

			int X_width = 32;
			int Y_width = 32;

			Rectangle pieceLeft = new Rectangle(0,0,X_width,Y_width*3);
			Rectangle pieceMiddle = new Rectangle(X_width,0,X_width,Y_width*3);
			Rectangle pieceRight = new Rectangle(X_width*2,0,X_width,Y_width*3);

			float capSize = 16;
			float middleSize = drawRect.Width-(imgSize);

			//draw frame
			Rectangle drawLeft = new Rectangle(drawRect.X,drawRect.Y,(int)capSize,drawRect.Height);
			Rectangle drawMiddle = new Rectangle(drawRect.X+(int)(capSize),drawRect.Y,(int)middleSize,drawRect.Height);
			Rectangle drawRight = new Rectangle(drawRect.X+(int)middleSize+(int)capSize,drawRect.Y,(int)capSize,drawRect.Height);

			sb.Draw(XInput.contextBackground, drawLeft, pieceLeft, Color.White);
			sb.Draw(XInput.contextBackground, drawMiddle, pieceMiddle, Color.White);
			sb.Draw(XInput.contextBackground, drawRight, pieceRight, Color.White);

			//draw text
			Vector2 textSize = Main.fontItemStack.MeasureString(Text);
			// The 32x32 icon sits just after the left cap and 8 px below the top (32 × 0.25). The
			// text starts 8 px right of the icon and is centred vertically on drawRect.
			Rectangle iconDrawRect = new Rectangle(drawRect.X+(int)(capSize*1f), drawRect.Y+(int)(imgSize*0.25f), imgSize, imgSize);
			Vector2 textPosition = new Vector2(iconDrawRect.Right+8, drawRect.Y + (drawRect.Height/2-textSize.Y/2));

			//Draw message
			sb.End();
			sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.DepthRead, RasterizerState.CullNone);
			XInput.DrawGameControl(sb, Icons, iconDrawRect);

			sb.End();
			sb.Begin();
			sb.DrawString(Main.fontItemStack, Text, textPosition, color);

		}
	}

	public class Global_Item
	{
		public Global_Item(Item item)
		{

		}

		public void UseItemEffect(Player player, Rectangle rectangle)
		{
			
		}

		/// <summary>
		/// Sets soft rumble to full when the local player hits an NPC; hits by other players are
		/// ignored.
		/// </summary>
		public void DamageNPC(Player myPlayer, NPC npc, ref int damage, ref float knockback)
		{
			if (XInput.IsClient && myPlayer.whoAmi == Main.myPlayer)
			{
				XInput.SoftRumble = 1f;
			}
		}

		/// <summary>
		/// Same full soft rumble for the local player's PvP hits.
		/// </summary>
		public void DamagePVP(Player myPlayer, ref int damage, Player enemyPlayer)
		{
			if (XInput.IsClient && myPlayer.whoAmi == Main.myPlayer)
			{
				XInput.SoftRumble = 1f;
			}
		}
	}

	public class ModWorld
	{
		/// <summary>
		/// Four diagonal one-pixel offsets; DrawStringShadowed draws the shadow copy at each one
		/// before the main text, which gives the text a thin outline.
		/// </summary>
		static readonly Vector2[] shadowOffset = new Vector2[] {
			new Vector2(-1,-1),
			new Vector2(1,-1),
			new Vector2(-1,1),
			new Vector2(1,1)
		};

		public static Dictionary<GameControl,Rectangle> ControlRects = new Dictionary<GameControl, Rectangle>();
		public static Dictionary<GameControl,bool> ControlDraws = new Dictionary<GameControl, bool>();

		public void OnSetup()
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();
			}
		}

		public void Initialize(int modId)
		{

		}

		public void UpdateWorld()
		{

		}

		public static void DrawStringShadowed(SpriteBatch sb, SpriteFont font, string text, Vector2 pos, Color color, Color colorShadow, Vector2 origin = new Vector2(), float scale = 1f, SpriteEffects effects = SpriteEffects.None)
		{	
			for (int i = 0; i < shadowOffset.Length; i++)
			{
				sb.DrawString(font, text, new Vector2(pos.X + shadowOffset[i].X, pos.Y + shadowOffset[i].Y), colorShadow, 0f, origin, scale, effects, 0f);
			}

			// The main text is drawn last so it sits on top of the four shadow copies.
			sb.DrawString(font, text, pos, color, 0f, origin, scale, effects, 0f);
		}

		/// <summary>
		/// Draws the controller hotbar only while the inventory is closed. It returns true on every
		/// path, so the game's own hotbar drawing still runs.
		/// </summary>
		public bool PreDrawHotbarInventory(SpriteBatch sb)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();

				if (XInput.IsUsingController && !Main.playerInventory)
				{
					sb.End();
					sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.DepthRead, RasterizerState.CullNone);
					XInput.DrawHotBar(sb);
					sb.End();
					sb.Begin();
				}
				else
				{
					XInput.ShowCursor();
				}

				return true;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Counterpart of PreDrawHotbarInventory that draws the controller inventory buttons only
		/// while the inventory is open; it also returns true on every path.
		/// </summary>
		public bool PreDrawInventorySlots(SpriteBatch sb)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();

				if (XInput.IsUsingController && Main.playerInventory)
				{
					sb.End();
					sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.DepthRead, RasterizerState.CullNone);
					XInput.DrawInventoryButtons(sb);
					sb.End();
					sb.Begin();
				}
				else
				{
					XInput.ShowCursor();
				}

				return true;
			}
			else
			{
				return true;
			}
		}

		
		/// <summary>
		/// When the inventory is open and the game is paused, this draw hook also runs the
		/// controller update, using a fixed step of 0.016666 (one sixtieth), as the warning text
		/// explains. Controller overlays and contexts are drawn on every controller frame.
		/// </summary>
		public void PostDraw(SpriteBatch sb)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();

				if (XInput.IsUsingController)
				{
					if (Main.playerInventory && Main.gamePaused)
					{
						XInput.UpdateController(false, false);
						XInput.UpdateControlDisplays(0.016666f);
						sb.DrawString(Main.fontMouseText, "Warning: Autopause is on. This mod updates with draw methods instead of update methods with autopause on, so there are MANY issues!", new Vector2(0, 0), Color.Red);
						XInput.MenuMouse(true);
					}
					XInput.Draw(sb);
					XInput.DrawContexts(sb);
				}
				else
				{
					XInput.ShowCursor();
				}
				
			}
		}

		/// <summary>
		/// Returning false hides the game's inventory title while a controller is in use.
		/// </summary>
		public bool PreDrawInventoryTitle(SpriteBatch sb)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();

				if (XInput.IsUsingController)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Returning false likewise hides the hotbar lock while a controller is in use.
		/// </summary>
		public bool PreDrawHotbarLock(SpriteBatch sb)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();

				if (XInput.IsUsingController)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
	}

	public class ModGeneric
	{
		/// <summary>
		/// Menu focus state that persists between frames. OldMenuSelection gives the direction of
		/// the last move, and oldMenuType detects a change of menu screen.
		/// </summary>
		public static int CurrentMenuSelection = 1;
		public static int OldMenuSelection = 1;
		public static int oldMenuType = 0;
		
		public void OnLoad()
		{
			XInput.BlankLogo();
		}
		public void SaveDefaultSettings()
		{

		}

		/// <summary>
		/// Returns false when the controller has handled the menu this frame, and true to let the
		/// game's normal menu handling run (no controller, not a client, or an exception in the
		/// outer block). While MainMenuDeleteConfigMode is on, focus is cleared to -1 and the menu
		/// is frozen. Accept then writes the default config file, and Cancel only leaves the mode.
		/// </summary>
		public bool OverrideMenuSelection(int previousFocus, int choicesAmt, Main main)
		{
			if (XInput.IsClient)
			{
				try
				{
					XInput.CheckInit();
					XInput.UpdateController(false, false);

					if (XInput.IsUsingController)
					{
						try
						{
							XInput.BlankLogo();

							if (!XInput.MainMenuDeleteConfigMode)
							{
								if (XInput.GetControl(GameControl.MainMenuDeleteConfig, true))
								{
									XInput.MainMenuDeleteConfigMode = true;
								}

								//Menu control
								if (previousFocus != -1)
								{
									CurrentMenuSelection = previousFocus;
								}

								if (oldMenuType != Main.menuMode)
								{
									CurrentMenuSelection = 0;
								}

								//checks to skip items
								CheckMenuSkip();

								//Move down menu
								if ((XInput.GetStick(GameControlStick.MainMenuMoveSelection, false).Y < -0.5f) && !(XInput.GetStick(GameControlStick.MainMenuMoveSelection, true).Y < -0.5f))
								{
									if (CurrentMenuSelection < choicesAmt - 1)
									{
										CurrentMenuSelection++;
										Terraria.Main.soundMenuTick.Play();
									}
									else
									{
										CurrentMenuSelection = 0;
										Terraria.Main.soundMenuTick.Play();
									}
								}

								//Move up menu
								if ((XInput.GetStick(GameControlStick.MainMenuMoveSelection, false).Y > 0.5f) && !(XInput.GetStick(GameControlStick.MainMenuMoveSelection, true).Y > 0.5f))
								{
									if (CurrentMenuSelection > 0)
									{
										CurrentMenuSelection--;
										Terraria.Main.soundMenuTick.Play();
									}
									else
									{
										CurrentMenuSelection = choicesAmt - 1;
										Terraria.Main.soundMenuTick.Play();
									}
								}

								//Menu nav
								if (XInput.GetControl(GameControl.MenuAccept, true))
								{
									main.selectedMenu = CurrentMenuSelection;
									Terraria.Main.soundMenuOpen.Play();
								}
								// Cancel selects the last entry (choicesAmt - 1) and resets focus
								// to 0. It is ignored on menu mode 0.
								if (XInput.GetControl(GameControl.MenuCancel, true) && Main.menuMode != 0)
								{
									main.selectedMenu = choicesAmt - 1;
									Terraria.Main.soundMenuClose.Play();
									CurrentMenuSelection = 0;
								}
								if (XInput.GetControl(GameControl.MenuAcceptAlt, true))
								{
									main.selectedMenu2 = CurrentMenuSelection;
								}

								XInput.MenuMouse(false);

								// Writes the focus back to the game and records this frame's
								// selection and menu mode for the next frame's skip direction and
								// menu-change check.
								main.focusMenu = CurrentMenuSelection;
								OldMenuSelection = CurrentMenuSelection;
								oldMenuType = Main.menuMode;
							}
							else
							{
								main.focusMenu = -1;

								if (XInput.GetControl(GameControl.MenuAccept, true))
								{
									Config.messages.Add("Config file has been defaulted.");
									XInputConfig.SaveDefaultFile();
									XInput.MainMenuDeleteConfigMode = false;
								}
								else if (XInput.GetControl(GameControl.MenuCancel, true))
								{
									XInput.MainMenuDeleteConfigMode = false;
								}

								XInput.MenuMouse(false);
							}
						}
						catch (Exception e)
						{
							Terraria.Main.NewText("ERROR: "+e.Message, 255, 0, 0);
						}

						return false;
					}
					else
					{
						XInput.ShowCursor();

						//in case other visual mods come on and override it
						if (Terraria.Main.logoTexture != XInput.defaultLogo)
						{
							Terraria.Main.logoTexture = XInput.defaultLogo;
						}

						if (Terraria.Main.logo2Texture != XInput.defaultLogo2)
						{
							Terraria.Main.logo2Texture = XInput.defaultLogo2;
						}

						if (Terraria.Main.logo3Texture != XInput.defaultLogo3)
						{
							Terraria.Main.logo3Texture = XInput.defaultLogo3;
						}

						return true;
					}
				}
				catch (Exception e)
				{
					Terraria.Main.NewText("ModGeneric.OverrideMenuSelection(int previousFocus, int choicesAmt, Main main) {} --> ERROR: \"" + e.Message + "\"", 255, 0, 0);
					return true;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// If the current index is in the current menu's skip list, it steps one place in the
		/// direction of the last move and checks again, so a run of skipped entries is passed over.
		/// Because GetMenuSkips returns only {-1}, no index ever matches.
		/// </summary>
		public static void CheckMenuSkip()
		{
			if (GetMenuSkips(Main.menuMode).Length > CurrentMenuSelection)
			{
				List<int> skipList = new List<int>();
				int[] skips = GetMenuSkips(Main.menuMode);
				
				for (int i = 0; i < skips.Length; i++)
				{
					skipList.Add(skips[i]);
				}

				if (skipList.Contains(CurrentMenuSelection))
				{
					SkipOverItem();
					CheckMenuSkip();
				}
			}
		}

		/// <summary>
		/// Moves one step further in the direction of travel; if the old and current selections are
		/// equal, nothing changes.
		/// </summary>
		public static void SkipOverItem()
		{
			if (OldMenuSelection < CurrentMenuSelection)
			{
				CurrentMenuSelection++;
			}
			else if (OldMenuSelection > CurrentMenuSelection)
			{
				CurrentMenuSelection--;
			}
		}

		/// <summary>
		/// Returns the same one-element array {-1} for every menu id.
		/// </summary>
		public static int[] GetMenuSkips(int menu)
		{
			int[] skips = {-1};
			return skips;
		}

		public static void ResetMenu()
		{

		}

		/// <summary>
		/// Draws the custom logo and context prompts over the menu when a controller is in use.
		/// </summary>
		public void PostDrawMenu(Main main, SpriteBatch sb)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();

				if (XInput.IsUsingController)
				{
					XInput.DrawCustomLogo(sb);
					XInput.DrawContexts(sb);
				}
				else
				{
					XInput.ShowCursor();
				}
			}
		}
	}

	public class ModPlayer
	{
		/// <summary>
		/// Runs for each player update, but controller work is done only for the local player's
		/// entry. Each step has its own try block, so a failure in one is reported in chat and does
		/// not stop the later steps. MenuMouse runs only while the inventory is open.
		/// </summary>
		public void PreUpdatePlayer(Player player)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();
				XInput.UpdateController(false, false);

				if (XInput.IsUsingController)
				{
					if (player == Terraria.Main.player[Terraria.Main.myPlayer])
					{
						try
						{
							XInput.Update();
						}
						catch (Exception e)
						{
							Main.NewText("Error in XInput.Update() -> '" + e.Message + "' [Please report!]", 255, 0, 0);
						}

						try
						{
							XInput.UpdateAim();
						}
						catch (Exception e)
						{
							Main.NewText("Error in XInput.UpdateAim() -> " + e.Message + "' [Please report!]", 255, 0, 0);
						}

						try
						{
							XInput.UpdateControlDisplays(0.016666f);
						}
						catch (Exception e)
						{
							Main.NewText("Error in XInput.UpdateControlDisplays() -> " + e.Message + "' [Please report!]", 255, 0, 0);
						}

						if (Main.playerInventory)
						{
							try
							{
								XInput.MenuMouse(true);
							}
							catch (Exception e)
							{
								Main.NewText("Error in XInput.MenuMouse() -> " + e.Message + "' [Please report!]", 255, 0, 0);
							}
						}
					}
				}
				else
				{
					XInput.ShowCursor();
				}
			}
		}

		/// <summary>
		/// Sets rumble on the local player's hits that will actually deal damage. Damage is passed
		/// to MapRange with the range 10–40 for hard rumble and 0–20 for soft rumble, both onto
		/// 0–1.
		/// </summary>
		public void BeforeHurt(Player P, ref bool letHurt, ref bool playSound, ref bool genGore, ref int damage, ref int hitDirection, bool pvp, bool quiet, ref string deathText, ref bool crit, ref float critMultiplier)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();
				XInput.UpdateController(false, false);

				if (XInput.IsUsingController)
				{
					if (P.whoAmi == Terraria.Main.myPlayer)
					{
						try
						{
							if (letHurt && damage > 0)
							{
								XInput.HardRumble = XInput.MapRange(damage,10,40,0,1);
								XInput.SoftRumble = XInput.MapRange(damage,0,20,0,1);
							}
						}
						catch (Exception e)
						{
							Main.NewText("Error in Player.BeforeHurt() -> '" + e.Message + "' [Please report!]", 255, 0, 0);
						}
					}
				}
				else
				{
					XInput.ShowCursor();
				}
			}
		}

		/// <summary>
		/// Stops both rumbles when the local player dies. It returns true on every path, so the
		/// death goes ahead.
		/// </summary>
		public bool PreKill(Player P, double Damage, int hitDirection, bool pvp, string deathText)
		{
			if (XInput.IsClient)
			{
				XInput.CheckInit();
				XInput.UpdateController(false, false);

				if (XInput.IsUsingController)
				{
					if (P.whoAmi == Terraria.Main.myPlayer)
					{
						try
						{
							XInput.HardRumble = 0;
							XInput.SoftRumble = 0;
						}
						catch (Exception e)
						{
							Main.NewText("Error in Player.PreKill() -> '" + e.Message + "' [Please report!]", 255, 0, 0);
						}
					}
				}
				else
				{
					XInput.ShowCursor();
				}

				return true;
			}
			else
			{
				return true;
			}
		}
	}
}
