using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays Unity's part: starts in the menu scene, runs frames of 0.05 s and turns typed lines into
/// input, one command a line.
/// </summary>
public static class Program
{
    public const float FrameSeconds = 0.05f;

    /// <summary>
    /// The input map: each letter a player types and the action it presses.
    /// </summary>
    private static readonly Dictionary<char, string> actions = new Dictionary<char, string>
    {
        { 'A', "ButtonA" }, { 'B', "ButtonB" }, { 'X', "ButtonX" }, { 'Y', "ButtonY" },
        { 'U', "ArrowUp" }, { 'D', "ArrowDown" }, { 'L', "ArrowLeft" }, { 'R', "ArrowRight" }
    };

    public static void Main()
    {
        Scenes.Boot();
        Console.WriteLine("Commands: scene N, wait S, press P KEYS, click|hover|leave NAME, send NAME METHOD [ARG], show [NAME], quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Run(line))
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Runs one command; false once it is quit.
    /// </summary>
    public static bool Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "scene":
                Engine.Load(int.Parse(words[1]));
                Engine.Frame(FrameSeconds);
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameSeconds); i > 0; i--)
                {
                    Engine.Frame(FrameSeconds);
                }
                break;
            case "press":
                foreach (char key in words[2].ToUpper())
                {
                    ReInput.players.GetPlayer(int.Parse(words[1])).Press(actions[key]);
                    Engine.Frame(FrameSeconds);
                }
                break;
            case "click":
                Find(words[1]).GetComponents<IPointerClickHandler>().ForEach(h => h.OnPointerClick(new PointerEventData()));
                break;
            case "hover":
                Find(words[1]).GetComponents<IPointerEnterHandler>().ForEach(h => h.OnPointerEnter(new PointerEventData()));
                break;
            case "leave":
                Find(words[1]).GetComponents<IPointerExitHandler>().ForEach(h => h.OnPointerExit(new PointerEventData()));
                break;
            case "send":
                Send(Find(words[1]), words[2], words.Skip(3).ToArray());
                break;
            case "show":
                Console.Write(Engine.Screen(words.Length > 1 ? words[1] : null));
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                break;
        }
        return true;
    }

    private static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No object named " + name);

    private static List<T> GetComponents<T>(this GameObject go) => go.GetComponentsInChildren<T>().Where(c => ((Component)(object)c).gameObject == go).ToList();

    /// <summary>
    /// Calls a public method of a component of the object, as a UnityEvent in the scene would.
    /// </summary>
    private static void Send(GameObject go, string method, string[] args)
    {
        foreach (var component in go.GetComponents<Component>())
        {
            var info = component.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (info != null)
            {
                info.Invoke(component, info.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        Console.WriteLine(go.name + " has no method " + method);
    }
}
