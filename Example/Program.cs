// The start: does what the Unity engine would (loads the Boot scene and runs the frames) and plays
// the game from typed commands, one a line, read from standard input. See README.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main(string[] args)
    {
        // The game data folder comes from the first argument, or else a FruitDrop_Data folder
        // beside the executable.
        var player = new Player(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "FruitDrop_Data"));
        string line;
        // One command is read per line until standard input ends or something sets Host.quit, such
        // as the quit command.
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            // Only ArgumentException, which includes ArgumentOutOfRangeException, and
            // FormatException are reported while the loop goes on. They cover an unknown command,
            // an element that is not shown, a bad key name, an unparseable number, and a line with
            // no space before its number, where Substring(0, -1) throws. Any other exception ends
            // the program.
            try
            {
                Console.Write(player.Do(line));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine($"{line}: {e.Message}");
            }
        }
        // Input ran out without a quit, so the host is shut down here the same way.
        if (!Host.quit)
            Application.Quit();
    }
}

public sealed class Player
{
    /// <summary>Starts the game: the Boot scene, which opens the main menu.</summary>
    public Player(string dataPath)
    {
        // Scenes must be registered before Host.Start loads Boot; the 0.1-second wait then runs
        // six frames before the first command is read.
        Scenes.Register();
        Host.Start(dataPath, "Boot");
        Wait(0.1f);
    }

    /// <summary>Carries out one command; look answers with what a player would see and hear.</summary>
    public string Do(string line)
    {
        // The line is split only at its first space, so the rest may hold spaces. The last space
        // then separates an element name from a trailing number: "slide Music Volume 0.5" gives
        // the name Music Volume and the value 0.5.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        int last = rest.LastIndexOf(' ');
        switch (words[0])
        {
            case "wait":
                Wait(Number(rest));
                return "";
            case "mouse":
                Host.MoveMouse(Number(rest.Substring(0, last)), Number(rest.Substring(last + 1)));
                break;
            case "click":
                Host.Press(KeyCode.Mouse0);
                break;
            case "key":
                Host.Press(Enum.Parse<KeyCode>(rest, true));
                break;
            case "press":
                // Pressing bypasses the input module: it points at and selects the button, then
                // calls its onClick listeners directly.
                GameObject button = Find<Button>(rest).gameObject;
                Host.pointer = button;
                Object.FindFirstObjectByType<EventSystem>().SetSelectedGameObject(button);
                button.GetComponent<Button>().onClick.Invoke();
                break;
            case "hover":
                Host.pointer = rest == "nothing" ? null : Find<Selectable>(rest).gameObject;
                break;
            case "slide":
                Find<Slider>(rest.Substring(0, last)).value = Number(rest.Substring(last + 1));
                break;
            case "pick":
                // The number is truncated toward zero, so 2.7 picks option 2.
                Find<Dropdown>(rest.Substring(0, last)).value = (int)Number(rest.Substring(last + 1));
                break;
            case "look":
                return Look();
            case "shot":
                Shot(rest);
                return "";
            case "quit":
                Application.Quit();
                return "";
            // A blank line does nothing, and neither does one whose first word is a lone #, so a
            // comment needs a space after the #.
            case "":
            case "#":
                return "";
            default:
                throw new ArgumentException("no such command");
        }
        // Commands that change input or the UI run one frame so the game reacts before the next
        // command. wait, look, shot and quit return before this point.
        Wait(0);
        return "";
    }

    /// <summary>Runs the frames of the given seconds, and at least one.</summary>
    public void Wait(float seconds)
    {
        // Frames run at sixty per second, rounded: 0.5 gives 30 frames, and 0 or any span under
        // one frame still gives one. The loop stops early once the game quits.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds * 60)) && !Host.quit; i++)
            Host.Frame();
    }

    /// <summary>
    /// The invariant culture makes the decimal separator a dot whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// The game object's name must match exactly, and only active objects are searched. Where
    /// several match, which one is taken is not fixed.
    /// </summary>
    static T Find<T>(string name) where T : Component =>
        Object.FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault(c => c.gameObject.name == name) ?? throw new ArgumentException($"no {typeof(T).Name} '{name}' is shown");

