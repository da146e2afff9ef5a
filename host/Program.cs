// The host plays Unity's part: it starts the game server stand-in, points the proxy variables and
// the data folder at this machine, registers the scenes and prefabs, loads scene 0, runs the
// player loop and takes typed commands (see README).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SailingRaceHost
{
    /// <summary>
    /// Host side of the game: one start-up routine, plus a small text command set that drives the
    /// UI through pointer events.
    /// </summary>
    public static class GameHost
    {
        static WebApplication server;

        /// <summary>
        /// Starts the server stand-in once (its data in dataDir/server), sets the game's data folder
        /// (dataDir/game), registers scenes and prefabs and loads scene 0.
        /// </summary>
        public static void Start(string dataDir, bool develop)
        {
            // Invariant culture on this thread and on new threads makes float.Parse in Command
            // read 0.5 with a dot, whatever the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            if (server == null)
            {
                server = SailingServerStandIn.Start(Path.Combine(dataDir, "server"));
                Environment.SetEnvironmentVariable("http_proxy", SailingServerStandIn.Url(server));
                Environment.SetEnvironmentVariable("https_proxy", SailingServerStandIn.Url(server));
            }
            Environment.SetEnvironmentVariable("SAILING_DATA_DIR", Path.Combine(dataDir, "game"));
            // Everything from here on is rebuilt on every Start. The prefabs must be registered
            // before LoadScene, because the scene builders read Prefabs' static fields when they
            // run.
            StandIn.Reset();
            Scenes.develop = develop;
            StandIn.Build(Prefabs.Register);
            string levels = Path.Combine(AppContext.BaseDirectory, "levels.txt");
            // Each levels.txt line containing '#' contributes its fourth '#'-separated field as a
            // race scene name. Lines without '#' are skipped and repeats are registered once, so
            // a#b#c#Bay and x#y#z#Bay give just Bay.
            Scenes.Register(File.ReadAllLines(levels).Where(l => l.Contains('#')).Select(l => l.Split('#')[3]).Distinct());
            SceneManager.LoadScene(0);
        }

        /// <summary>Runs one typed command; false for quit.</summary>
        public static bool Command(string line)
        {
            // The line splits into at most three words, so the last keeps its spaces: "type
            // InputFieldPlayerName Some Name" sets the field to "Some Name".
            string[] words = line.Trim().Split(' ', 3);
            // The target is looked up before the switch, but only the commands in the second
            // switch use it.
            GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            // These commands need no target and return before the lookup result is checked. The
            // load command also runs one StandIn.Frame after switching scene.
            switch (words[0])
            {
                case "":
                    return true;
                case "quit":
                    return false;
                case "show":
                    Console.Write(Show());
                    return true;
                case "wait":
                    StandIn.Wait(float.Parse(words[1]));
                    return true;
                case "key":
                    Input.SetAxis(words[1], float.Parse(words[2]));
                    return true;
                case "load":
                    SceneManager.LoadScene(words[1]);
                    StandIn.Frame();
                    return true;
            }
            // A null from GameObject.Find is reported as no active object with that name, and the
            // command is dropped.
            if (target == null)
            {
                Console.WriteLine("No active object named " + (words.Length > 1 ? words[1] : "?"));
                return true;
            }
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            switch (words[0])
            {
                // Sends down, up, then click, as a real tap does. Hold buttons react to the first
                // two, plain buttons to the click.
                case "click":
                    ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
                    ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
                    ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
                    break;
                // The press and release commands split a tap in two, so a hold button such as a
                // boat's ButtonGoDX can be held across wait commands.
                case "press":
                    ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
                    break;
                case "release":
                    ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
                    break;
                case "type":
                    // Sets the text directly; with no third word the field is cleared.
                    target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                // Unknown commands return without running a frame.
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    return true;
            }
            // Each pointer or typing action is followed by exactly one StandIn.Frame call.
            StandIn.Frame();
            return true;
        }

        /// <summary>The active scene, then every active Text, InputField, Button and coloured Image.</summary>
        public static string Show()
        {
            // Lists Text labels only when enabled, and every InputField and Button found, marking
            // Buttons that are not interactable. Images appear only when enabled and not white, so
            // a tint such as the red ImageKeepRudder shows while plain pictures do not.
            StringBuilder text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
            foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
                if (label.enabled) text.Append("Text " + PathOf(label.transform) + " = " + label.text + "\n");
            foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
                text.Append("InputField " + PathOf(field.transform) + " = " + field.text + "\n");
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
                text.Append("Button " + PathOf(button.transform) + (button.interactable ? "\n" : " (not interactable)\n"));
            foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
                if (image.enabled && image.color != Color.white) text.Append("Image " + PathOf(image.transform) + " " + image.color + "\n");
            return text.ToString();
        }

        /// <summary>
        /// Builds the hierarchy path by recursing up to the root, giving for example
        /// CanvasRace/PanelMessage/TextMessage.
        /// </summary>
        static string PathOf(Transform transform)
        {
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // "--data DIR" picks the data folder, which defaults to "data"; "--develop" turns on
            // the developer canvas.
            int data = Array.IndexOf(args, "--data");
            GameHost.Start(data >= 0 ? args[data + 1] : "data", args.Contains("--develop"));
            StandIn.Frame();
            string line;
            // Reads commands until input ends or quit is typed, then exits with code 0.
            while ((line = Console.ReadLine()) != null && GameHost.Command(line))
            {
            }
            Environment.Exit(0);
        }
    }
}
