// Stand-in for the XNA Framework 4.0 math types (Microsoft.Xna.Framework): real math, only the members this project calls.
using System;

namespace Microsoft.Xna.Framework
{
  public enum PlayerIndex { One, Two, Three, Four }

  public struct Vector2
  {
    public float X, Y;
    public Vector2(float x, float y) { X = x; Y = y; }
    public Vector2(float value) { X = value; Y = value; }
    public static Vector2 Zero { get { return new Vector2(0f, 0f); } }
    public static Vector2 One { get { return new Vector2(1f, 1f); } }
    public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
    public float LengthSquared() { return X * X + Y * Y; }
    /// <summary>
    /// A zero-length vector stays zero in this stub, while XNA's Normalize divides by the zero
    /// length and gives NaN components.
    /// </summary>
    public void Normalize() { float l = Length(); if (l > 0f) { X /= l; Y /= l; } }
    public static Vector2 Normalize(Vector2 v) { v.Normalize(); return v; }
    public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }
    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
    public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
    public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
    public static Vector2 operator *(float s, Vector2 a) { return new Vector2(a.X * s, a.Y * s); }
    public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
    public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
    public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
    public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
  }

  public struct Vector4
  {
    public float X, Y, Z, W;
    public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
  }

  public struct Point
  {
    public int X, Y;
    public Point(int x, int y) { X = x; Y = y; }
    public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
  }

  public struct Rectangle
  {
    public int X, Y, Width, Height;
    public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    public static Rectangle Empty { get { return new Rectangle(); } }
    public int Left { get { return X; } }
    public int Right { get { return X + Width; } }
    public int Top { get { return Y; } }
    public int Bottom { get { return Y + Height; } }
    public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }
    public bool Contains(int x, int y) { return x >= X && x < X + Width && y >= Y && y < Y + Height; }
    public bool Contains(Point p) { return Contains(p.X, p.Y); }
    public bool Intersects(Rectangle r) { return r.X < Right && X < r.Right && r.Y < Bottom && Y < r.Bottom; }
    public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
    public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
    public override int GetHashCode() { return X ^ Y ^ Width ^ Height; }
    public override string ToString() { return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}"; }
  }

  public struct Color
  {
    public byte R, G, B, A;
    public Color(int r, int g, int b, int a) { R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a); }
    public Color(int r, int g, int b) : this(r, g, b, 255) { }
    public Color(float r, float g, float b, float a) : this((int)(r * 255f), (int)(g * 255f), (int)(b * 255f), (int)(a * 255f)) { }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    private static byte Clamp(int v) { return (byte)Math.Max(0, Math.Min(255, v)); }
    public static Color White { get { return new Color(255, 255, 255, 255); } }
    public static Color Black { get { return new Color(0, 0, 0, 255); } }
    public static Color Red { get { return new Color(255, 0, 0, 255); } }
    public static Color Green { get { return new Color(0, 128, 0, 255); } }
    public static Color Blue { get { return new Color(0, 0, 255, 255); } }
    public static Color Transparent { get { return new Color(0, 0, 0, 0); } }
    public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }
    public static Color operator *(Color c, float s) { return new Color((int)(c.R * s), (int)(c.G * s), (int)(c.B * s), (int)(c.A * s)); }
    public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
    public static bool operator !=(Color a, Color b) { return !(a == b); }
    public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
    public override int GetHashCode() { return R << 24 | G << 16 | B << 8 | A; }
    public override string ToString() { return "{R:" + R + " G:" + G + " B:" + B + " A:" + A + "}"; }
  }

  public static class MathHelper
  {
    public const float Pi = (float)Math.PI;
    public const float TwoPi = (float)(Math.PI * 2);
    public const float PiOver2 = (float)(Math.PI / 2);
    public const float PiOver4 = (float)(Math.PI / 4);
    public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
    public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
    public static float Lerp(float a, float b, float amount) { return a + (b - a) * amount; }
    public static float ToRadians(float degrees) { return degrees * Pi / 180f; }
    public static float ToDegrees(float radians) { return radians * 180f / Pi; }
    public static float WrapAngle(float angle)
    {
      angle = (float)Math.IEEERemainder(angle, TwoPi);
      if (angle <= -Pi) angle += TwoPi;
      else if (angle > Pi) angle -= TwoPi;
      return angle;
    }
  }
}
