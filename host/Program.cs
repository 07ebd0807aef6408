// The start of the game without Unity: does the engine's part (scenes, frames, input) and reads
// player commands from standard input, one a line (see README and Commands below).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using GameServerStub;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The whole start: save folder, the game server stand-in on 127.0.0.1 with the default web proxy
/// pointed at it, the scenes, scene 0 (splash) run until the main scene is up. Program.Main and the
/// tests both start the game through here.
/// </summary>
public static class GameHost
{
    /// <summary>The running game server stand-in (null when stopped).</summary>
    public static GameServer Server { get; private set; }

    /// <summary>"http://127.0.0.1:PORT/rest.php?": what FBLeaderBoardManager.serverBaseUrl is set to.</summary>
    public static string ServerBaseUrl { get; private set; }

    /// <summary>The save folder: the argument, else env GAME_DATA_DIR, else the current directory.</summary>
    public static string DataDirectory(string dataDir = null)
    {
        if (!string.IsNullOrEmpty(dataDir))
            return dataDir;
        string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (!string.IsNullOrEmpty(env))
            return env;
        return Directory.GetCurrentDirectory();
    }

    /// <summary>
    /// Starts the game: persistentDataPath, the game server and proxy, the scenes; loads scene 0 and
    /// runs frames until the main scene is built and started (at most maxSeconds of game time).
    /// Returns true when the main scene is up. Every start is a fresh launch: Engine.Reset first
    /// (objects, time, Errors; the saves stay on disk). withServer false stops the server and points
    /// the proxies at a closed local port, so the game finds no internet.
    /// </summary>
    public static bool Start(string dataDir = null, bool withServer = true, float maxSeconds = 15f)
    {
        // A start is a fresh launch: whatever an earlier start in this process left goes first
        // (the saves stay on disk).
        Engine.Reset();
        Facebook.Unity.FacebookAccount.Reset();
        string dir = DataDirectory(dataDir);
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = Path.GetFullPath(dir);

        if (withServer)
            StartServer();
        else
            Stop();

        Scenes.Register();
        Engine.LoadScene(0);
        return RunUntilMainScene(maxSeconds);
    }

    /// <summary>Starts the game server stand-in and points the default web proxies at it.</summary>
    public static void StartServer()
    {
        if (Server != null)
            return;
        Server = new GameServer();
        string baseUrl = Server.Start();
        ServerBaseUrl = baseUrl + "rest.php?";
        WebProxy proxy = new WebProxy(baseUrl);
        HttpClient.DefaultProxy = proxy;
        WebRequest.DefaultWebProxy = proxy;
        Scenes.ServerBaseUrl = ServerBaseUrl;
        if (FBLeaderBoardManager.instance != null)
            FBLeaderBoardManager.instance.serverBaseUrl = ServerBaseUrl;
    }

    /// <summary>Stops the game server stand-in and points the proxies at a closed port of 127.0.0.1
    /// (the game then finds no internet).</summary>
    public static void Stop()
    {
        if (Server != null)
            Server.Stop();
        Server = null;
        ServerBaseUrl = null;
        Scenes.ServerBaseUrl = null;
        WebProxy none = new WebProxy("http://127.0.0.1:9/");
        HttpClient.DefaultProxy = none;
        WebRequest.DefaultWebProxy = none;
    }

    /// <summary>Runs frames until the main scene is built and its Starts ran.</summary>
    public static bool RunUntilMainScene(float maxSeconds = 15f)
    {
        int frames = (int)(maxSeconds / Engine.FrameStep);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++)
        {
            if (Scenes.MainSceneBuilt && UIServer.main != null && Scenes.FramesSinceMain >= 3)
                return true;
            Engine.Frame();
            if (Scenes.MainSceneBuilt)
                Scenes.FramesSinceMain++;
        }
        return Scenes.MainSceneBuilt && UIServer.main != null;
    }
}

/// <summary>
/// The host's command interpreter. Execute runs one command line and a short settle after it, and
/// returns what it printed: the command's own output, then the texts that changed and the page
/// and popups now open.
/// </summary>
public class Commands
{
    /// <summary>Seconds of frames run after every command.</summary>
    public float SettleSeconds = 0.5f;

