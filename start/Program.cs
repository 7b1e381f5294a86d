// The start of the game: the host's part that Unity plays for the game's scripts, and no more.
// It points the engine stand-in at the shipped Resources and at a data folder, registers a builder
// for each scene and prefab the scripts load, loads the first scene and runs frames. Between
// frames it reads commands typed on standard input:
//
//   click NAME        click a visible display object, by name or dotted path (a.b.c); NAME@N is
//                     the Nth of the objects so named, counted from 0 in the order shown
//   type NAME TEXT    click a text field, type TEXT into the keyboard it opens and close it
//   tap X Y           a tap on the screen at pixel (X, Y) (origin bottom left), as on the map
//   taphex X Y        in the game scene, a tap on the screen point where the game's camera shows
//                     the centre of the hexagon at grid coordinates (X, Y)
//   drag NAME X Y     a finger pressed on a visible display object (named as for click), moved to
//                     the screen point (X, Y) over half a second, held there a second and lifted
//   key KEY           a key press (a UnityEngine.KeyCode name)
//   wait SECONDS      let the game run
//   sleep SECONDS     let the game run in real time (the game server's answers come in real time)
//   waitfor NAME [SECONDS]  let the game run in real time, as a player waits for the screen, until
//                     NAME (as for click) is visible (!NAME: until it is not), at most SECONDS
//                     (default 30): the game server's answers and the work the game does on
//                     threads of its own (the scenario's start, the computer opponent) take real time
//   show              print the visible pages, clips and their texts
//   quit              leave
//
// Usage: WarGame [--server HOST:PORT] [--data FOLDER] [--log FILE] [--seed N]
//   --server  the game server (default 127.0.0.1:5055, see stubs/GameServer)
//   --data    the folder of the profiles, saves and preferences (default ~/.wargame)
//   --log     where the game's log goes (default standard error)
//   --seed    the dice's seed of a new solo game (the scenario manager's inspector value
//             m_overwriteImpulsionStartingSeed; default 0, a new seed each game)
using System;
using System.Collections.Generic;
using System.IO;
using pumpkin.display;
using pumpkin.events;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// The longest a waitfor command waits by default, in real seconds.
    /// </summary>
    private const double UntilLimit = 30;

    /// <summary>
    /// The frames a drag's finger takes to move to where it is lifted, and the seconds it rests
    /// there first.
    /// </summary>
    private const int DragMoveFrames = 15;
    private const float DragRest = 1f;

    public static string ServerHost = "127.0.0.1";
    public static int ServerPort = 5055;

    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--server":
                    string[] address = args[i + 1].Split(':');
                    ServerHost = address[0];
                    if (address.Length > 1)
                    {
                        ServerPort = int.Parse(address[1]);
                    }
                    break;
                case "--data":
                    Engine.DataFolder = args[i + 1];
                    break;
                case "--log":
                    Engine.LogOutput = new StreamWriter(args[i + 1]) { AutoFlush = true };
                    break;
                case "--seed":
                    GameScenario.Seed = int.Parse(args[i + 1]);
                    break;
                default:
                    Console.Error.WriteLine("Unknown option " + args[i]);
                    return 2;
            }
        }
        if (args.Length % 2 != 0)
        {
            Console.Error.WriteLine("Usage: WarGame [--server HOST:PORT] [--data FOLDER] [--log FILE] [--seed N]");
            return 2;
        }
        if (Engine.LogOutput == Console.Out)
        {
            Engine.LogOutput = Console.Error;
        }

        Engine.ResourcesRoot = FindResources();
        Scenes.Register();
        Prefabs.Register();
        Engine.LoadScene(Scenes.Boot);
        Run(1f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Command(line.Trim()))
            {
                break;
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs one command, then lets the game run half a second; false to leave.
    /// </summary>
    private static bool Command(string line)
    {
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return true;
        }
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (!Dispatch(words))
            {
                return false;
            }
        }
        catch (Exception e)
        {
            // As in Unity, a script's exception in an input handler is logged and the game goes on.
            Debug.LogException(e);
        }
        Run(0.5f);
        return true;
    }

    private static bool Dispatch(string[] words)
    {
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                Console.Write(SwfHost.Describe());
                break;
            case "wait":
                Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "sleep":
                RealTime(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), null);
                break;
            case "waitfor":
                RealTime(words.Length > 2 ? float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture) : UntilLimit, words[1]);
                break;
            case "click":
                DisplayObject target = Find(words[1]);
                if (target == null)
                {
                    Console.WriteLine("no visible " + words[1]);
                    break;
                }
                SwfHost.Click(target);
                break;
            case "type":
                Type(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "tap":
                Engine.Tap(float.Parse(words[1]), float.Parse(words[2]));
                break;
            case "drag":
                Drag(words[1], words[2].Split(' '));
                break;
            case "taphex":
                Vector2? point = GameScenario.HexScreenPoint(int.Parse(words[1]), int.Parse(words[2]));
                if (point == null)
                {
                    Console.WriteLine("no hexagon " + words[1] + " " + words[2]);
                    break;
                }
                Engine.Tap(point.Value.x, point.Value.y);
                break;
            case "key":
                Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// Runs frames at their real pace for the time given or, when a name is given, until the object
    /// so named is visible (!NAME: is not).
    /// </summary>
    private static void RealTime(double seconds, string name)
    {
        bool hidden = name != null && name.StartsWith("!");
        string shown = hidden ? name.Substring(1) : name;
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (name == null || (Find(shown) == null) != hidden)
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                if (name != null)
                {
                    Console.WriteLine((hidden ? "still visible " : "no visible ") + shown);
                }
                return;
            }
            Run(FrameTime);
            System.Threading.Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    /// <summary>
    /// The object named (NAME@N: the Nth so named, in the order shown), or null.
    /// </summary>
    private static DisplayObject Find(string name)
    {
        int at = name.LastIndexOf('@');
        if (at < 0)
        {
            return SwfHost.Find(name);
        }
        List<DisplayObject> found = SwfHost.FindAll(name.Substring(0, at));
        found.Reverse();
        int index = int.Parse(name.Substring(at + 1));
        return index < found.Count ? found[index] : null;
    }

    /// <summary>
    /// As a player types: the field gets the focus, which opens the keyboard; the text is typed in
    /// it, then the keyboard is closed.
    /// </summary>
    private static void Type(string field, string text)
    {
        DisplayObject target = Find(field);
        if (target == null)
        {
            Console.WriteLine("no visible " + field);
            return;
        }
        SwfHost.Click(target);
        Stage.instance.focus = target;
        Run(FrameTime);
        if (Engine.Keyboard == null)
        {
            SwfHost.Type(field, text);
            return;
        }
        Engine.Keyboard.text = text;
        Run(FrameTime);
        Engine.Keyboard.active = false;
    }

    /// <summary>
    /// As a finger drags: it goes down on the object's origin (the object gets MOUSE_DOWN, as from
    /// the renderer), moves to the screen point in steps, rests and is lifted. The release is sent
    /// to the stage (MOUSE_UP): nothing here finds what lies under a point.
    /// </summary>
    private static void Drag(string name, string[] point)
    {
        DisplayObject target = Find(name);
        if (target == null)
        {
            Console.WriteLine("no visible " + name);
            return;
        }
        Vector2 from = SwfHost.ScreenPoint(target);
        Vector2 to = new Vector2(float.Parse(point[0]), float.Parse(point[1]));
        Engine.PointerDown(from.x, from.y);
        Run(FrameTime);
        target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN));
        for (int frame = 1; frame <= DragMoveFrames; frame++)
        {
            Vector2 at = Vector2.Lerp(from, to, (float)frame / DragMoveFrames);
            Engine.PointerMove(at.x, at.y);
        }
        // The moves, one a frame, then the rest.
        Run(FrameTime);
        Run(DragRest);
        Engine.PointerUp();
        Run(FrameTime);
        Stage.instance.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_UP));
    }

    public static void Run(float seconds)
    {
        for (float time = 0f; time < seconds || Engine.InputPending; time += FrameTime)
        {
            Engine.Frame(FrameTime);
            if (Engine.QuitRequested)
            {
                Environment.Exit(0);
            }
        }
    }

    private static string FindResources()
    {
        DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (directory != null && !Directory.Exists(Path.Combine(directory.FullName, "DigitalOpus", "Resources")))
        {
            directory = directory.Parent;
        }
        if (directory == null)
        {
            throw new DirectoryNotFoundException("DigitalOpus/Resources not found above " + AppContext.BaseDirectory);
        }
        return Path.Combine(directory.FullName, "DigitalOpus", "Resources");
    }
}
