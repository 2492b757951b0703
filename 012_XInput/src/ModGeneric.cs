/*
 * Drives Terraria's main menus from a gamepad. Each call to OverrideMenuSelection reads the
 * controller, moves a shared selection index with edge-triggered stick flicks, and writes the
 * result into main's focus and selected fields. PostDrawMenu draws the controller overlay and
 * calls SetOldController. The press checks compare controller with oldController, and in this file
 * only PostDrawMenu calls SetOldController, so those checks depend on it running between selection
 * calls. Static fields carry the selection, the previous selection and the previous menu mode from
 * one call to the next.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Terraria;

namespace XInput {
    public class ModGeneric {
        public void OnLoad() {
        }

        /// <summary>
        /// Index of the highlighted choice, kept between calls and copied into main.focusMenu at
        /// the end of each connected call.
        /// </summary>
        public static int CurrentMenuSelection = 1;
        /// <summary>
        /// Selection at the end of the last call; SkipOverItem compares against it to tell which
        /// way the selection last moved.
        /// </summary>
        public static int OldMenuSelection = 1;
        /// <summary>
        /// Menu mode seen on the last call; when Main.menuMode differs, the selection restarts at
        /// 0.
        /// </summary>
        public static int oldMenuType = 0;

        //return false to keep default keyboard hotkeys and mouse as input
        public bool OverrideMenuSelection(int previousFocus, int choicesAmt, Main main) {
            try
            {
                XInputControl.CheckInit();
                if((XInputControl.controller.IsConnected))
                {
                    // An error inside this block is shown in chat but still returns false, so the
                    // controller keeps the menu. An error before it, such as in CheckInit, returns
                    // true instead.
                    try
                    {
                        XInputControl.UpdateController(GamePadDeadZone.Circular);
                        // A focus of -1 leaves the stored selection alone, and any other value
                        // passed in replaces it.
                        if (previousFocus != -1)
                        {
                            CurrentMenuSelection = previousFocus;
                        }
                        // This runs after the previousFocus copy, so entering a new menu always
                        // starts at the first choice.
                        if (oldMenuType != Main.menuMode)
                        {
                            CurrentMenuSelection = 0;
                        }

                        // Skipping is checked before this call's stick move, so a move onto a
                        // skipped choice is only corrected on the next call.
                        CheckMenuSkip();

                        // Thumbstick Y is negative when pushed down. The move fires only on the
                        // update the stick crosses -0.5, so holding it moves one step; with 5
                        // choices, down from 4 wraps to 0.
                        if (XInputControl.controller.ThumbSticks.Left.Y < -0.5f)
                        {
                            if (!(XInputControl.oldController.ThumbSticks.Left.Y < -0.5f))
                            {
                                if (CurrentMenuSelection < choicesAmt - 1)
                                {
                                    CurrentMenuSelection++;
                                    Main.soundMenuTick.Play();
                                }
                                else
                                {
                                    CurrentMenuSelection = 0;
                                    Main.soundMenuTick.Play();
                                }
                            }
                        }
                        // Up mirrors down: from 0 with 5 choices it wraps to 4.
                        if (XInputControl.controller.ThumbSticks.Left.Y > 0.5f)
                        {
                            if (!(XInputControl.oldController.ThumbSticks.Left.Y > 0.5f))
                            {
                                if (CurrentMenuSelection > 0)
                                {
                                    CurrentMenuSelection--;
                                    Main.soundMenuTick.Play();
                                }
                                else
                                {
                                    CurrentMenuSelection = choicesAmt - 1;
                                    Main.soundMenuTick.Play();
                                }
                            }
                        }

                        if ((XInputControl.controller.IsButtonDown(Buttons.A)) && (!XInputControl.oldController.IsButtonDown(Buttons.A)))
                        {
                            main.selectedMenu = CurrentMenuSelection;
                            Main.soundMenuOpen.Play();
                        }
                        // B selects the last choice and resets the highlight to 0, and it is
                        // ignored on menu mode 0.
                        if ((XInputControl.controller.IsButtonDown(Buttons.B)) && (!XInputControl.oldController.IsButtonDown(Buttons.B)) && (Main.menuMode != 0))
                        {
                            main.selectedMenu = choicesAmt - 1;
                            Main.soundMenuClose.Play();
                            CurrentMenuSelection = 0;
                        }
                        if ((XInputControl.controller.IsButtonDown(Buttons.X)) && (!XInputControl.oldController.IsButtonDown(Buttons.X)))
                        {
                            // X writes the highlight to selectedMenu2 rather than selectedMenu.
                            main.selectedMenu2 = CurrentMenuSelection;
                        }
                        XInputControl.MenuMouse(false);
                        // focusMenu is written on every connected call, so the drawn highlight
                        // follows the controller's choice.
                        main.focusMenu = CurrentMenuSelection;
                        OldMenuSelection = CurrentMenuSelection;
                        oldMenuType = Main.menuMode;
                    }
                    catch (Exception err)
                    {
                        Main.NewText("ERROR: " + err.Message, 255, 0, 0);
                    }
                    return false;
                }
                else
                {
                    XInputControl.ShowCursor();
                    return true;
                }
            }
            catch (Exception err2)
            {
                Main.NewText("ModGeneric.OverrideMenuSelection(int previousFocus, int choicesAmt, Main main) {} --> " + "ERROR: " + "\"" + err2.Message + "\"", 255, 0, 0);
                return true;
            }
        }

        public static void CheckMenuSkip()
        {
            // Recurses until the selection is not in the skip list. The guard allows the check
            // only while the skip array is longer than the selection index. With the {-1} list
            // that means a selection of 0 or below, and 0 is not in the list, so nothing moves.
            if(GetMenuSkips(Main.menuMode).Length > CurrentMenuSelection)
            {
                List<int> skipList = new List<int> { };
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

        public static void SkipOverItem()
        {
            // Steps one more place in the last direction: a move from 2 to 3 goes on to 4, and a
            // move from 3 to 2 goes on to 1. If the two values are equal nothing changes, and no
            // wrap is applied here.
            if(OldMenuSelection < CurrentMenuSelection)
            {
                CurrentMenuSelection += 1;
            }
            else if (OldMenuSelection > CurrentMenuSelection)
            {
                CurrentMenuSelection -= 1;
            }
        }

        // choice index
        public static int[] GetMenuSkips(int menu)
        {
            // Indices the controller should pass over in the given menu; every mode gets only -1,
            // which the stick moves never produce.
            int[] array = {-1};
            return array;
        }
        
        public static void ResetMenu()
        {
            
        }

        public void PostDrawMenu(Main main, SpriteBatch spriteBatch) {

            XInputControl.CheckInit();
            if ((XInputControl.controller.IsConnected))
            {
                XInputControl.UpdateController(GamePadDeadZone.Circular);
                // Drawing needs a batch, but SetOldController runs whether or not anything was
                // drawn.
                if (spriteBatch != null)
                {
                    XInputControl.Draw_Menu(spriteBatch);
                }
                XInputControl.SetOldController();
            }
            else
            {
                // Without a controller the cursor is shown again, as in OverrideMenuSelection.
                XInputControl.ShowCursor();
            }
            
        }
    }
}