    /// <summary>True after the quit command or Application.Quit (the exit popup's Yes).</summary>
    public bool Finished => quit || Engine.QuitRequested;

    bool quit;
    readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
    string lastState;

    /// <summary>Executes one command line; blank lines and # comments do nothing and return "".</summary>
    public string Execute(string line)
    {
        if (line == null)
            return string.Empty;
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return string.Empty;

        StringBuilder output = new StringBuilder();
        string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string command = parts[0].ToLowerInvariant();
        bool settle = true;
        try
        {
            switch (command)
            {
            case "click":
                if (parts.Length != 2)
                    output.AppendLine("usage: click <object>");
                else
                    output.Append(Click(parts[1]));
                break;
            case "tap":
                if (parts.Length < 3)
                    output.AppendLine("usage: tap <x> <y>");
                else
                {
                    Vector3 p = new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), 0f);
                    Input.Press(p);
                    Input.Release(p);
                }
                break;
            case "swipe":
                if (parts.Length < 5)
                    output.AppendLine("usage: swipe <x1> <y1> <x2> <y2>");
                else
                {
                    Vector3 p1 = new Vector3(ParseFloat(parts[1]), ParseFloat(parts[2]), 0f);
                    Vector3 p2 = new Vector3(ParseFloat(parts[3]), ParseFloat(parts[4]), 0f);
                    Input.Press(p1);
                    Input.Drag(p2);
                    Input.Release(p2);
                }
                break;
            case "key":
                if (parts.Length < 2)
                    output.AppendLine("usage: key <KeyCode>");
                else
                {
                    KeyCode key;
                    if (Enum.TryParse(parts[1], true, out key))
                        Input.PressKey(key);
                    else
                        output.AppendLine("unknown key " + parts[1]);
                }
                break;
            case "pause":
                Engine.ApplicationPause(true);
                break;
            case "resume":
                Engine.ApplicationPause(false);
                break;
            case "wait":
                {
                    float seconds = parts.Length > 1 ? ParseFloat(parts[1]) : 1f;
                    Run(seconds);
                }
                break;
            case "board":
                output.Append(Board());
                break;
            case "show":
                output.Append(Show());
                settle = false;
                break;
            case "fb-request":
                if (parts.Length < 4)
                    output.AppendLine("usage: fb-request <fromId> <fromName> <data> [message]");
                else
                {
                    string message = parts.Length > 4 ? string.Join(" ", parts.Skip(4)) : "Here you go!";
                    string id = Facebook.Unity.FacebookAccount.ReceiveRequest(parts[1], parts[2], parts[3], message);
                    output.AppendLine("request " + id);
                }
                break;
            case "echo":
                output.AppendLine(line.Length > 4 ? line.Substring(5) : string.Empty);
                settle = false;
                break;
            case "quit":
            case "exit":
                quit = true;
                settle = false;
                break;
            default:
                output.AppendLine("unknown command: " + parts[0] + " (click, tap, swipe, key, pause, resume, wait, board, show, fb-request, echo, quit)");
                settle = false;
                break;
            }
        }
        catch (Exception e)
        {
            output.AppendLine("error: " + e.Message);
        }

        if (settle && !Finished)
            Run(SettleSeconds);
        output.Append(Changes());
        return output.ToString();
    }

    /// <summary>Runs frames for that many seconds (stops early when the game quits).</summary>
    public void Run(float seconds)
    {
        int n = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameStep - 1e-4));
        for (int i = 0; i < n && !Engine.QuitRequested; i++)
            Engine.Frame();
    }

    static float ParseFloat(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    // ---------------- objects ----------------

    /// <summary>
    /// A live GameObject of the scene by name (prefabs excluded), active ones first. Also takes a
    /// path "Parent/Child" (matched from the end) and a "#n" suffix for the n-th match (1-based).
    /// </summary>
    public static GameObject Find(string name)
    {
        List<GameObject> all = FindAll(name);
        int index = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
            index--;
        return index >= 0 && index < all.Count ? all[index] : null;
    }

    /// <summary>Every live GameObject matching the name or path (see Find), active ones first.</summary>
    public static List<GameObject> FindAll(string name)
    {
        int hash = name.LastIndexOf('#');
        int dummy;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out dummy))
            name = name.Substring(0, hash);
        string[] path = name.Split('/');
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject go in Engine.AllObjects)
        {
            if (go.name != path[path.Length - 1])
                continue;
            Transform t = go.transform;
            bool match = true;
            for (int i = path.Length - 2; i >= 0 && match; i--)
            {
                t = t.parent;
                match = t != null && t.gameObject.name == path[i];
            }
            if (match)
                found.Add(go);
        }
        return found.Where(g => g.activeInHierarchy).Concat(found.Where(g => !g.activeInHierarchy)).ToList();
    }

    /// <summary>A press of the Button or Toggle on the object, as a player's tap on it.</summary>
    public string Click(string name)
    {
        GameObject go = Find(name);
        if (go == null)
            return "click: no object named " + name + "\n";
        string note = go.activeInHierarchy ? string.Empty : "click: " + name + " is not on screen (inactive)\n";
        if (!go.activeInHierarchy && (go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null))
            return "click: " + name + " is not on screen (inactive): not pressed\n";
        if (!ReceivesClicks(go) && (go.GetComponent<Button>() != null || go.GetComponent<Toggle>() != null))
            return "click: " + name + " is covered (a CanvasGroup above lets clicks through): not pressed\n";
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            if (!button.IsInteractable())
                return note + "click: " + name + " is not interactable\n";
            button.onClick.Invoke();
            return note;
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.isOn = !toggle.isOn;
            return note;
        }
        return note + "click: " + name + " has no Button or Toggle\n";
    }

    /// <summary>False when a CanvasGroup above (up to one ignoring its parents) does not block
    /// raycasts: Unity's raycaster then lets the press through to what lies under it.</summary>
    static bool ReceivesClicks(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
            foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
            {
                if (!g.enabled) continue;
                if (!g.blocksRaycasts) return false;
                if (g.ignoreParentGroups) return true;
            }
        return true;
    }

    // ---------------- printing ----------------

    /// <summary>Active Text components with non-empty text, in scene order.</summary>
    public static List<Text> VisibleTexts()
    {
        List<Text> texts = new List<Text>();
        foreach (GameObject go in Engine.AllObjects)
        {
            if (!go.activeInHierarchy)
                continue;
            foreach (Text t in go.GetComponents<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text))
                    texts.Add(t);
        }
        return texts;
    }

    /// <summary>UIServer's current page (null before the main scene).</summary>
    public static string CurrentPage()
    {
        if (UIServer.main == null)
            return null;
        FieldInfo f = typeof(UIServer).GetField("currentPage", BindingFlags.Instance | BindingFlags.NonPublic);
        return f.GetValue(UIServer.main) as string;
    }

    /// <summary>Names of the popups now open.</summary>
    public static List<string> OpenPopups()
    {
        return Scenes.Popups.Where(p => p != null && p.activeInHierarchy).Select(p => p.name).ToList();
    }

    /// <summary>"page: X | popups: A, B"</summary>
    public static string State()
    {
        string page = CurrentPage();
        List<string> popups = OpenPopups();
        return "page: " + (page ?? "-") + " | popups: " + (popups.Count == 0 ? "-" : string.Join(", ", popups));
    }

    /// <summary>The page, open popups and every visible text.</summary>
    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(State());
        foreach (Text t in VisibleTexts())
        {
            sb.AppendLine("  " + t.gameObject.name + ": " + OneLine(t.text));
            shown[t] = t.text;
        }
        lastState = State();
        return sb.ToString();
    }

    /// <summary>Texts that changed (or came on screen) since the last print, and the page and popups when they changed.</summary>
    public string Changes()
    {
        StringBuilder sb = new StringBuilder();
        HashSet<Text> visible = new HashSet<Text>();
        foreach (Text t in VisibleTexts())
        {
            visible.Add(t);
            string before;
            if (!shown.TryGetValue(t, out before) || before != t.text)
            {
                sb.AppendLine("  " + t.gameObject.name + ": " + OneLine(t.text));
                shown[t] = t.text;
            }
        }
        foreach (Text t in shown.Keys.ToList())
            if (!visible.Contains(t))
                shown.Remove(t);
        string state = State();
        if (state != lastState)
        {
            sb.Insert(0, state + "\n");
            lastState = state;
        }
        return sb.ToString();
    }

    static string OneLine(string s) => s.Replace("\r", "").Replace("\n", " / ");

    /// <summary>
    /// The board, rows from the top (y = height-1) down: each slot as its chip id, a bomb as a letter
    /// (B SimpleBomb, V VertBomb) before the id, "j" when a jelly is under it,
    /// "-" for a slot without a chip and "." where there is no slot.
    /// </summary>
    public static string Board()
    {
        return BoardPrinter.Print();
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        bool up = GameHost.Start();
        Commands commands = new Commands();
        Console.Write(commands.Changes());
        if (!up)
            Console.WriteLine("[host] the main scene did not come up");
        try
        {
            string line;
            while (!commands.Finished && (line = Console.ReadLine()) != null)
            {
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + trimmed);
                Console.Write(commands.Execute(trimmed));
                Console.Out.Flush();
            }
        }
        finally
        {
            PlayerPrefs.Save();
            GameHost.Stop();
        }
        if (Engine.Errors.Count > 0)
            Console.WriteLine("[host] " + Engine.Errors.Count + " exception(s) were logged");
        return 0;
    }
}

