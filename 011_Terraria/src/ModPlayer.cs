/*
 * Lets a player use the item in inventory slot 9 as an off-hand weapon alongside the selected main
 * item. Each player has a DWSet holding the off-hand's own use state (animation, timers, held
 * projectile, facing). ExecuteOffhand, the projectile hooks and PreDraw all do the same swap: copy
 * the live player into the shared MainHandSet, paste the off-hand set in, select slot 9, run the
 * game code, then copy back and restore. Crit bonuses and ammo slots are swapped at the same
 * points, so the off-hand item's crit and the reversed ammo order apply only during the swap.
 * GetSet returns null until Initialize here or ModWorld.Initialize has filled the sets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Terraria {
	public class ModPlayer {
		/// <summary>
		/// Snapshot of the per-use player fields; Copy and Paste move the same sixteen fields in
		/// opposite directions, so a field added to one must be added to the other. NoMain and
		/// InOffhand are flags that are never copied.
		/// </summary>
		public class DWSet {
			public bool NoMain = false;//true: the main slot was empty and holds a placeholder item
			public bool InOffhand = false; // AKA: currently overridden
			public int heldProj;
			public int selectedItem;
			public int reuseDelay;
			public int attackCD;
			public bool channel;
			public bool releaseUseItem;
			public bool controlUseItem;
			public int itemAnimation;
			public int itemAnimationMax;
			public int itemTime;
			public int toolTime;
			public float itemRotation;
			public int itemWidth;
			public int itemHeight;
			public Vector2 itemLocation;
			public int direction;//direction the player is strafing; 1 for right -1 for left

			public DWSet() {
			}

			public void Copy(Player P) {
				heldProj = P.heldProj;
				reuseDelay = P.reuseDelay;
				attackCD = P.attackCD;
				channel = P.channel;
				selectedItem = P.selectedItem;
				releaseUseItem = P.releaseUseItem;
				controlUseItem = P.controlUseItem;
				itemAnimation = P.itemAnimation;
				itemAnimationMax = P.itemAnimationMax;
				itemTime = P.itemTime;
				toolTime = P.toolTime;
				itemRotation = P.itemRotation;
				itemWidth = P.itemWidth;
				itemHeight = P.itemHeight;
				itemLocation = new Vector2(P.itemLocation.X, P.itemLocation.Y);
				direction = P.direction;
			}

			public void Paste(Player P) {
				P.heldProj = heldProj;
				P.reuseDelay = reuseDelay;
				P.attackCD = attackCD;
				P.channel = channel;
				P.selectedItem = selectedItem;
				P.releaseUseItem = releaseUseItem;
				P.controlUseItem = controlUseItem;
				P.itemAnimation = itemAnimation;
				P.itemAnimationMax = itemAnimationMax;
				P.itemTime = itemTime;
				P.toolTime = toolTime;
				P.itemRotation = itemRotation;
				P.itemWidth = itemWidth;
				P.itemHeight = itemHeight;
				P.itemLocation = new Vector2(itemLocation.X, itemLocation.Y);
				P.direction = direction;
			}
		}

		/// <summary>
		/// The DualWielding set of each player.
		/// </summary>
		public static DWSet[] OffhandSets = new DWSet[Main.player.Length];

		/// <summary>
		/// Shared by every player and every swap: each swap overwrites it with the main-hand state
		/// and reads it back before the swap ends, so two swaps must not overlap.
		/// </summary>
		public static DWSet MainHandSet = new DWSet();

		/// <summary>
		/// Off-hand button state of other players, indexed by whoAmi; it is set in
		/// ModWorld.NetReceive and read by ExecuteOffhand for any player that is not Main.myPlayer.
		/// </summary>
		public static bool[] press = new bool[Main.player.Length];

		/// <summary>
		/// Inventory index of the off-hand item; every swap sets selectedItem to this value so the
		/// game code works on this slot.
		/// </summary>
		public const int OffhandSlot = 9;

		const int net_external_used = 1;

		public static bool LastMouseRight = false;//whether mouse right was down, outside the interface, last frame

		/// <summary>
		/// Reverses slots 44 to 47 (44 with 47, 45 with 46). A second call restores the original
		/// order, so every swap calls it once on entry and once on exit.
		/// </summary>
		public static void ShiftAmmo(Player P) {
			Item T = P.inventory[44];
			P.inventory[44] = P.inventory[47];
			P.inventory[47] = T;
			T = P.inventory[45];
			P.inventory[45] = P.inventory[46];
			P.inventory[46] = T;
		}

		/// <summary>
		/// Removes the selected item's crit from all three crit stats; paired with GiveCrits around
		/// each change of selectedItem so the bonus follows the held item. Example: main crit 4,
		/// off-hand crit 10, meleeCrit 20: TakeCrits gives 16, selecting slot 9 and GiveCrits gives
		/// 26, and the reverse steps return 20.
		/// </summary>
		public static void TakeCrits(Player P) {
			P.meleeCrit -= P.inventory[P.selectedItem].crit;
			P.magicCrit -= P.inventory[P.selectedItem].crit;
			P.rangedCrit -= P.inventory[P.selectedItem].crit;
		}

		public static void GiveCrits(Player P) {
			P.meleeCrit += P.inventory[P.selectedItem].crit;
			P.magicCrit += P.inventory[P.selectedItem].crit;
			P.rangedCrit += P.inventory[P.selectedItem].crit;
		}

		public static void Initialize() {
			// Replaces the whole array, so any off-hand state in progress, including InOffhand and
			// NoMain, is dropped.
			OffhandSets = new DWSet[Main.player.Length];
			for (int i = 0; i < OffhandSets.Length; i++) {
				OffhandSets[i] = new DWSet();
			}
			MainHandSet = new DWSet();
			LastMouseRight = false;
		}

		/// <summary>
		/// Retrieves the DualWielding data set of a player.
		/// </summary>
		public static DWSet GetSet(Player P) {
			// Indexed by whoAmi, which must be below the array length taken from Main.player at
			// initialization.
			return OffhandSets[P.whoAmi];
		}

		/// <summary>
		/// Puts a placeholder item in the main slot when it is empty.
		/// </summary>
		public static void UpdatePlayer(Player P) {
			ModPlayer.DWSet DW = GetSet(P);
			// Type 0 is an empty slot. NoMain marks the filled-in item as a placeholder, so
			// Global_Item.PreItemCheck swaps it for an empty Item after the off-hand has run.
			if (P.inventory[P.selectedItem].type == 0) {
				DW.NoMain = true;
				P.inventory[P.selectedItem].SetDefaults("Hermes Boots", false, false);
			}
		}

		/// <summary>
		/// Executes a single frame of an item at the offhand slot. Uses temporary memory to record data used in Player.ItemCheck, then restores it.
		/// </summary>
		public static void ExecuteOffhand(Player P) {
			DWSet DW = GetSet(P);
			int pid = P.whoAmi;

			// Copying Player.ItemCheck
			MainHandSet = new DWSet();
			// Reset before every off-hand pass, so the value copied back at the end is whatever
			// this pass's ItemCheck leaves.
			DW.heldProj = -1;
			// The off-hand keeps its own facing during a use and follows the player only when idle
			// (no animation and no item time) or when the off-hand item has useTurn.
			if (DW.itemAnimation == 0 && DW.itemTime == 0 || P.inventory[OffhandSlot].useTurn) DW.direction = P.direction;
			DW.controlUseItem = false;//so the main hand's attack does not fire the vanilla way
			// While the off-hand channels and the main hand does not, manaRegenDelay is raised by
			// one, or by two when standing still, grappling or with manaRegenBuff.
			if (P.manaRegenDelay > 0 && !P.channel && DW.channel) {
				P.manaRegenDelay++;
				if (P.velocity.X == 0f && P.velocity.Y == 0f || P.grappling[0] >= 0 || P.manaRegenBuff) P.manaRegenDelay++;
			}
			// Counts down the off-hand's own cooldown once per call; it stops at zero.
			if (DW.attackCD > 0) DW.attackCD--;
			if (P.tongued) DW.controlUseItem = false;
			// Other players' input comes from press, filled from network messages; this assignment
			// comes after the tongued check, so for remote players that check has no effect.
			if (pid != Main.myPlayer) {
				DW.controlUseItem = press[pid];
			}
			else {
				// The right mouse button is the off-hand use key; it is ignored while the cursor
				// is over the interface.
				bool mouseRight = Main.mouseRight && !P.mouseInterface;
				// While slot 9 is itself the selected item, the local player's off-hand is never
				// set to use.
				if (P.selectedItem != OffhandSlot) {
					// Sent only when the state changes and only from a client, so peers keep the
					// last value in press between messages; the payload is the player index as a
					// byte and the button as a bool.
					if (mouseRight != LastMouseRight && Main.netMode == 1) {
						NetMessage.SendModData(ModWorld.ModIndex, net_external_used, -1, -1, (byte)pid, mouseRight);//the controlUseItem may need to be sent over on several occasions, especially endlessly-usables
					}
					if (mouseRight) DW.controlUseItem = true;
				}
				LastMouseRight = mouseRight;
			}
			// From here to the end is the swap: the main state is parked in MainHandSet, crits and
			// ammo follow the change to slot 9, ItemCheck runs on the off-hand state, and each
			// step is undone in reverse.
			MainHandSet.Copy(P);
			TakeCrits(P);
			DW.Paste(P);
			P.selectedItem = OffhandSlot;
			GiveCrits(P);
			ShiftAmmo(P);
			// ItemCheck reads and writes the live player fields, which now hold the off-hand state
			// and select slot 9.
			P.ItemCheck(P.whoAmi);
			ShiftAmmo(P);
			TakeCrits(P);
			// DW.Copy must come before MainHandSet.Paste, or the off-hand results would be lost
			// under the main state; TakeCrits before both, while slot 9 is still selected.
			DW.Copy(P);
			MainHandSet.Paste(P);
			GiveCrits(P);
		}
		
		

		/// <summary>
		/// Draws the off-hand item over the player with the same swap as ExecuteOffhand, and on
		/// every path leaves LetDraw true so normal player drawing still happens.
		/// </summary>
		public void PreDraw(Player P, SpriteBatch spriteBatch, ref bool LetDraw) {
			// When slot 9 is the main selection, nothing extra is drawn and no swap is made.
			if (P.selectedItem == OffhandSlot) {
				LetDraw = true;
				return;
			}
			DWSet DW = GetSet(P);
			MainHandSet = new DWSet();
			MainHandSet.Copy(P);
			TakeCrits(P);
			DW.Paste(P);
			P.selectedItem = OffhandSlot;//ready to draw
			GiveCrits(P);
			ShiftAmmo(P);
			SpriteEffects effects = SpriteEffects.FlipHorizontally;//unnecessary
			// Normal gravity flips horizontally when facing left; reversed gravity flips
			// vertically, and also horizontally when facing left.
			if (P.gravDir == 1f) {
				if (P.direction == 1) {
					effects = SpriteEffects.None;
				}
				else {
					effects = SpriteEffects.FlipHorizontally;
				}
			}
			else if (P.direction == 1) {
				effects = SpriteEffects.FlipVertically;
			}
			else {
				effects = SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically;
			}
			// Runs only when the swapped-in state has a held projectile; any exception from the
			// draw is discarded so the item is still drawn.
			try { if(P.heldProj>=0){Config.mainInstance.DrawProj(P.heldProj);}} catch(Exception e) {}// the projectile must be drawn before the offhand weapon
			// Moves the sprite 4 units toward the player's back and 2 units up relative to
			// gravity; it is subtracted again before the swap is undone, so itemLocation comes
			// back unchanged.
			Vector2 handOffset = new Vector2(P.direction * -4f, P.gravDir * -2f);
			P.itemLocation += handOffset;
			// Light is sampled at the tile under the player's centre: world coordinates divided by
			// 16 give tile indices, so a centre at x 800 is tile 50.
			Color lightColor = Lighting.GetColor((int)(P.position.X + P.width * 0.5) / 16, (int)((P.position.Y + P.height * 0.5) / 16.0));
			// Drawn only while the item is in use or has a hold style, is not an empty slot, the
			// player is alive and the item has a use graphic; wet players skip noWet items.
			if (P.itemAnimation > 0 || P.inventory[P.selectedItem].holdStyle > 0) {
				if (P.inventory[P.selectedItem].type > 0 && !P.dead && !P.inventory[P.selectedItem].noUseGraphic) {
					if (!P.wet || !P.inventory[P.selectedItem].noWet) {
						// drawType replaces the item's type for drawing only, when its name has an
						// entry in drawPretendType; actualType is put back after drawing.
						int actualType = P.inventory[P.selectedItem].type; int drawType = actualType;
						try{
							if(Config.itemDefs.drawPretendType.TryGetValue(P.inventory[P.selectedItem].name,out drawType)) {
								P.inventory[P.selectedItem].type = drawType;
							}
						}catch{}
						
						// These items pivot at a holdout point: holdoutX sets where along the
						// sprite the grip is, and center shifts the sprite. The per-type values
						// adjust single sprites, with Y offsets scaled by gravDir so they mirror
						// under reversed gravity.
						if (P.inventory[P.selectedItem].useStyle == 5) {
							int holdoutX = 10;
							Vector2 center = new Vector2(Main.itemTexture[P.inventory[P.selectedItem].type].Width / 2, Main.itemTexture[P.inventory[P.selectedItem].type].Height / 2);
							if (P.inventory[P.selectedItem].type == 95) {
								holdoutX = 10;
								center.Y += 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 96) {
								holdoutX = -5;
							}
							else if (P.inventory[P.selectedItem].type == 98) {
								holdoutX = -5;
								center.Y -= 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 534) {
								holdoutX = -2;
								center.Y += 1f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 533) {
								holdoutX = -7;
								center.Y -= 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 506) {
								holdoutX = 0;
								center.Y -= 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 494 || P.inventory[P.selectedItem].type == 508) {
								holdoutX = -2;
							}
							else if (P.inventory[P.selectedItem].type == 434) {
								holdoutX = 0;
								center.Y -= 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 514) {
								holdoutX = 0;
								center.Y += 3f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 435 || P.inventory[P.selectedItem].type == 436 || P.inventory[P.selectedItem].type == 481 || P.inventory[P.selectedItem].type == 578) {
								holdoutX = -2;
								center.Y -= 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 197) {
								holdoutX = -5;
								center.Y += 4f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 126) {
								holdoutX = 4;
								center.Y += 4f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 127) {
								holdoutX = 4;
								center.Y += 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 157) {
								holdoutX = 6;
								center.Y += 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 160) {
								holdoutX = -8;
							}
							else if (P.inventory[P.selectedItem].type == 164 || P.inventory[P.selectedItem].type == 219) {
								holdoutX = 2;
								center.Y += 4f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 165 || P.inventory[P.selectedItem].type == 272) {
								holdoutX = 4;
								center.Y += 4f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 266) {
								holdoutX = 0;
								center.Y += 2f * P.gravDir;
							}
							else if (P.inventory[P.selectedItem].type == 281) {
								holdoutX = 6;
								center.Y -= 6f * P.gravDir;
							}
							// When the item's DrawBeforeShooting call reports success and leaves a
							// return value, element 2 of the returned array, the holdoutX
							// argument's position, replaces holdoutX.
							if(P.inventory[P.selectedItem].RunMethodRef("DrawBeforeShooting",P,Config.mainInstance.spriteBatch,holdoutX,center)&&Codable.customMethodRefReturn!=null) {
								object[] res = (object[])Codable.customMethodRefReturn;
								holdoutX=(int)res[2];
							}
							// The pivot sits holdoutX before the left edge when facing right, or
							// past the right edge when facing left; width 40 and holdoutX 10 give
							// origin x -10 facing right and 50 facing left.
							Vector2 origin = new Vector2(-holdoutX, Main.itemTexture[P.inventory[P.selectedItem].type].Height / 2);
							if (P.direction == -1) {
								origin = new Vector2(Main.itemTexture[P.inventory[P.selectedItem].type].Width + holdoutX, Main.itemTexture[P.inventory[P.selectedItem].type].Height / 2);
							}
							Config.mainInstance.spriteBatch.Draw(Main.itemTexture[P.inventory[P.selectedItem].type],
								new Vector2((int)(P.itemLocation.X - Main.screenPosition.X + center.X), (int)(P.itemLocation.Y - Main.screenPosition.Y + center.Y)),
								new Rectangle(0, 0, Main.itemTexture[P.inventory[P.selectedItem].type].Width, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
								P.inventory[P.selectedItem].GetAlpha(lightColor),
								P.itemRotation,
								origin,
								P.inventory[P.selectedItem].scale,
								effects,
								0f);
							// Items with a non-default color get a second, tinted pass with
							// GetColor over the GetAlpha pass; the same rule holds in the other
							// branches.
							if (P.inventory[P.selectedItem].color != default(Color)) {
								Config.mainInstance.spriteBatch.Draw(Main.itemTexture[P.inventory[P.selectedItem].type],
									new Vector2((int)(P.itemLocation.X - Main.screenPosition.X + center.X), (int)(P.itemLocation.Y - Main.screenPosition.Y + center.Y)),
									new Rectangle(0, 0, Main.itemTexture[P.inventory[P.selectedItem].type].Width, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
									P.inventory[P.selectedItem].GetColor(lightColor),
									P.itemRotation,
									origin,
									P.inventory[P.selectedItem].scale,
									effects,
									0f);
							}
						}
						else if (P.gravDir == -1f) {
							// Here the pivot is the top edge, with x = width*0.5 -
							// width*0.5*direction: 0 (left edge) facing right, the full width
							// facing left.
							Config.mainInstance.spriteBatch.Draw(Main.itemTexture[P.inventory[P.selectedItem].type],
								new Vector2((int)(P.itemLocation.X - Main.screenPosition.X), (int)(P.itemLocation.Y - Main.screenPosition.Y)),
								new Rectangle(0, 0, Main.itemTexture[P.inventory[P.selectedItem].type].Width, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
								P.inventory[P.selectedItem].GetAlpha(lightColor),
								P.itemRotation,
								new Vector2(Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f - Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f * P.direction, 0f),
								P.inventory[P.selectedItem].scale,
								effects,
								0f);
							if (P.inventory[P.selectedItem].color != default(Color)) {
								Config.mainInstance.spriteBatch.Draw(Main.itemTexture[P.inventory[P.selectedItem].type],
									new Vector2((int)(P.itemLocation.X - Main.screenPosition.X), (int)(P.itemLocation.Y - Main.screenPosition.Y)),
									new Rectangle(0, 0, Main.itemTexture[P.inventory[P.selectedItem].type].Width, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
									P.inventory[P.selectedItem].GetColor(lightColor),
									P.itemRotation,
									new Vector2(Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f - Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f * P.direction, 0f),
									P.inventory[P.selectedItem].scale,
									effects,
									0f);
							}
						}
						else {
							// These two types get their vertical flip inverted relative to the
							// flips chosen above.
							if (P.inventory[P.selectedItem].type == 425 || P.inventory[P.selectedItem].type == 507) {
								if (P.gravDir == 1f) {
									if (P.direction == 1) {
										effects = SpriteEffects.FlipVertically;
									}
									else {
										effects = SpriteEffects.FlipVertically | SpriteEffects.FlipHorizontally;
									}
								}
								else if (P.direction == 1) {
									effects = SpriteEffects.None;
								}
								else {
									effects = SpriteEffects.FlipHorizontally; 
								}
							}
			
							// Pivot at the bottom edge (origin y is the texture height), with x
							// chosen by direction as in the branch above.
							Config.mainInstance.spriteBatch.Draw(Main.itemTexture[P.inventory[P.selectedItem].type],
								new Vector2((int)(P.itemLocation.X - Main.screenPosition.X), (int)(P.itemLocation.Y - Main.screenPosition.Y)),
								new Rectangle(0, 0, Main.itemTexture[P.inventory[P.selectedItem].type].Width, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
								P.inventory[P.selectedItem].GetAlpha(lightColor),
								P.itemRotation,
								new Vector2(Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f - Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f * P.direction, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
								P.inventory[P.selectedItem].scale,
								effects,
								0f);

							if (P.inventory[P.selectedItem].color != default(Color)) {
								Config.mainInstance.spriteBatch.Draw(Main.itemTexture[P.inventory[P.selectedItem].type],
									new Vector2((int)(P.itemLocation.X - Main.screenPosition.X), (int)(P.itemLocation.Y - Main.screenPosition.Y)),
									new Rectangle(0, 0, Main.itemTexture[P.inventory[P.selectedItem].type].Width, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
									P.inventory[P.selectedItem].GetColor(lightColor),
									P.itemRotation,
									new Vector2(Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f - Main.itemTexture[P.inventory[P.selectedItem].type].Width * 0.5f * P.direction, Main.itemTexture[P.inventory[P.selectedItem].type].Height),
									P.inventory[P.selectedItem].scale,
									effects,
									0f);
							}
						}
						// Restores the real type so the item is unchanged outside drawing.
						try{ if(actualType!=drawType){P.inventory[P.selectedItem].type = actualType;}} catch{}
					}
				}
			}
			// Undone in reverse order of setup: hand offset, ammo, crits while slot 9 is selected,
			// then the off-hand state is saved and the main state and its crits are restored.
			P.itemLocation -= handOffset;
			ShiftAmmo(P);
			TakeCrits(P);
			DW.Copy(P);
			MainHandSet.Paste(P);
			GiveCrits(P);
			LetDraw = true;
		}
    }
}