    string Look()
    {
        var text = new StringBuilder($"scene: {Host.scene}\n");
        // Panels are the direct children of every object named Canvas; a panel is listed only when
        // it is itself active.
        foreach (Transform panel in Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Where(t => t.gameObject.name == "Canvas").SelectMany(t => t.Cast<Transform>()))
        {
            if (panel.gameObject.activeSelf)
                text.Append($"{panel.gameObject.name}:{Describe(panel)}\n");
        }
        if (Host.scene == "Game")
        {
            var fruits = Object.FindObjectsByType<Fruit>(FindObjectsSortMode.None).Select(f => $" {f.Size} at ({f.transform.position.x:0.00}, {f.transform.position.y:0.00})");
            text.Append($"fruits:{string.Concat(fruits)}\n");
            SpriteRenderer drop = Object.FindObjectsByType<SpriteRenderer>(FindObjectsSortMode.None).FirstOrDefault(r => r.gameObject.name == "Drop");
            // This expects the Game scene to hold a NextDropDisplay with a SpriteRenderer.
            SpriteRenderer next = Object.FindFirstObjectByType<NextDropDisplay>().GetComponent<SpriteRenderer>();
            text.Append($"dropper: {(drop == null ? "hidden" : $"{drop.sprite.name} at x {drop.transform.position.x:0.00}")}; next: {(next.enabled ? next.sprite.name : "hidden")}\n");
        }
        GameObject hovered = Object.FindFirstObjectByType<StandaloneInputModulev2>().GetHovered();
        text.Append($"pointer: {(hovered == null ? "nothing" : hovered.name)}\n");
        text.Append($"sounds:{string.Concat(Host.played.Select(p => $" {p.clip.name} ({p.volume:0.00})"))}\n");
        // Clearing the list makes each look report only the sounds played since the previous look.
        Host.played.Clear();
        return text.ToString();
    }

    static string Describe(Transform parent)
    {
        var text = new StringBuilder();
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf)
                continue;
            // A Selectable wins over a Text, and a Text over a RawImage. A child with none of them
            // is named only when it has children, and a RawImage without a texture shows nothing.
            Component shown = child.GetComponent<Selectable>() ?? child.GetComponent<Text>() ?? (Component)child.GetComponent<RawImage>();
            text.Append(shown switch
            {
                Text label => $" {child.gameObject.name} \"{label.text.Replace("\n", " ")}\"{(label.color.Equals(Color.white) ? "" : $" in {Hex(label.color)}")}",
                RawImage image => image.texture == null ? "" : $" {child.gameObject.name} {image.texture.width}x{image.texture.height}",
                Slider slider => $" {child.gameObject.name} {slider.value:0.00}",
                Dropdown dropdown => $" {child.gameObject.name} {dropdown.value}",
                Selectable => $" [{child.gameObject.name}]",
                _ => child.Cast<Transform>().Any() ? $" {child.gameObject.name}:" : "",
            });
            // Recursion runs for every active child whatever was shown for it, so a button's label
            // follows the button's bracketed name.
            text.Append(Describe(child));
        }
        return text.ToString();
    }

    /// <summary>
    /// Alpha is dropped: pure red (1, 0, 0) gives #FF0000.
    /// </summary>
    static string Hex(Color32 color) => $"#{color.r:X2}{color.g:X2}{color.b:X2}";

    /// <summary>Writes what Camera.main shows as a PNG.</summary>
    static void Shot(string file)
    {
        Camera camera = Camera.main;
        var target = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32, 0);
        camera.targetTexture = target;
        camera.Render();
        // Clearing the target again keeps later rendering out of this texture.
        camera.targetTexture = null;
        var picture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, mipChain: false);
        // ReadPixels copies from the active render texture, so that must be set first.
        RenderTexture.active = target;
        picture.ReadPixels(new Rect(0, 0, target.width, target.height), 0, 0);
        File.WriteAllBytes(file, picture.EncodeToPNG());
    }
}