/// <summary>Prints the board of FieldAssistant (see Commands.Board).</summary>
public static class BoardPrinter
{
    public static string Print()
    {
        FieldAssistant fa = FieldAssistant.main;
        if (fa == null || fa.field == null || fa.GetSlot(0, 0) == null)
            return "no board\n";
        int width = fa.field.width, height = fa.field.height;
        StringBuilder sb = new StringBuilder();
        SessionAssistant session = SessionAssistant.main;
        if (session != null)
        {
            sb.Append("level " + fa.field.level + " " + fa.field.target + "  score " + session.score);
            if (fa.field.IsTimerLevel())
                sb.Append("  time " + Math.Ceiling(session.timeLeft));
            else
                sb.Append("  moves " + session.movesCount);
            sb.AppendLine();
        }
        for (int y = height - 1; y >= 0; y--)
        {
            sb.Append(y.ToString().PadLeft(2)).Append(" |");
            for (int x = 0; x < width; x++)
                sb.Append(Cell(fa.GetSlot(x, y)).PadLeft(4));
            sb.AppendLine();
        }
        sb.Append("    ");
        for (int x = 0; x < width; x++)
            sb.Append(x.ToString().PadLeft(4));
        sb.AppendLine();
        TutorialManager tutorial = TutorialManager.instance;
        if (tutorial != null && tutorial.isTutorialOnProgress)
            sb.AppendLine("tutorial: swipe " + tutorial.fromX + " " + tutorial.fromY + " " + tutorial.toX + " " + tutorial.toY + " (only these two chips answer)");
        return sb.ToString();
    }

    /// <summary>One slot: chip id, a bomb letter before it, "j" for a jelly under it; "#" a block.</summary>
    public static string Cell(Slot slot)
    {
        if (slot == null)
            return ".";
        Chip chip = slot.GetChip();
        string s;
        if (chip == null)
            s = slot.GetComponentInChildren<Block>() != null ? "#" : "-";
        else
        {
            string prefix;
            switch (chip.chipType)
            {
            case "VertBomb": prefix = "V"; break;
            case "SimpleBomb": prefix = "B"; break;
            default: prefix = ""; break;
            }
            s = prefix + chip.id;
        }
        if (slot.GetComponentInChildren<Jelly>() != null)
            s += "j";
        return s;
    }
}
