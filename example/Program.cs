using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads scene 0, runs frames and passes the player's commands, one a line, to
/// the game until input ends or the game quits.
/// </summary>
public static class Host
{
    static bool quit;

    public static void Main()
    {
        // Build must be set before any frame runs, because LoadScene only queues scene 0. Nothing
        // exists until the first wait, so earlier commands report missing objects.
        Engine.Build = Scenes.Build;
        Application.quitting += () => quit = true;
        SceneManager.LoadScene(0);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line.Trim());
            }
            catch (Exception e)
            {
                // Reflected calls wrap the game's exception, so the inner one's message is the one
                // printed.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    public static void Command(string line)
    {
        var (verb, rest) = Split(line, ' ');
        // Frames are 0.02 s, so "wait 1" runs 50 of them.
        if (verb == "wait")
            Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
        else if (verb == "click")
            Click(rest);
        else if (verb == "enter" || verb == "exit")
            Find(rest)?.SendMessage(verb == "enter" ? "OnTriggerEnter" : "OnTriggerExit", GameManager.GM.player.GetComponent<Collider>());
        else if (line != "")
            Call(verb, rest == "" ? new string[0] : rest.Split(' '));
    }

    static void Click(string name)
    {
        var button = GameObject.Find(name)?.GetComponent<Button>();
        if (button != null && button.interactable)
            button.onClick.Invoke();
        else
            Console.WriteLine(name + " can't be clicked");
    }

    /// <summary>Calls a public method of a component of the object, as a wired UI event does.</summary>
    static void Call(string target, string[] args)
    {
        var (name, method) = Split(target, '.');
        var obj = Find(name);
        if (obj == null)
            return;
        foreach (var component in obj.GetComponents<MonoBehaviour>())
        {
            // The first component method matching both name and argument count wins. Each string
            // argument is converted with the invariant culture, so "2.5" becomes a float, and an
            // unconvertible one throws up to Main.
            var m = component.GetType().GetMethods().FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (m != null)
            {
                var parameters = m.GetParameters();
                m.Invoke(component, args.Select((a, i) => Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        Console.WriteLine(name + " has no method " + method);
    }

    static GameObject Find(string name)
    {
        var found = GameObject.Find(name);
        if (found == null)
            Console.WriteLine("No object " + name);
        return found;
    }

    static (string, string) Split(string text, char at)
    {
        int i = text.IndexOf(at);
        return i < 0 ? (text, "") : (text[..i], text[(i + 1)..]);
    }
}
