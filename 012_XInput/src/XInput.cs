/*
 * Game hooks and helpers for the controller overlay in the world. ModWorld registers the slot
 * renderer on setup and hands the mouse to the controller while the inventory is open. After
 * drawing, it paints button icons into rectangles that XInputButtonRenderer fills while the
 * inventory slots are drawn. TimerC turns a held input into one tick followed by delayed repeats,
 * and XInputGUI keeps a controller button menu anchored to the player and draws it. The draw hooks
 * call CheckInit first and show the cursor again when no controller is connected.
 */
using System;
using System.Collections.Generic;
using ExtensionMethods;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Terraria;

namespace XInput {
    public enum CursorState {
        Hidden,
        Aim,
        Precise,
        Free,
        Queue
    }
    public class ModWorld {
        /// <summary>
        /// One-pixel diagonal offsets, one per corner, used to build the text outline.
        /// </summary>
        private static readonly Vector2[] shadowOffset = {
            new Vector2(-1f, -1f),
            new Vector2(1f, -1f),
            new Vector2(-1f, 1f),
            new Vector2(1f, 1f)
        };

        /// <summary>
        /// Draws the text four times in the shadow color, each copy shifted by one offset, then
        /// once in the main color on top, so the shadow shows only around the glyph edges. Rotation
        /// and layer depth are fixed at 0.
        /// </summary>
        public static void DrawStringShadowed(SpriteBatch sb, SpriteFont font, string text, Vector2 pos, Color color, Color colorShadow, Vector2 origin = default(Vector2), float scale = 1f, SpriteEffects effects = SpriteEffects.None) {
            foreach (var offset in shadowOffset)
                sb.DrawString(font, text, new Vector2(pos.X + offset.X, pos.Y + offset.Y), colorShadow, 0f,
                    origin, scale, effects, 0f);
            sb.DrawString(font, text, pos, color, 0f, origin, scale, effects, 0f);
        }

        /// <summary>
        /// Screen rectangles of the slots bound to X, Y, B, LB and RB. XInputButtonRenderer sets
        /// them while slots are drawn and PostDraw paints icons there; they start empty and keep
        /// their last value when a slot is not drawn.
        /// </summary>
        public static Rectangle RectX = Rectangle.Empty;
        public static Rectangle RectY = Rectangle.Empty;
        public static Rectangle RectB = Rectangle.Empty;
        public static Rectangle RectLB = Rectangle.Empty;
        public static Rectangle RectRB = Rectangle.Empty;
        
        public void OnSetup() {
            XInputControl.CheckInit();
            // Registers the renderer that reports slot positions into the Rect fields.
            ItemSlotRender.Register(new XInputButtonRenderer());
        }

        public void Initialize(int modId) {
        }


        public void UpdateWorld() {
        }

        public bool PreDrawHotbarInventory(SpriteBatch spriteBatch) {
            return true;
        }

        /// <summary>
        /// Always returns true, so slot drawing goes on. While the inventory is open with a
        /// controller connected, MenuMouse gets true, where the main menu passes false.
        /// </summary>
        public bool PreDrawInventorySlots(SpriteBatch spriteBatch) {
            XInputControl.CheckInit();
            if ((XInputControl.controller.IsConnected))
            {
                if (Main.playerInventory)
                {
                    XInputControl.MenuMouse(true);
                }
            }
            else
            {
                XInputControl.ShowCursor();
            }
            return true;
        }

        public void PostDraw(SpriteBatch spriteBatch) {
            XInputControl.CheckInit();
            if ((XInputControl.controller.IsConnected))
            {
                // Icons are drawn here, after the slots, so they sit on top; the rectangles come
                // from the last slot draw.
                spriteBatch.Draw(XInputControl.textureX, RectX, Color.White);
                spriteBatch.Draw(XInputControl.textureY, RectY, Color.White);
                spriteBatch.Draw(XInputControl.textureB, RectB, Color.White);
                spriteBatch.Draw(XInputControl.textureLB, RectLB, Color.White);
                spriteBatch.Draw(XInputControl.textureRB, RectRB, Color.White);
                
                XInputControl.Draw(spriteBatch);
            }
            else
            {
                XInputControl.ShowCursor();
            }
        }
    }

    /// <summary>
    /// Key-repeat timer: a press ticks once, and a held input waits initDelay while init is set,
    /// then ticks every repeatDelay. Delays and deltaTime share one unit.
    /// </summary>
    public class TimerC {
        
        private Action tick;
        public bool activator;
        private bool oldActivator = false;
        /// <summary>
        /// Starts false, so the first hold repeats without the initial delay. It turns true only
        /// after the input has been off for two updates in a row.
        /// </summary>
        public bool init = false;
        private float initDelay = 0;
        public TimerC(float _initDelay, float _repeatDelay, Action _tickFunction) {
            initDelay = _initDelay;
            repeatDelay = _repeatDelay;
            tick = _tickFunction;
        }
        private float repeatDelay = 0;
        public float initTimer = 0;
        public float repeatTimer = 0;

        public void Update(float deltaTime) {
            // Reads the public activator field, for callers that set it rather than passing a
            // value.
            Update(deltaTime, activator);
        }
        public void Update(float deltaTime, bool activator) {
            if (init)
            {
                if(activator && !oldActivator)
                {
                    tick();
                }
                else if (activator && oldActivator)
                {
                    // Counts the initial delay down while held, and once it runs out clears init
                    // and resets the timer for the next press. For example, with initDelay 0.5 and
                    // steps of 0.1, about five held updates count down and the next one switches
                    // to repeating.
                    if(initTimer <= 0)
                    {
                        init = false;
                        initTimer = initDelay;
                    }
                    else
                    {
                        initTimer -= deltaTime;
                    }
                }
                else if (!activator && !oldActivator)
                {
                    // Re-arms the full initial delay after the input has been off for two updates.
                    initTimer = initDelay;
                }
            }
            else
            {
                if (activator && !oldActivator)
                {
                    tick();
                }
                else if (activator && oldActivator)
                {
                    // repeatTimer starts at 0, so the first held update in this phase ticks at
                    // once, and after that there is one tick per repeatDelay.
                    if (repeatTimer <= 0)
                    {
                        tick();
                        repeatTimer = repeatDelay;
                    }
                    else
                    {
                        repeatTimer -= deltaTime;
                    }
                }
                else if (!activator && !oldActivator)
                {
                    init = true;
                }
            }
            // A release (on, then off) matches none of the branches above, so only this line
            // changes state.
            oldActivator = activator;
        }
    }

    public class XInputGUI : OnScreenInterfaceable {
        public void DrawOnScreen(SpriteBatch sb, double layer) {
            Player player = Main.player[Main.myPlayer];
            // Acts only when the open tile interface runs an XInputButtonMenu.
            if (Config.tileInterface != null && Config.tileInterface.code is XInputButtonMenu)
            {
                // Dividing the pixel position by 16 gives the player's tile coordinates, so the
                // menu follows the player on each draw.
                Config.tileInterface.SetLocation(new Vector2(player.position.X / 16, player.position.Y / 16));
                ((XInputButtonMenu)Config.tileInterface.code).PreDrawInterface(sb);
            }
        }
    }
}
