// Stand-in for the mod loader's Codable: the base of every game entity that a loaded part binds hook classes to.
// It finds a hook method by name on the bound objects and calls it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Terraria
{
  public class Codable
  {
    // What the last RunMethodRef left in its arguments, so that ref parameters reach the caller.
    public static object customMethodRefReturn;

    // The loaded part's hook objects bound to this entity.
    public readonly List<object> subClasses = new List<object>();

    // Binds a new instance of each of the loaded part's classes named here, built with this entity when they take it.
    public void Bind(params string[] classNames)
    {
      subClasses.Clear();
      foreach (string name in classNames)
      {
        Type type = Config.ModType(name);
        if (type == null) continue;
        ConstructorInfo withEntity = type.GetConstructor(new[] { GetType() });
        subClasses.Add(withEntity != null ? withEntity.Invoke(new object[] { this }) : Activator.CreateInstance(type));
      }
    }

    // Calls the named method on each bound object that has it; the result is the last one's (null when none has it).
    public object Call(string name, object[] args)
    {
      object result = null;
      foreach (object sub in subClasses.ToArray())
      {
        MethodInfo method = FindMethod(sub.GetType(), name, args.Length);
        if (method != null) result = Config.Invoke(sub, method, args);
      }
      return result;
    }

    public bool RunMethod(string name, params object[] args)
    {
      return HasMethod(name, args.Length) && Truthy(Call(name, args));
    }

    // A "Pre" hook lets the game go on unless a bound object has it and it answers false.
    public bool Allows(string name, params object[] args)
    {
      return !HasMethod(name, args.Length) || RunMethod(name, args);
    }

    public bool RunMethodRef(string name, params object[] args)
    {
      bool found = HasMethod(name, args.Length);
      object result = Call(name, args);
      customMethodRefReturn = found ? args : null;
      return found && Truthy(result);
    }

    public bool HasMethod(string name, int argCount)
    {
      foreach (object sub in subClasses)
      {
        if (FindMethod(sub.GetType(), name, argCount) != null) return true;
      }
      return false;
    }

    private static bool Truthy(object result)
    {
      return !(result is bool) || (bool)result;
    }

    public static MethodInfo FindMethod(Type type, string name, int argCount)
    {
      foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
      {
        if (m.Name == name && m.GetParameters().Length == argCount) return m;
      }
      return null;
    }

    // A content name as a class name: "Dark Knight" becomes "Dark_Knight".
    public static string ParseName(string name)
    {
      return name.Replace(" ", "_").Replace("'", "").Replace("-", "_");
    }
  }
}
