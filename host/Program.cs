// The start: does the engine's part. Builds the scene the game expects, runs the frame loop and reads
// commands, one a line, from standard input (see README.md).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs a text-driven session on top of the game code: BuildScene sets up the scene, then Main
/// reads commands from standard input and Run applies each one. Key, touch and joystick commands
/// feed simulated input, and "wait" advances the engine in fixed frames. "show" prints a text
/// snapshot of the UI and world state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Fixed frame length used by "wait". For example, "wait 1.5" runs Math.Round(1.5 / (1/30)) =
    /// 45 frames.
    /// </summary>
    const float STEP = 1f / 30f;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        BuildScene();
        string line;
        // The loop ends when input is exhausted (ReadLine returns null) or when a "quit" command
        // arrives.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Splits into at most three parts, so the third keeps its inner spaces: "text txt_name
            // hello world" gives arg1 "txt_name" and arg2 "hello world".
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = parts[0];
            string arg1 = parts.Length > 1 ? parts[1] : null;
            string arg2 = parts.Length > 2 ? parts[2] : null;
            if (cmd == "quit") break;
            try
            {
                // A failing command is reported on standard error with its line, and the loop goes
                // on to the next command.
                Run(cmd, arg1, arg2);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("host: " + line + ": " + e);
            }
        }
    }

    static void BuildScene()
    {
        GameObject start = new GameObject("ApplicationManager");
        // The object stays inactive while its component and static settings are filled in. It is
        // activated only at the end of BuildScene, after the camera rig exists too.
        start.SetActive(false);
        ApplicationManager app = start.AddComponent<ApplicationManager>();
        ApplicationManager.AppMode = ProjectMode.Develop;
        app.isAutoLan = true;
        app.m_Status = "LoginStatus";

        GameObject cameras = new GameObject("Cameras");
        // The CameraMove sits on the parent "Cameras" object, and its MainCamer field gets the
        // Camera on the tagged child.
        CameraMove move = cameras.AddComponent<CameraMove>();
        GameObject main = new GameObject("Main Camera");
        main.tag = "MainCamera";
        main.transform.SetParent(cameras.transform);
        move.MainCamer = main.AddComponent<Camera>();

        start.SetActive(true);
    }

    static void Run(string cmd, string arg1, string arg2)
    {
        // Starts true, so keydown, keyup, wait, open and show count as taken. Only handlers that
        // report a result, and unknown commands, can set it false.
        bool done = true;
        switch (cmd)
        {
            case "click":
                done = UIManager.HostClick(arg1, arg2);
                break;
            case "press":
                done = UIManager.HostPress(arg1, true);
                break;
            case "release":
                done = UIManager.HostPress(arg1, false);
                break;
            case "keydown":
                Input.SetKey(Key(arg1), true);
                break;
            case "keyup":
                Input.SetKey(Key(arg1), false);
                break;
            case "joystick":
                // Every joystick in the scene gets the same drag of (arg1, 0, arg2). With none
                // present, the command is reported as not taken.
                UGUIJoyStick_hide[] sticks = UnityEngine.Object.FindObjectsOfType<UGUIJoyStick_hide>();
                done = sticks.Length > 0;
                foreach (UGUIJoyStick_hide stick in sticks)
                {
                    stick.Drag(new Vector3(float.Parse(arg1, CultureInfo.InvariantCulture), 0, float.Parse(arg2, CultureInfo.InvariantCulture)));
                }
                break;
            case "touch":
                // Without a name, touches are cleared to an empty array. With a name, a single
                // touch goes at the screen point of that element's position seen through
                // UIManager.s_UIcamera; an unknown name also clears touches and is reported.
                UIBase owner = arg1 != null ? UIManager.HostOwner(arg1) : null;
                done = arg1 == null || owner != null;
                Input.SetTouches(owner != null ? new Vector2[] { UIManager.s_UIcamera.WorldToScreenPoint(owner.GetGameObject(arg1).transform.position) } : new Vector2[0]);
                break;
            case "text":
                done = UIManager.HostText(arg1, arg2 ?? string.Empty);
                break;
            case "wait":
                // Seconds become whole frames by rounding. "wait 0.01" gives 0.3, which rounds to
                // 0, so no frame runs.
                int frames = (int)Math.Round(float.Parse(arg1, CultureInfo.InvariantCulture) / STEP);
                for (int i = 0; i < frames; i++)
                {
                    EngineLoop.Step(STEP);
                }
                break;
            case "open":
                // Finds the window type by name in UIManager's assembly and calls the static
                // generic OpenUIWindow for it. An unknown name makes GetType return null,
                // MakeGenericMethod throws, and Main reports it.
                typeof(UIManager).GetMethod("OpenUIWindow").MakeGenericMethod(typeof(UIManager).Assembly.GetType(arg1)).Invoke(null, null);
                break;
            case "show":
                Console.Write(Show());
                // Flushing right away lets a reader on the other end of a pipe get the whole block
                // without waiting for more output.
                Console.Out.Flush();
                break;
            default:
                done = false;
                break;
        }
        if (!done)
        {
            Console.Error.WriteLine("host: nothing takes: " + cmd + " " + arg1 + " " + arg2);
        }
    }

    static KeyCode Key(string name)
    {
        // Case-insensitive, so "space" and "Space" both match. An unknown name throws, which Main
        // reports.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static string Show()
    {
        // The block is the UI description, then the world objects in id order, then the clock
        // (only inside a level), the music line and the scheduled notifications. A closing "--"
        // line marks the end.
        StringBuilder sb = new StringBuilder();
        sb.Append(UIManager.Describe());
        foreach (SceneObject so in BuildWorld.GetInstence().GetWorldObjects())
        {
            sb.AppendLine(string.Format("world {0} cell={1},{2} lives={3}", so.gameObject.name, so.x, so.y, so.live));
        }
        if (Game.LvInfo != null)
        {
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "clock {0:0.0}", Game.GetInstence().GetTimeLeft()));
        }
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "music {0} volume={1}", AudioManager.s_Music, AudioManager.s_MusicVolume));
        foreach (LocalNotification.Scheduled n in LocalNotification.scheduled)
        {
            sb.AppendLine(string.Format("notification {0} delay={1}s repeat={2}s {3}", n.id, n.delayMs / 1000, n.repeatMs / 1000, n.message));
        }
        sb.AppendLine("--");
        return sb.ToString();
    }
}
