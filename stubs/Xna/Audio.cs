// Stand-in for XNA's audio (Microsoft.Xna.Framework.Audio): a sound has a name and records that it played.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Audio
{
  public class SoundEffect
  {
    public static readonly List<string> Played = new List<string>();
    public string Name;
    public SoundEffect(string name) { Name = name; }
    public void Play() { Played.Add(Name); }
  }
}
