// Stand-in for XNA's graphics (Microsoft.Xna.Framework.Graphics): a renderer stand-in. A texture has a name and a
// size; a SpriteBatch records every Draw and DrawString in a list that a run can print.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
  [System.Flags]
  public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }

  public class Texture2D
  {
    public string Name;
    public int Width, Height;
    public Texture2D(string name, int width, int height) { Name = name; Width = width; Height = height; }
    public override string ToString() { return Name; }
  }

  public class SpriteFont
  {
    public string Name;
    public SpriteFont(string name) { Name = name; }
    // A plain size: 10 px a character, 20 px a line.
    public Vector2 MeasureString(string text) { return new Vector2(text.Length * 10f, 20f); }
  }

  public class SpriteBatch
  {
    public readonly List<string> Drawn = new List<string>();

    // A new batch of draws, with its render states, and its end: neither changes what is recorded.
    public void Begin() { }
    public void Begin(SpriteSortMode sort, BlendState blend, SamplerState sampler, DepthStencilState depth, RasterizerState rasterizer) { }
    public void End() { }

    /// <summary>
    /// This stub records Draw and DrawString calls even outside Begin and End, where XNA throws an
    /// InvalidOperationException.
    /// </summary>
    public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float depth)
    {
      Drawn.Add(string.Format("draw {0} at ({1:0.##},{2:0.##}) color {3} rotation {4:0.##} origin ({5:0.##},{6:0.##}) scale {7:0.###} {8}", texture, position.X, position.Y, color, rotation, origin.X, origin.Y, scale, effects));
    }

    public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float depth)
    {
      // Only scale.X reaches the record, so a non-uniform scale is logged as uniform, while XNA
      // scales each axis by its own component.
      Draw(texture, position, source, color, rotation, origin, scale.X, effects, depth);
    }

    public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color)
    {
      Draw(texture, position, source, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
    }

    public void Draw(Texture2D texture, Vector2 position, Color color)
    {
      Draw(texture, position, null, color);
    }

    public void Draw(Texture2D texture, Rectangle destination, Color color)
    {
      Draw(texture, destination, null, color);
    }

    public void Draw(Texture2D texture, Rectangle destination, Rectangle? source, Color color)
    {
      Drawn.Add(string.Format("draw {0} at ({1},{2}) size {3}x{4}{5} color {6}", texture, destination.X, destination.Y, destination.Width, destination.Height,
        source.HasValue ? " from (" + source.Value.X + "," + source.Value.Y + ")" : "", color));
    }

    public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float depth)
    {
      Drawn.Add(string.Format("text \"{0}\" at ({1:0.##},{2:0.##}) color {3} scale {4:0.###}", text, position.X, position.Y, color, scale));
    }

    public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
    {
      DrawString(font, text, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
    }
  }
}

namespace Microsoft.Xna.Framework.Graphics
{
  public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }

  // Render states: only their names, as the renderer stand-in draws nothing.
  public class BlendState { public static readonly BlendState AlphaBlend = new BlendState(); }
  public class SamplerState { public static readonly SamplerState PointClamp = new SamplerState(); }
  public class DepthStencilState { public static readonly DepthStencilState DepthRead = new DepthStencilState(); }
  public class RasterizerState { public static readonly RasterizerState CullNone = new RasterizerState(); }
}
