/*
 * Small extension helpers over XNA types: a texture's full-size source rectangle built from its
 * own width and height, each Color channel as a 0 to 1 float read from ToVector4, and a Point
 * turned into a float Vector2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ExtensionMethods {
    public static class MyExtensions {
        public static Rectangle SourceRect(this Texture2D texture) {
            return new Rectangle(0, 0, texture.Width, texture.Height);
        }

        public static float FloatR(this Color color) {
            return color.ToVector4().X;
        }

        public static float FloatG(this Color color) {
            return color.ToVector4().Y;
        }

        public static float FloatB(this Color color) {
            return color.ToVector4().Z;
        }

        public static float FloatA(this Color color) {
            return color.ToVector4().W;
        }

        public static Vector2 ToVector2(this Point p) {
            return new Vector2(p.X, p.Y);
        }
    }
}
