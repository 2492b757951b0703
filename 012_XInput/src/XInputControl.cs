/*
 * Maps one gamepad (player one) onto Terraria's mouse fields and player control flags, and draws
 * cursor and button-hint textures driven by that pad. All state is static and shared. Update runs
 * each focused frame: it reads the pad, writes player controls and Main.mouseX/Y according to
 * currentCursorState, clamps the cursor, then copies controller into oldController so the next
 * frame can tell new presses from held ones. MenuMouse does the same for menus and the inventory,
 * using an accelerated virtual mouse. Draw and DrawButtons read the same fields, and most entry
 * points call CheckInit first so textures load lazily.
 */
using System;
using System.Collections.Generic;
using Terraria;
using ExtensionMethods;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace XInput
{
	public class XInputControl
	{
		public static float elapsedSeconds 			= 0f;
		public static List<string> DebugLog 		= new List<string>();
		public static bool ENABLE_DEBUG 			= false;
		/// <summary>
		/// Stays true until Init finishes every texture lookup. CheckInit, GetTexture and
		/// GetSourceTextureDimensions test it before touching textures.
		/// </summary>
		public static bool NeedsInit					= true;
		public static Queue<string> Debug 			= new Queue<string>();
		
		//Cursor State and Positioning
		public static CursorState currentCursorState	= CursorState.Hidden;
		/// <summary>
		/// The mode chosen with the right stick while in Queue mode. It becomes current once the
		/// stick is released, and it picks which CursorModeTexture Draw shows.
		/// </summary>
		public static CursorState queuedCursorState		= CursorState.Hidden;
		/// <summary>
		/// Holds last frame's queuedCursorState, so the tick sound plays only when the selection
		/// changes.
		/// </summary>
		public static CursorState oldQueuedCursorState	= CursorState.Hidden;
		public static CursorState oldCursorState		= CursorState.Hidden;
		/// <summary>
		/// The mode saved when a right-stick click enters Queue; a second click restores it.
		/// </summary>
		public static CursorState previousCursorState	= CursorState.Hidden;
		/// <summary>
		/// ToggleCursorMode counts up to this value and then wraps to Hidden, so toggling never
		/// reaches an enum member ordered after it.
		/// </summary>
		public const CursorState cursorStateMax			= CursorState.Precise;
		
		//Queued Cursor State
		public static float queueFadeInc 				= 1.25f;
		public static float queueFadeDec 				= 0.75f;
		public static float queueAlpha 					= 0.0f;
		
		//XNA GamePad Support
		public static GamePadState controller 			= GamePad.GetState(PlayerIndex.One, GamePadDeadZone.Circular);
		public static GamePadState oldController 		= GamePad.GetState(PlayerIndex.One, GamePadDeadZone.Circular);
		
		//Mouse Textures
		public static Texture2D mouseTextureDefault;
		public static Texture2D mouseTextureHidden;
		public static Texture2D mouseTexturePrecise;
		public static Texture2D mouseTextureAim;
		public static Texture2D mouseTextureFree;
		public static Texture2D CursorModeTexture_Queue;
		public static Texture2D CursorModeTexture_Free;
		public static Texture2D CursorModeTexture_Precise;
		public static Texture2D CursorModeTexture_Aim;
		public static Texture2D CursorModeTexture_Hidden;
		
		//Static vector2 origins
		public static readonly Vector2 Origin_MouseTextureFree 		= new Vector2(8, 8);
		public static readonly Vector2 Origin_CursorModeTexture 	= new Vector2(101, 128);
		public static readonly Vector2 Origin_MouseTexturePrecise	= new Vector2(32, 32);
		
		//guide button textures
		public static Texture2D textureA;
		public static Texture2D textureB;
		public static Texture2D textureX;
		public static Texture2D textureY;
		public static Texture2D textureLB;
		public static Texture2D textureRB;
		public static Texture2D textureLT;
		public static Texture2D textureRT;
		public static Texture2D textureStart;
		public static Texture2D textureBack;
		public static Texture2D textureLS;
		public static Texture2D textureRS;
		public static int xboxButtonScale				= 8;
		
		//Other XNA Mouse Vars;
		public static float menuMouseX 					= 0.0f;
		public static float menuMouseY 					= 0.0f;
		public static float smoothMenuMouseX 			= 0.0f;
		public static float smoothMenuMouseY 			= 0.0f;
		public static float oldMenuMouseX				= 0.0f;
		public static float oldMenuMouseY 				= 0.0f;
		public static bool hideMouse 					= false;
		/// <summary>
		/// Grows by 0.1 per frame while the stick is held, is clamped to [1, 20] (or [1, 10] in the
		/// inventory), and resets to 1 when the stick is released.
		/// </summary>
		public static float menuCursorAccel 			= 0f;
		public static float aimAccel 					= 0.0f;
		/// <summary>
		/// aimX and aimY are the in-game cursor in screen pixels, copied into Main.mouseX/Y by the
		/// Precise, Hidden and Free modes.
		/// </summary>
		public static float aimX 						= 0.0f;
		public static float aimY 						= 0.0f;
		/// <summary>
		/// angle is the stick direction for Aim mode, taken as Atan2(x, -y). Stick down gives 0,
		/// right gives π/2 and up gives π, which matches UpdateAim placing the cursor at (sin, cos)
		/// around the player.
		/// </summary>
		public static float angle 						= 0.0f;
		public static float smoothAngle 				= 0.0f;
		public static float oldAngle 					= 0.0f;
		public static float drawAngle 					= 0.0f;
		public static float smoothAimX					= 0.0f;
		public static float smoothAimY 					= 0.0f;
		public static float oldAimX 					= 0.0f;
		public static float oldAimY 					= 0.0f;
		/// <summary>
		/// UpdateGunAim sets these from the shot, and Draw uses them for useStyle 5 items.
		/// </summary>
		public static Vector2 itemAim_Position			= Vector2.Zero;
		public static float itemAim_Rotation			= 0.0f;
		//slot indexes
		public const int siX 	= 0;
		public const int siY 	= 1;
		public const int siB 	= 2;
		public const int siLB	= 3;
		public const int siRB 	= 4;
		
		
		//Terraria Accessors
		public static Player MyPlayer
		{
			get
			{
				// If the lookup throws, a red chat line is shown and a new Player is returned, so
				// writes made through it in that case are not kept in Main.player.
				try{ 
					return Main.player[Main.myPlayer]; 
				} 
				catch {
					Main.NewText("Player Not Loaded: XInputControl.queueAlpha", 255, 0, 0);
					return new Player(false);
				}
			}
			set
			{
				Main.player[Main.myPlayer] = value;
			}
		}
		
		/// <summary>
		/// Textures are looked up by name in Config.goreID. A missing name throws here, before
		/// NeedsInit is cleared, so the next CheckInit tries again.
		/// </summary>
		public static void Init()
		{
			//mouse icon textures
			mouseTextureDefault					= Main.cursorTexture;
			
			mouseTextureHidden					= Main.goreTexture[Config.goreID["mouseHidden"]];
			mouseTexturePrecise					= Main.goreTexture[Config.goreID["mousePrecise"]];
			mouseTextureAim						= Main.goreTexture[Config.goreID["mouseAim"]];
			mouseTextureFree					= Main.goreTexture[Config.goreID["CursorFree"]];
			CursorModeTexture_Queue				= Main.goreTexture[Config.goreID["CursorQueue_Queue"]];
			CursorModeTexture_Free				= Main.goreTexture[Config.goreID["CursorQueue_Free"]];
			CursorModeTexture_Precise			= Main.goreTexture[Config.goreID["CursorQueue_Precise"]];
			CursorModeTexture_Hidden			= Main.goreTexture[Config.goreID["CursorQueue_Hidden"]];
			CursorModeTexture_Aim				= Main.goreTexture[Config.goreID["CursorQueue_Directional"]];
			
			//xbox button textures
			textureA							= Main.goreTexture[Config.goreID["xbcA"]];
			textureB							= Main.goreTexture[Config.goreID["xbcB"]];
			textureX							= Main.goreTexture[Config.goreID["xbcX"]];
			textureY							= Main.goreTexture[Config.goreID["xbcY"]];
			textureLB							= Main.goreTexture[Config.goreID["xbcLB"]];
			textureRB							= Main.goreTexture[Config.goreID["xbcRB"]];
			textureLT							= Main.goreTexture[Config.goreID["xbcLT"]];
			textureRT							= Main.goreTexture[Config.goreID["xbcRT"]];
			textureStart						= Main.goreTexture[Config.goreID["xbcStart"]];
			textureBack							= Main.goreTexture[Config.goreID["xbcBack"]];
			textureLS							= Main.goreTexture[Config.goreID["xbcLS"]];
			textureRS							= Main.goreTexture[Config.goreID["xbcRS"]];
			
			// Both snapshots are taken together, so buttons already held at Init do not count as
			// new presses on the first Update.
			controller							= GamePad.GetState(PlayerIndex.One, GamePadDeadZone.IndependentAxes);
			oldController						= GamePad.GetState(PlayerIndex.One, GamePadDeadZone.IndependentAxes);
			NeedsInit							= false;
		}
		
		/// <summary>
		/// Builds Config.tileInterface with three item slots in a column at x = 0, spaced 48 pixels
		/// apart (y = 0, 48, 96).
		/// </summary>
		public static void LoadCustomGUI()
		{
			CheckInit();
			Config.tileInterface 				= new InterfaceObj(new XInputButtonMenu(), 7, 0);
			Config.tileInterface.display		= true;
			Config.tileInterface.AddItemSlot(0,0);
			Config.tileInterface.AddItemSlot(0,48);
			Config.tileInterface.AddItemSlot(0,96);
		}
			
		/// <summary>
		/// Moves negative angles into [0, 2π) by adding 2π. If the two angles are π or more apart,
		/// both are shifted by π so the lerp follows the short arc, and π is then taken off again.
		/// Example: a = 0.1, b = -0.283 becomes b = 6.0; the gap of 5.9 ≥ π shifts them to 3.24 and
		/// 2.86; the lerp at 0.75 gives 2.955, and subtracting π gives -0.187, which is 75% of the
		/// way along the 0.383 short arc.
		/// </summary>
		public static float LerpAngle(float a, float b, float t)
		{
			a = a < 0? a + MathHelper.TwoPi : a;
			b = b < 0? b + MathHelper.TwoPi : b;
			if(Math.Abs(a - b) >= Math.PI)
			{
				a = a > MathHelper.Pi ? a - MathHelper.Pi : a + MathHelper.Pi;
				b = b > MathHelper.Pi ? b - MathHelper.Pi : b + MathHelper.Pi;
				return MathHelper.Lerp(a, b, t) - MathHelper.Pi;
			}
			return MathHelper.Lerp(a, b, t);
		}
		
		/// <summary> Toggles the current cursor state of the game. </summary>
		public static void ToggleCursorMode()
		{
			CheckInit();
			//this is for switching from Hidden -> Aim -> Precise
			//such that it doesn't change to Queue cursormode
			if(currentCursorState < cursorStateMax)
				currentCursorState++;
			else if(currentCursorState >= cursorStateMax)
				currentCursorState = CursorState.Hidden;
		}
		
		/// <summary>
		/// Draw_InventoryMenu and Draw_Menu only make sure the textures are loaded; they draw
		/// nothing.
		/// </summary>
		public static void Draw_InventoryMenu(SpriteBatch sb)
		{
			CheckInit();
			
		}
		
		public static void Draw_Menu(SpriteBatch sb)
		{
			CheckInit();
		}
		
		/// <summary> Draws stuffz. </summary>
		/// <param name="sb"> SpriteBatch. </param>
		public static void Draw(SpriteBatch sb)
		{
			CheckInit();
			// Nothing is drawn while the inventory is open, and that includes the Queue overlay.
			if(!(Main.playerInventory))
			{
				if(currentCursorState == CursorState.Aim)
				{
					// The origin is the left edge at half height, so the aim texture pivots on its
					// start and points along its +x axis.
					Vector2 mouseOrigin = new Vector2(0, mouseTextureAim.Height / 2);
					// The player's centre in world coordinates, minus screenPosition, gives its
					// screen position.
					Vector2 aimStartingPosition = new Vector2(MyPlayer.position.X + (MyPlayer.width / 2) - Main.screenPosition.X, MyPlayer.position.Y + (MyPlayer.height / 2) - Main.screenPosition.Y);
					SpriteEffects effects = SpriteEffects.None;
					// useStyle 5 items draw at the position and rotation UpdateGunAim computed
					// from the shot. Other items draw from the player's centre using smoothAngle.
					if(MyPlayer.inventory[MyPlayer.selectedItem].useStyle == 5)
					{
						sb.Draw(mouseTextureAim, itemAim_Position, mouseTextureAim.SourceRect(), Main.cursorColor * 0.5f, itemAim_Rotation, mouseOrigin, 1.0f, effects, 0f);
					}
					else
					{
						var angle		= (float)Math.Sin(smoothAngle);
						var radius 		= (float)Math.Cos(smoothAngle);
						// Turns the sin/cos convention (0 = down) into a sprite rotation.
						// smoothAngle 0 gives Atan2(0, -1) - π/2 = π/2, pointing down; smoothAngle
						// π/2 gives Atan2(1, 0) - π/2 = 0, pointing right.
						var drawAngle 	= MathHelper.WrapAngle((float)Math.Atan2(angle, -radius) - MathHelper.PiOver2);
						sb.Draw(mouseTextureAim, aimStartingPosition, mouseTextureAim.SourceRect(), Main.cursorColor * 0.5f, drawAngle, mouseOrigin, 1.0f, effects, 0);
					}
				}	
				else if(currentCursorState == CursorState.Precise)
				{
					MyPlayer.showItemIcon = true;
					// Snaps the aim point to the 16-pixel tile grid in world space, then converts
					// it back to screen space. Example: screenPosition.X 100 and smoothAimX 50
					// give 150 / 16 * 16 = 144, and 144 - 100 = 44.
					Vector2 textureOrigin = new Vector2((int)((int)(Main.screenPosition.X + smoothAimX) / 16 * 16 - Main.screenPosition.X), (int)((int)(Main.screenPosition.Y + smoothAimY) / 16 * 16 - Main.screenPosition.Y));
					Vector2 cursorPosition = new Vector2(aimX, aimY);
					sb.Draw(mouseTexturePrecise, textureOrigin, mouseTexturePrecise.SourceRect(), Main.cursorColor * 0.5f, 0f, Origin_MouseTexturePrecise, 1.0f, SpriteEffects.None, 0.05f);
					sb.Draw(mouseTextureFree, cursorPosition, mouseTextureFree.SourceRect(), Main.cursorColor, 0f, Origin_MouseTextureFree, 1.0f, SpriteEffects.None, 0f);
				}	
				else if(currentCursorState == CursorState.Free)
				{
					Vector2 cursorPosition = new Vector2(Main.mouseX, Main.mouseY);
					sb.Draw(mouseTextureFree, cursorPosition, mouseTextureFree.SourceRect(), Main.cursorColor, 0f, Origin_MouseTextureFree, 1.0f, SpriteEffects.None, 0f);
				}
				// 0.05 is the floor that Update clamps queueAlpha to. The overlay therefore
				// vanishes once a fade-out multiply drops the value below that floor, and it is
				// drawn at half screen width and three quarters of the height.
				if(queueAlpha > 0.05f)
				{
					Vector2 origin 			= Origin_CursorModeTexture;
					Rectangle textureSize 	= CursorModeTexture_Queue.SourceRect();
					Vector2 position 		= new Vector2(Main.screenWidth / 2, Main.screenHeight * 0.75f);
					Texture2D texture 		= CursorModeTexture_Queue;
					if(queuedCursorState 	== CursorState.Queue) 					texture = CursorModeTexture_Queue;
					else if(queuedCursorState == CursorState.Free) 					texture = CursorModeTexture_Free;
					else if(queuedCursorState == CursorState.Hidden) 				texture = CursorModeTexture_Hidden;
					else if(queuedCursorState == CursorState.Aim) 					texture = CursorModeTexture_Aim;
					else if(queuedCursorState == CursorState.Precise) 				texture = CursorModeTexture_Precise;
					sb.Draw(texture, position, textureSize, Color.White * queueAlpha, 0f, origin, 1.0f, SpriteEffects.None, 0);
				}
			}
		}
		
		/// <summary>
		/// Draws over hotbar slots 0 to 9. The try surrounds the whole loop, so an exception in one
		/// slot skips the slots after it for that frame.
		/// </summary>
		public static void DrawButtons(SpriteBatch sb)
		{
			CheckInit();
			try
			{
				for(int i = 0; i < 10; i++)
				{
					DrawButton(sb, i);
				}
			}
			catch{} 
		}
		
		/// <summary>
		/// True only for slots 0 to 4; slots 5 to 9 get no icon.
		/// </summary>
		public static bool IsCustomButton(int i)
		{
			CheckInit();
			if(i == siX || i == siY || i == siB || i == siLB || i == siRB)
				return true;
			return false;
		}
		
		public static void DrawButton(SpriteBatch sb, int i)
		{
			CheckInit();
			if(IsCustomButton(i))
			{
				// The Y term subtracts and then adds the same scaled height, so it comes to
				// GetHotBarPosY(i) + 4. The icon sits just below the slot and takes the slot's
				// scaled width and height.
				Rectangle position 	= new Rectangle((int)GetHotBarPosX(i), (int)(GetHotBarPosY(i) - (Main.inventoryBackTexture.Height * Main.hotbarScale[i]) + (Main.inventoryBackTexture.Height * Main.hotbarScale[i]) + 4), (int)(Main.inventoryBackTexture.Width * Main.hotbarScale[i]), (int)(Main.inventoryBackTexture.Height * Main.hotbarScale[i]));
				Rectangle size 		= GetSourceTextureDimensions(i);
				// The whole icon texture is scaled into the slot-sized rectangle.
				sb.Draw(GetTexture(i), position, size, Color.White);
			}
		}
		
		/// <summary> Gets the X position of a hotbar slot. </summary>
		public static float GetHotBarPosX(int index)
		{
			// Starts 20 px from the left and adds each earlier slot's scaled width plus a 4 px
			// gap. With a 52 px background and scales 1.0 and 0.75, index 2 gives 20 + 56 + 43 =
			// 119.
			float pos 										= 20f;
			for(int i = 0; i < index; i++)
			{
				pos += Main.hotbarScale[i] * Main.inventoryBackTexture.Width;
				pos += 4f;
			}
			return pos;
		}

		public static float GetHotBarPosY(int index)
		{
			// The bottom edge of a slot centred on the same line as a full-size one: 20 + H/2 +
			// s·H/2. With H = 52, scale 1 gives 72 and scale 0.5 gives 59.
			float pos 										= 20 + Main.inventoryBackTexture.Height / 2 + Main.hotbarScale[index] * Main.inventoryBackTexture.Height / 2f;
			return pos;
		}

		/// <summary>
		/// Returns the full bounds of the bound button's texture. Indexes other than the five bound
		/// slots fall back to textureX.
		/// </summary>
		public static Rectangle GetTextureDimensions(int i, int maxDim)
		{
			switch(i)
			{
				case siX: return GetTextureSizeRect(textureX, maxDim);
				case siY: return GetTextureSizeRect(textureY, maxDim);
				case siB: return GetTextureSizeRect(textureB, maxDim);
				case siLB: return GetTextureSizeRect(textureLB, maxDim);
				case siRB: return GetTextureSizeRect(textureRB, maxDim);
				default: return GetTextureSizeRect(textureX, maxDim);
			}
		}
		public static Texture2D GetTexture(int i)
		{
			// Does the same as CheckInit, inline. Slots that are not bound map to
			// mouseTextureHidden.
			if(NeedsInit)
			{
				Init();
			}
			switch(i)
			{
				case siX: return textureX;
				case siY: return textureY;
				case siB: return textureB;
				case siLB: return textureLB;
				case siRB: return textureRB;
				default: return mouseTextureHidden;
			}
		}
		public static Rectangle GetSourceTextureDimensions(int i)
		{
			if(NeedsInit)
			{
				Init();
			}
			// Returns the whole-texture source rectangle; slots that are not bound use textureX.
			switch(i)
			{
				case siX: return textureX.SourceRect();
				case siY: return textureY.SourceRect();
				case siB: return textureB.SourceRect();
				case siLB: return textureLB.SourceRect();
				case siRB: return textureRB.SourceRect();
				default: return textureX.SourceRect();
			}
		}
		

		public static Rectangle GetTextureSizeRect(Texture2D texture, int maxDim)
		{
			return new Rectangle(0, 0, texture.Width, texture.Height);
		}
		
		/// <summary> Updates all elements in the inventory. </summary>
		public static void Update_InventoryMenu()
		{
			CheckInit();
			
		}
		
		public static ButtonState ToButtonState(bool state)
		{
			if(state) return ButtonState.Pressed;
			return ButtonState.Released;
		}
		
		/// <summary>
		/// Replaces only controller. oldController keeps last frame's state until SetOldController
		/// runs, and edge checks made in between rely on that.
		/// </summary>
		public static void UpdateController(GamePadDeadZone deadzoneMode)
		{
			CheckInit();
			controller = GamePad.GetState(PlayerIndex.One, deadzoneMode);
		}
		
		/// <summary>
		/// Must be the last controller step in a frame. Run earlier, it would make every press
		/// compare against itself and look already held.
		/// </summary>
		public static void SetOldController()
		{
			CheckInit();
			oldController = controller;
		}
		
		public static void ShowCursor()
		{
			CheckInit();
			// ShowCursor and HideCursor swap Main.cursorTexture between the texture captured in
			// Init and the hidden texture, and only assign when it differs.
			if(Main.cursorTexture != mouseTextureDefault)
				Main.cursorTexture = mouseTextureDefault;
		}
		
		public static void HideCursor()
		{
			CheckInit();
			if(Main.cursorTexture != mouseTextureHidden)
				Main.cursorTexture = mouseTextureHidden;
		}
		
		/// <summary>
		/// When inventory is false, the right stick moves the cursor and the triggers click. When
		/// true, the left stick moves it, A and X click with release flags taken from last frame,
		/// and Start or Back toggles the inventory.
		/// </summary>
		public static void MenuMouse(bool inventory)
		{
			CheckInit();
			UpdateController(GamePadDeadZone.IndependentAxes);
			// The cursor is shown in menus, while paused, or with the inventory open, even when
			// the window has no focus or no pad is connected.
			if(Main.gameMenu || Main.gamePaused || Main.playerInventory)
				ShowCursor();
			var rX					= controller.ThumbSticks.Right.X;
			var rY					= controller.ThumbSticks.Right.Y;
			var lX					= controller.ThumbSticks.Left.X;
			var lY					= controller.ThumbSticks.Left.Y;
			// Tests for exactly zero. With the IndependentAxes dead zone, small stick movements
			// already read as 0.
			bool noInputRightStick	= (Math.Abs(controller.ThumbSticks.Right.X) == 0 && Math.Abs(controller.ThumbSticks.Right.Y) == 0);
			bool noInputLeftStick	= (Math.Abs(controller.ThumbSticks.Left.X) == 0 && Math.Abs(controller.ThumbSticks.Left.Y) == 0);
			if(Main.hasFocus)
			{
				if(controller.IsConnected)
				{
					// Main.mouse gets last frame's smoothed position; this frame's stick movement
					// is added further down.
					Main.mouseX = (int)smoothMenuMouseX;
					Main.mouseY = (int)smoothMenuMouseY;
					if(!inventory)
					{
						Main.mouseLeft						= controller.Triggers.Right > 0.5;
						Main.mouseRight						= controller.Triggers.Left > 0.5;
					}
					else
					{
						Main.mouseLeft 						= controller.IsButtonDown(Buttons.A);
						Main.mouseLeftRelease 				= !oldController.IsButtonDown(Buttons.A);
						Main.mouseRight						= controller.IsButtonDown(Buttons.X);
						Main.mouseRightRelease				= !oldController.IsButtonDown(Buttons.X);
						Main.npcChatFocus1 					= oldController.IsButtonDown(Buttons.DPadUp);
						Main.npcChatFocus2 					= oldController.IsButtonDown(Buttons.DPadUp);
						Main.npcChatFocus3 					= oldController.IsButtonDown(Buttons.DPadUp);
						MyPlayer.controlUseItem 			= controller.IsButtonDown(Buttons.A);
						MyPlayer.controlUseTile 			= controller.IsButtonDown(Buttons.X);
						MyPlayer.releaseUseItem 			= !oldController.IsButtonDown(Buttons.A);
						MyPlayer.releaseUseTile				= !oldController.IsButtonDown(Buttons.X);
					}
					if(!inventory)
					{
						if(!noInputRightStick)
						{
							// The clamp's floor of 1 means the first held frame gives 1.1.
							// Reaching 20 takes 190 frames, so a fully deflected stick moves 1.65
							// px at first and up to 30 px per frame (15 px in the inventory,
							// capped at 10).
							menuCursorAccel 				+= 0.1f; 
							menuCursorAccel 				= MathHelper.Clamp(menuCursorAccel, 1f, 20f);
							menuMouseX 						+= rX * 1.5f * menuCursorAccel;
							// Stick Y is positive upward, while screen Y grows downward, so it is
							// negated.
							menuMouseY						+= (-rY) * 1.5f * menuCursorAccel;
						} /* smooth, accelerated cursor */
						else
						{
							menuCursorAccel					 = 1f;
						}
					}
					else
					{
						if(!noInputLeftStick)
						{
							menuCursorAccel 				+= 0.1f; 
							menuCursorAccel 				= MathHelper.Clamp(menuCursorAccel, 1f, 10f);
							menuMouseX 						+= lX * 1.5f * menuCursorAccel;
							menuMouseY						+= (-lY) * 1.5f * menuCursorAccel;
						} /* smooth, accelerated cursor */
						else
						{
							menuCursorAccel					 = 1f;
						}
					}
					// A lerp at 0.5 is the midpoint of the new target and last frame's smoothed
					// value: target 100 and old 60 give 80.
					smoothMenuMouseX						= MathHelper.Lerp(menuMouseX, oldMenuMouseX, 0.5f);
					smoothMenuMouseY						= MathHelper.Lerp(menuMouseY, oldMenuMouseY, 0.5f);
					if(inventory)
					{
						// && binds tighter than ||, so this fires when Start or Back is down now
						// and was up last frame.
						if((controller.IsButtonDown(Buttons.Start) && !oldController.IsButtonDown(Buttons.Start) || controller.IsButtonDown(Buttons.Back) && !oldController.IsButtonDown(Buttons.Back)))
						{
							MyPlayer.toggleInv();
						}
					}
					// Clamping happens only with focus and a connected pad. The copies and
					// SetOldController below run every call.
					ClampCursor();
				}
			}	
			oldMenuMouseX							= smoothMenuMouseX;
			oldMenuMouseY 							= smoothMenuMouseY;
			SetOldController(); /* sets the old state of the controller */
		}
		
		public static void CheckInit()
		{
			if(NeedsInit)
				Init();
		}
		
		/// <summary> Updates the menu. </summary>
		/// <param name="main"> Game instance passed. </param>
		public static void Update_Menu(Main main)
		{
			CheckInit();
		}
		
		/// <summary> Updates the gun aim if not in precise mode. </summary>
		/// <param name="shootPos"> shoot position (global). </param>
		/// <param name="shootDir"> shoot direction vector. </param>
		public static void UpdateGunAim(Vector2 shootPos, Vector2 shootDir)
		{
			// Converts the world shot position to screen pixels, cut to whole numbers. The
			// rotation comes from Atan2(y, x), so 0 points right.
			itemAim_Position 	= new Vector2((int)(shootPos.X - Main.screenPosition.X), (int)(shootPos.Y - Main.screenPosition.Y));
			itemAim_Rotation 	= (float)Math.Atan2(shootDir.Y, shootDir.X);
		}
		
		public static void UpdateAim()
		{
			// UpdateAim does nothing outside Aim mode.
			if(currentCursorState == CursorState.Aim )
			{
				if(MyPlayer.inventory[MyPlayer.selectedItem].useStyle == 5)
				{
					// The result lands 75% of the way toward last frame's angle, so the cursor
					// closes a quarter of the gap each call. From 0 toward 1.0 it goes 0.25, then
					// 0.4375.
					smoothAngle						= LerpAngle(angle, oldAngle, 0.75f);
				}
				else
				{
					smoothAngle						= LerpAngle(angle, oldAngle, 0.75f);
				}
				var x 							= (float)Math.Sin(smoothAngle);
				var y 							= (float)Math.Cos(smoothAngle);
				// Places the mouse on a circle around the player's centre with radius (tileRange +
				// blockRange) × 16 × 2 pixels, which is twice the reach. Sin drives x and cos
				// drives y.
				Main.mouseX 					= (int)(MyPlayer.position.X + (MyPlayer.width / 2) - Main.screenPosition.X + (int)(x * ((Terraria.Player.tileRangeX + MyPlayer.blockRange) * 16) * 2.0f));
				Main.mouseY 					= (int)(MyPlayer.position.Y + (MyPlayer.height / 2) - Main.screenPosition.Y + (int)(y * ((Terraria.Player.tileRangeY + MyPlayer.blockRange) * 16) * 2.0f));
				
				#region Terraria Code - Player Angle
				var dirX = MyPlayer.position.X + (MyPlayer.width / 2) - (Main.screenPosition.X + Main.mouseX);
				var dirY = MyPlayer.position.Y + (MyPlayer.height / 2) - (Main.screenPosition.Y + Main.mouseY);
				// The vector from the mouse to the player is flipped by the facing direction
				// before Atan2, so the angle is relative to the side the player faces.
				drawAngle						= (float)Math.Atan2(dirY * MyPlayer.direction, dirX * MyPlayer.direction);
				#endregion
				
				// Stored for the next call's smoothing.
				oldAngle						= smoothAngle;
				oldAimX							= smoothAimX;
				oldAimY							= smoothAimY;
			}
		}
		
		public static float MapRange(float x, float in_min, float in_max, float out_min, float out_max)
		{
			// Linear map. For example, x = 0.5 from 0..1 onto 10..20 gives 15. When in_min equals
			// in_max, the float division gives infinity or NaN.
			return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
		}
		
		/// <summary> Updates XInput Components. </summary>
		public static void Update()
		{
			CheckInit();
			// All of this, SetOldController included, runs only with focus. After focus returns,
			// oldController still holds the last focused snapshot.
			if(Main.hasFocus)
			{
				try
				{
					// The 0.05 floor lets the multiplying fade-in start from the initial 0, which
					// multiplication alone could never raise.
					queueAlpha					= MathHelper.Clamp(queueAlpha, 0.05f, 1.0f);
				}
				catch 
				{
					Main.NewText("XINPUT_ERR::VAR_NOT_LOADED(XInputControl.queueAlpha); [Contact Mod Author!]", 255, 0, 0);
				}
				// fade in cursor mode. (alpha mechanics)
				if(currentCursorState == CursorState.Queue)
				{
					if(queueAlpha < 1.0f)
					{
						try
						{
							queueAlpha 				*= queueFadeInc;
						}
						catch
						{
							Main.NewText("XINPUT_ERR::VAR_NOT_LOADED(XInputControl.queueFadeInc); [Contact Mod Author!]", 255, 0, 0);
						}
					}
				}
				else if(currentCursorState != CursorState.Queue && queueAlpha > 0.0f)
				{
					try
					{
						queueAlpha 					*= queueFadeDec;
					}
					catch 
					{
						Main.NewText("XINPUT_ERR::VAR_NOT_LOADED(XInputControl.queueFadeDec); [Contact Mod Author!]", 255, 0, 0);
					}
				}
				
				UpdateController(GamePadDeadZone.IndependentAxes);
				var rX					= controller.ThumbSticks.Right.X; //for the sake of decreasing redundant sample reads.
				var rY					= controller.ThumbSticks.Right.Y;
				var lX					= controller.ThumbSticks.Left.X;
				var lY					= controller.ThumbSticks.Left.Y;
				// Two thresholds are used. Exact zero gates continuous movement, and under 0.5 on
				// both axes gates direction picks, so aim angle and queue choice change only on a
				// firm push.
				bool noInputRightStick	= (Math.Abs(controller.ThumbSticks.Right.X) == 0 && Math.Abs(controller.ThumbSticks.Right.Y) == 0);
				bool noInputRightStick2	= (Math.Abs(controller.ThumbSticks.Right.X) < 0.5f && Math.Abs(controller.ThumbSticks.Right.Y) < 0.5f);
				bool noInputLeftStick2	= (Math.Abs(controller.ThumbSticks.Left.X) < 0.5f && Math.Abs(controller.ThumbSticks.Left.Y) < 0.5f);
				bool noInputLeftStick	= (Math.Abs(controller.ThumbSticks.Left.X) == 0 && Math.Abs(controller.ThumbSticks.Left.Y) == 0);
				
				// This check runs even while the inventory is open, so it also closes it; the game
				// controls below then wait for the next frame.
				if((controller.IsButtonDown(Buttons.Start) && !oldController.IsButtonDown(Buttons.Start) || controller.IsButtonDown(Buttons.Back) && !oldController.IsButtonDown(Buttons.Back)))
				{
					MyPlayer.toggleInv();
				}
				
				/* IN GAME CONTROLS (NOT INVENTORY MANAGEMENT) */
				else if(controller.IsConnected && !Main.playerInventory)
				{
					try
					{
						HideCursor();
					}
					catch
					{
						Main.NewText("XINPUT_ERR::TEXTURE2D_NOT_LOADED(XInputControl.mouseTextureHidden); [Ensure the latest GFX drivers and XNA framework are properly installed!]", 255, 0, 0);
					}
					MyPlayer.controlJump 			= controller.IsButtonDown(Buttons.A);
					MyPlayer.controlHook 			= controller.IsButtonDown(Buttons.LeftStick);
					MyPlayer.controlThrow 			= controller.IsButtonDown(Buttons.Back);
					// The left trigger past half uses a tile; the release flag comes from last
					// frame's trigger.
					MyPlayer.controlUseTile 		= controller.Triggers.Left > 0.5;
					MyPlayer.releaseUseTile 		= !(oldController.Triggers.Left > 0.5);
					// On a new right-stick click, the current mode is saved and Queue is entered
					// with no choice yet, or, if already in Queue, the saved mode is restored.
					if(controller.IsButtonDown(Buttons.RightStick) && !oldController.IsButtonDown(Buttons.RightStick))
					{
						if(currentCursorState != CursorState.Queue)
						{
							previousCursorState		= currentCursorState;
							currentCursorState 		= CursorState.Queue;
							queuedCursorState		= CursorState.Queue;
							try
							{
								Main.soundMenuOpen.Play();
							}
							catch
							{
								Main.NewText("XINPUT_ERR::SOUND_NOT_LOADED(Main.soundMenuOpen); [Ensure there is an active audio device!]", 255, 0, 0);
							}
						}
						else
						{
							currentCursorState 		= previousCursorState;
						}
						
					}
					#region Buttons and Triggers
					// With the left stick exactly centred, these flags keep whatever values they
					// already had this frame. Left and right react to any nonzero X, while up and
					// down need more than 0.5.
					if(!noInputLeftStick)
					{
						MyPlayer.controlUp			= lY > 0.5;
						MyPlayer.controlDown		= lY < -0.5;
						MyPlayer.controlLeft		= lX < 0;
						MyPlayer.controlRight		= lX > 0;
					}
					MyPlayer.moveSpeed 				= Math.Abs(lX);

					if(currentCursorState == CursorState.Aim) // free floating aim cursor for inside tile range.
					{
						if(!noInputRightStick2)
						{
							angle 					= (float)Math.Atan2(controller.ThumbSticks.Right.X, -controller.ThumbSticks.Right.Y);
						}
						else if(!noInputLeftStick2 && MyPlayer.controlHook)
						{
							angle					= (float)Math.Atan2(controller.ThumbSticks.Left.X, -controller.ThumbSticks.Left.Y);
						}
					}
					else if(currentCursorState == CursorState.Precise) // movable mouse within tile range
					{
						if(!noInputRightStick)
						{
							// Full deflection moves the cursor 2.5 px per frame, with no
							// acceleration.
							aimX 					+= rX * 2.5f;
							aimY 					-= rY * 2.5f;
						}
						else
						{
						 	aimAccel 				= 1f;
						}
						// Keeps the cursor within tileRange tiles (16 px each) on either side of
						// the screen centre.
						aimX						= MathHelper.Clamp(aimX, Main.screenWidth / 2 - ((Terraria.Player.tileRangeX) * 16),  Main.screenWidth / 2 + ((Terraria.Player.tileRangeX) * 16));
						aimY						= MathHelper.Clamp(aimY, Main.screenHeight / 2 - ((Terraria.Player.tileRangeY) * 16),  Main.screenHeight / 2 + ((Terraria.Player.tileRangeY) * 16));
						// Snaps to the tile grid in world space: screenPosition.X 100 and aimX 50
						// give 144 - 100 = 44.
						smoothAimX					= ((int)Main.screenPosition.X + (int)aimX) / 16 * 16 - (int)Main.screenPosition.X;
						smoothAimY					= ((int)Main.screenPosition.Y + (int)aimY) / 16 * 16 - (int)Main.screenPosition.Y;
						
						Main.mouseX					= (int)aimX;
						Main.mouseY					= (int)aimY;
					}
					else if(currentCursorState == CursorState.Hidden) // Terraria-linked mouse.
					{
						// The cursor is placed 8 px beyond the side the player faces, at half its
						// height. With direction 0, aimX keeps its previous value.
						if(MyPlayer.direction < 0)
						{
							aimX 					= (int)(MyPlayer.ScreenPosition.X - 8);
						}
						else if(MyPlayer.direction > 0)
						{
							aimX 					= (int)(MyPlayer.ScreenPosition.X + MyPlayer.width + 8);
						}
						aimY 						= MyPlayer.ScreenPosition.Y + (MyPlayer.height / 2);
						Main.mouseX 				= (int)aimX;
						Main.mouseY 				= (int)aimY;
					}
					else if(currentCursorState == CursorState.Free) // Free mouse gliding. CAN go out of tile range.
					{
						// Full deflection moves the cursor 5 px per frame, limited only by
						// ClampCursor's screen margin.
						aimX 						+= rX * 5.0f;
						aimY 						-= rY * 5.0f;
						Main.mouseX 				= (int)aimX;
						Main.mouseY 				= (int)aimY;
					}
					else if(currentCursorState == CursorState.Queue) // switch the cursor mode to something else
					{
						// Up picks Free, down picks Hidden, left picks Aim and right picks
						// Precise. Y is checked first, so a diagonal of (0.7, 0.7) picks Free.
						if(!noInputRightStick2)
						{
							if(controller.ThumbSticks.Right.Y > 0.5f)
							{
								queuedCursorState	= CursorState.Free;
							}
							else if(controller.ThumbSticks.Right.Y < -0.5f)
							{
								queuedCursorState 	= CursorState.Hidden;
							}
							else if(controller.ThumbSticks.Right.X < -0.5f)
							{
								queuedCursorState 	= CursorState.Aim;
							}
							else if(controller.ThumbSticks.Right.X > 0.5f)
							{
								queuedCursorState	= CursorState.Precise;
							}
							// This is to control a feedback sound.
							if(queuedCursorState 	!= oldQueuedCursorState)
							{
								try
								{
									Main.soundMenuTick.Play();
								}
								catch
								{
									Main.NewText("XINPUT_ERR::SOUND_NOT_LOADED(Main.soundMenuTick); [Ensure there is an active audio device!]", 255, 0, 0);
								}
							}
						}
						else if(queuedCursorState != CursorState.Queue)
						{
							currentCursorState		= queuedCursorState;
							try
							{
								Main.soundMenuClose.Play();
							}
							catch
							{
								Main.NewText("XINPUT_ERR::SOUND_NOT_LOADED(Main.soundMenuClose); [Ensure there is an active audio device!]", 255, 0, 0);
							}
						}
					}
					#endregion
					#region DPad, LeftTrigger, Button Binding
						// On a new press, D-pad left and right step the selected slot through 0 to
						// 9, wrapping at both ends.
						if(controller.DPad.Left == ButtonState.Pressed)
						{
							if(oldController.DPad.Left == ButtonState.Released)
							{
								if(MyPlayer.selectedItem >= 1)
								{
									MyPlayer.selectedItem--;
								}
								else
								{
									MyPlayer.selectedItem = 9;
								}
							}
						}
						if(controller.DPad.Right == ButtonState.Pressed)
						{
							if(oldController.DPad.Right == ButtonState.Released)
							{
								if(MyPlayer.selectedItem <= 8)
								{
									MyPlayer.selectedItem++;
								}
								else
								{
									MyPlayer.selectedItem = 0;
								}
							}
						}
						// Only the first match counts. The right trigger uses the current item;
						// otherwise X, Y, B, LB or RB select their bound slot and use it, and
						// their release flag comes from last frame's button.
						if(controller.Triggers.Right >= 0.5f)
						{
							MyPlayer.controlUseItem = controller.Triggers.Right >= 0.5;
							MyPlayer.releaseUseItem	= !(oldController.Triggers.Right >= 0.5);
						}
						else if(controller.IsButtonDown(Buttons.X))
						{
							MyPlayer.selectedItem = siX;
							MyPlayer.controlUseItem = controller.IsButtonDown(Buttons.X);
							MyPlayer.releaseUseItem	= !oldController.IsButtonDown(Buttons.X);
						}
						else if(controller.Buttons.Y == ButtonState.Pressed)
						{
							MyPlayer.selectedItem = siY;
							MyPlayer.controlUseItem = controller.IsButtonDown(Buttons.Y);
							MyPlayer.releaseUseItem = !oldController.IsButtonDown(Buttons.Y);
						}
						else if(controller.Buttons.B == ButtonState.Pressed)
						{
							MyPlayer.selectedItem = siB;
							MyPlayer.controlUseItem = controller.IsButtonDown(Buttons.B);
							MyPlayer.releaseUseItem	= !oldController.IsButtonDown(Buttons.B);
						}
						else if(controller.Buttons.LeftShoulder == ButtonState.Pressed)
						{
							MyPlayer.selectedItem = siLB;
							MyPlayer.controlUseItem = controller.IsButtonDown(Buttons.LeftShoulder);
							MyPlayer.releaseUseItem	= !oldController.IsButtonDown(Buttons.LeftShoulder);
						}
						else if(controller.Buttons.RightShoulder == ButtonState.Pressed)
						{
							MyPlayer.selectedItem = siRB;
							MyPlayer.controlUseItem = controller.IsButtonDown(Buttons.RightShoulder);
							MyPlayer.releaseUseItem	= !oldController.IsButtonDown(Buttons.RightShoulder);
						}
						else
						{
							// With nothing held, use is cleared and marked released, so the next
							// press counts as a new use.
							MyPlayer.controlUseItem = false;
							MyPlayer.releaseUseItem = true;
						}
					#endregion
				}
				// Runs on every focused frame, even with the inventory open or no pad connected.
				ClampCursor();
				// These are saved so next frame's comparisons see this frame's values.
				oldCursorState 						= currentCursorState;
				oldQueuedCursorState				= queuedCursorState;
				SetOldController();
			}
		}
		
		/// <summary> Keeps the cursor within screen bounds (with padding). </summary>
		public static void ClampCursor()
		{
			CheckInit();
			// Keeps a 4 px margin: with a screen 800 wide, every x value ends up in [4, 796].
			smoothMenuMouseX						= MathHelper.Clamp(smoothMenuMouseX, 4, Main.screenWidth - 4);
			smoothMenuMouseY 						= MathHelper.Clamp(smoothMenuMouseY, 4, Main.screenHeight - 4);
			menuMouseX 								= MathHelper.Clamp(menuMouseX, 4, Main.screenWidth - 4);
			menuMouseY 								= MathHelper.Clamp(menuMouseY, 4, Main.screenHeight - 4);
			aimX 									= MathHelper.Clamp(aimX, 4, Main.screenWidth - 4);
			aimY 									= MathHelper.Clamp(aimY, 4, Main.screenHeight - 4);
			
			smoothAimX 								= MathHelper.Clamp(smoothAimX, 4, Main.screenWidth - 4);
			smoothAimY 								= MathHelper.Clamp(smoothAimY, 4, Main.screenHeight - 4);
			
			Main.mouseX 							= (int)MathHelper.Clamp(Main.mouseX, 4, Main.screenWidth - 4);
			Main.mouseY 							= (int)MathHelper.Clamp(Main.mouseY, 4, Main.screenHeight - 4);
			
			// Moves the hardware mouse to the clamped position, so real mouse input starts from
			// the same point the pad left it at.
			Mouse.SetPosition(Main.mouseX, Main.mouseY);
		}
	}
}
