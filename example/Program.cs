// The start (the engine's part, not the engine): loads a scene, then takes typed button presses, one a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every command path goes through Execute, which both Main's console loop and the tests call, so
/// typed input and test input take the same route to the game objects.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The save folder is "save" under the current directory; the first command-line argument
        // picks the scene, and "Loading" is used when there is none.
        Start(Path.GetFullPath("save"), args.Length > 0 ? args[0] : "Loading");
        string line;
        // The loop ends when Application.Quit has set Host.quit, or when input runs out and
        // ReadLine gives null.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                // An exception from any command is printed and the loop goes on. Exceptions thrown
                // by the game's own methods arrive here unwrapped, because Press invokes them with
                // DoNotWrapExceptions.
                Console.WriteLine("Error: " + e.Message);
            }
        }
    }

    /// <summary>Sets the save folder and loads the first scene.</summary>
    public static void Start(string saveFolder, string scene)
    {
        Application.persistentDataPath = saveFolder;
        Directory.CreateDirectory(saveFolder);
        // Host.Load calls buildScene, so it must be set before the first LoadScene.
        Host.buildScene = Scenes.Build;
        SceneManager.LoadScene(scene);
    }

    /// <summary>`Object.Method [argument]`, `wait N` or `show`.</summary>
    public static void Execute(string line)
    {
        // The line is split at the first space only, so the argument keeps any spaces:
        // "GameManager.LoadScene Shop" gives "GameManager.LoadScene" and "Shop". An empty line
        // reaches Press with "" and prints "No object ".
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        if (words[0] == "wait")
        {
            Host.Advance(float.Parse(argument));
        }
        else if (words[0] == "show")
        {
            Show();
        }
        else
        {
            Press(words[0], argument);
        }
    }

    /// <summary>Calls the method on the named object, even an inactive one, or on one of its components.</summary>
    static void Press(string command, string argument)
    {
        string[] parts = command.Split('.', 2);
        // The first object with that name in creation order wins, so where several objects share a
        // name, only the earliest one can be pressed.
        GameObject gameObject = Host.objects.FirstOrDefault(o => o.name == parts[0]);
        if (gameObject == null || parts.Length < 2)
        {
            Console.WriteLine("No object " + parts[0]);
            return;
        }
        // The GameObject itself is searched before its components, and the components in the order
        // they were added.
        foreach (object target in new object[] { gameObject }.Concat(Host.components.Where(c => c.gameObject == gameObject)))
        {
            // Only public methods with at most one parameter match. A zero-parameter method
            // ignores the argument.
            MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length <= 1);
            if (method != null)
            {
                object[] arguments = method.GetParameters().Select(p => Argument(argument, p.ParameterType)).ToArray();
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                return;
            }
        }
        Console.WriteLine("No method " + command);
    }

    static object Argument(string argument, Type type)
    {
        if (type == typeof(GameObject))
        {
            // An unknown name passes null on to the method.
            return Host.objects.FirstOrDefault(o => o.name == argument);
        }
        // A non-numeric argument for an int throws FormatException, which Main prints.
        return type == typeof(int) ? int.Parse(argument) : type == typeof(bool) ? bool.Parse(argument) : argument;
    }

    /// <summary>Prints the screen: the active bare objects (panels, buttons) by name, texts and sprites, and what the active behaviours' OnGUI draws.</summary>
    static void Show()
    {
        foreach (GameObject gameObject in Host.objects.Where(o => o.activeInHierarchy))
        {
            // An object with no component at all, such as a panel or a bare button, shows just its
            // name.
            if (gameObject.GetComponent<Component>() == null)
            {
                Console.WriteLine(gameObject.name);
            }
            Text text = gameObject.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "")
            {
                Console.WriteLine(gameObject.name + ": " + text.text);
            }
            // An enabled Image's sprite comes first. Otherwise a SpriteRenderer's sprite is used,
            // and an object with neither prints nothing.
            Sprite sprite = gameObject.GetComponent<Image>() is Image image && image.enabled ? image.sprite : gameObject.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite != null)
            {
                Console.WriteLine(gameObject.name + ": [" + sprite.name + "]");
            }
        }
        foreach (Component behaviour in Host.components.Where(c => c.gameObject.activeInHierarchy))
        {
            // Host.Call skips components without an OnGUI method, such as Text.
            Host.Call(behaviour, "OnGUI");
        }
    }
}
