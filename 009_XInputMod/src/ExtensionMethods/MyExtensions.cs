using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XInputMod;

namespace ExtensionMethods
{
    public static class MyExtensions
    {
        // ---------------- Texture2D ----------------

        public static Rectangle SourceRect(this Texture2D texture)
        {
            // The rectangle starts at the origin and covers every pixel, so drawing with it as the
            // source shows the whole texture. A 64x32 texture gives (0, 0, 64, 32).
            return new Rectangle(0, 0, texture.Width, texture.Height);
        }

        // ---------------- Color ----------------

        public static float FloatR(this Color color) { return color.ToVector4().X; }
        /// <summary>
        /// Each channel comes from ToVector4, which scales the byte by 1/255, so 51 gives 0.2 and
        /// 255 gives 1.0. FloatR above works the same way.
        /// </summary>
        public static float FloatG(this Color color) { return color.ToVector4().Y; }
        public static float FloatB(this Color color) { return color.ToVector4().Z; }
        public static float FloatA(this Color color) { return color.ToVector4().W; }

        // ---------------- Point ----------------

        public static Vector2 ToVector2(this Point p) { return new Vector2(p.X, p.Y); }

        // ---------------- Arrays ----------------

        #region ToStringArray

        /// <summary>
        /// Converts the Control[] into a string[] by calling .ToString() on each element
        /// </summary>
        /// <param name="c">The Control[] to convert to a string[]</param>
        public static string[] ToStringArray(this Control[] c)
        {
            // The result keeps the input's length and order. An empty array gives an empty array,
            // and a null element throws when ToString is called on it.
            string[] strings = new string[c.Length];

            for (int i = 0; i < c.Length; i++)
                strings[i] = c[i].ToString();

            return strings;
        }

        /// <summary>
        /// Converts the Control[] into a string[] by calling XInput.GetControlName on each element
        /// </summary>
        /// <param name="c">The Control[] to convert to a string[]</param>
        public static string[] ToAestheticStringArray(this Control[] c)
        {
            string[] strings = new string[c.Length];

            for (int i = 0; i < c.Length; i++)
                strings[i] = XInput.GetControlName(c[i]);

            return strings;
        }

        /// <summary>
        /// Converts the GameControl[] into a string[] by calling .ToString() on each element
        /// </summary>
        /// <param name="c">The GameControl[] to convert to a string[]</param>
        public static string[] ToStringArray(this GameControl[] c)
        {
            string[] strings = new string[c.Length];

            for (int i = 0; i < c.Length; i++)
                strings[i] = c[i].ToString();

            return strings;
        }

        /// <summary>
        /// Converts the ControlStick[] into a string[] by calling .ToString() on each element
        /// </summary>
        /// <param name="c">The ControlStick[] to convert to a string[]</param>
        public static string[] ToStringArray(this ControlStick[] c)
        {
            string[] strings = new string[c.Length];

            for (int i = 0; i < c.Length; i++)
                strings[i] = c[i].ToString();

            return strings;
        }

        /// <summary>
        /// Converts the object[] into a string[] by calling .ToString() on each element
        /// </summary>
        /// <param name="c">The object[] to convert to a string[]</param>
        public static string[] ToStringArray(this object[] c)
        {
            string[] strings = new string[c.Length];

            for (int i = 0; i < c.Length; i++)
                strings[i] = c[i].ToString();

            return strings;
        }



        #endregion ToStringArray



        #region ToIniString
        
        /// <summary>
        /// Takes an array of string and converts it into an ini friendly string
        /// </summary>
        /// <param name="str">The array of strings to process</param>
        public static string ToIniString(this string[] str)
        {
            string result = "";
            for (int i = 0; i < str.Length; i++)
            {
                // A null element throws here. The separator is added only between elements, so
                // {"A", "B", "C"} gives "A, B, C" with no trailing comma, and an empty array gives
                // "".
                result += str[i].ToString();
                if (i < str.Length - 1)
                    result += ", ";
            }
            return result;
        }

        #endregion ToIniString
    }
}
