using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Taltatia.GGJ2020;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game afresh and plays it through the example's own commands.
/// </summary>
public static class Play
{
    public static StringWriter Log;

    /// <summary>
    /// A fresh start, as entering play mode: the game's static fields cleared, a fixed seed, the
    /// menu loaded.
    /// </summary>
    public static void Boot(int seed = 1)
    {
        var fields = typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        foreach (var field in fields)
        {
            field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
        }
        Log = new StringWriter();
        Console.SetOut(Log);
        UnityEngine.Random.InitState(seed);
        Scenes.Boot();
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    public static string Screen(string name = null) => Engine.Screen(name);

    /// <summary>
    /// The sequence shown under the named object, as its button letters.
    /// </summary>
    public static string Sequence(string name) =>
        string.Concat(Regex.Matches(Screen(name), @"SequenceSlot\(Clone\): image (\w)").Select(m => m.Groups[1].Value));

    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    /// <summary>
    /// A private field of the game's, read as the job leaves it.
    /// </summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
