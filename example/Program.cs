// The host's part on the command line: loads a scene, turns each step into what a player does, and
// prints the screen.  dotnet run --project example -- <scene> [step...] [--data DIR]
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        string folder = data >= 0 ? args[data + 1] : "save";
        string[] steps = args.Where((arg, i) => data < 0 || (i != data && i != data + 1)).ToArray();
        if (steps.Length == 0)
        {
            Console.WriteLine("usage: <MainMenuNew|GamePlay|SlowMotion> [Type.Method[:arg,...] | key:K | wait:S | show]... [--data DIR]");
            return 2;
        }
        Scenes.Register();
        Host.Reset(System.IO.Path.GetFullPath(folder));
        Host.Load(steps[0]);
        Host.Run(1);
        foreach (string step in steps.Skip(1))
        {
            Do(step);
        }
        Console.Write(Screen());
        Host.Stop();
        return 0;
    }

    /// <summary>
    /// Type.Method[:arg,...] calls that public method on the first active component of the type, as
    /// a button does, then runs a frame; key:K presses a key for a frame; wait:S runs S seconds of
    /// frames at 60 a second; show prints the screen.
    /// </summary>
    public static void Do(string step)
    {
        string[] parts = step.Split(':', 2);
        if (parts[0] == "wait")
        {
            Host.Run((int)Math.Round(float.Parse(parts[1], CultureInfo.InvariantCulture) * 60f));
            return;
        }
        if (parts[0] == "key")
        {
            Host.Press(Enum.Parse<KeyCode>(parts[1]));
            Host.Run(1);
            return;
        }
        if (parts[0] == "show")
        {
            Console.Write(Screen());
            return;
        }
        string[] call = parts[0].Split('.');
        string[] values = parts.Length > 1 ? parts[1].Split(',') : new string[0];
        Type type = typeof(GameController).Assembly.GetType(call[0]);
        Object target = type == null ? null : Object.FindObjectOfType(type);
        MethodInfo method = type?.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == call.Last() && m.GetParameters().Length == values.Length);
        if (!target || method == null)
        {
            Console.WriteLine("no active " + call[0] + " with " + step);
            return;
        }
        try
        {
            method.Invoke(target, method.GetParameters().Select((p, i) => p.ParameterType == typeof(GameObject)
                ? GameObject.Find(values[i]) : Convert.ChangeType(values[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
        }
        Host.Run(1);
    }

    /// <summary>
    /// Each active Text as path: text, Image fills, visible CanvasGroups, cameras and their effects.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder($"scene {Application.loadedLevelName}, time scale {Time.timeScale:0.###}\n");
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
        {
            screen.Append($"{Path(text)}: {text.text}{(text.alpha < 1f ? $" (alpha {text.alpha:0.##})" : "")}\n");
        }
        foreach (Image image in Object.FindObjectsOfType<Image>())
        {
            screen.Append($"{Path(image)}: fill {image.fillAmount:0.##}\n");
        }
        foreach (CanvasGroup group in Object.FindObjectsOfType<CanvasGroup>().Where(g => g.alpha > 0f))
        {
            screen.Append($"{Path(group)}: visible, alpha {group.alpha:0.##}\n");
        }
        foreach (Camera camera in Object.FindObjectsOfType<Camera>())
        {
            screen.Append($"{Path(camera)}: camera at {camera.transform.position}, field of view {camera.fieldOfView:0.#}, {(camera.enabled ? "on" : "off")}\n");
        }
        foreach (Behaviour effect in Object.FindObjectsOfType<DepthOfField>().Concat<Behaviour>(Object.FindObjectsOfType<MotionBlur>()))
        {
            screen.Append($"{Path(effect)}: {effect.GetType().Name} {(effect.enabled ? "on" : "off")}\n");
        }
        return screen.ToString();
    }

    static string Path(Component component)
    {
        string path = component.name;
        for (Transform parent = component.transform.parent; parent != null && parent.parent != null; parent = parent.parent)
        {
            path = parent.name + "/" + path;
        }
        return path;
    }
}
