// Drives the player in-process, as a user at the console would. Each run loads the game, the
// engine stand-in and the player into an isolation context of its own, so that the game's static
// state starts fresh, with a fresh data folder.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

public sealed class PlayerRun
{
    readonly AssemblyLoadContext _context = new Isolated();
    readonly StringWriter _output = new StringWriter();
    readonly object _session;
    int _read;

    public string data { get; }

    /// <summary>The text printed since the last command: its log lines and the screen.</summary>
    public string last { get; private set; }

    /// <summary>Starts the player on a scene; in_files are written to the data folder first.</summary>
    public PlayerRun(string in_scene, params (string name, string text)[] in_files)
    {
        data = Directory.CreateTempSubdirectory("player-test-").FullName;
        foreach ((string name, string text) in in_files)
        {
            System.IO.File.WriteAllText(Path.Combine(data, name), text);
        }
        Type session = Type("Session");
        _session = Activator.CreateInstance(session, data, _output);
        session.GetMethod("Start").Invoke(_session, new object[] { in_scene });
        Take();
    }

    void Take()
    {
        string all = _output.ToString();
        last = all.Substring(_read);
        _read = all.Length;
    }

    /// <summary>Runs console commands, one a line; returns what the last one printed.</summary>
    public string Do(params string[] in_commands)
    {
        foreach (string command in in_commands)
        {
            _session.GetType().GetMethod("Run").Invoke(_session, new object[] { command });
            Take();
        }
        return last;
    }

    public bool ended
    {
        get { return (bool)_session.GetType().GetProperty("ended").GetValue(_session); }
    }

    public Type Type(string in_name)
    {
        foreach (Assembly assembly in _context.Assemblies)
        {
            Type found = assembly.GetType(in_name);
            if (found != null)
            {
                return found;
            }
        }
        foreach (string name in new[] { "Player", "Game", "Stubs" })
        {
            Type found = _context.LoadFromAssemblyName(new AssemblyName(name)).GetType(in_name);
            if (found != null)
            {
                return found;
            }
        }
        throw new ArgumentException("no type " + in_name);
    }

    /// <summary>A test's own call into the game or a stand-in, e.g. to make a purchase succeed.</summary>
    public object Call(string in_type, string in_method, params object[] in_args)
    {
        return Type(in_type).GetMethod(in_method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, in_args);
    }

    /// <summary>A member of the first active component of that type, e.g. a scroll position.</summary>
    public object Member(string in_type, string in_member)
    {
        object found = Type("UnityEngine.Object").GetMethod("FindObjectOfType", new[] { typeof(Type) }).Invoke(null, new object[] { Type(in_type) });
        PropertyInfo property = found.GetType().GetProperty(in_member);
        return property != null ? property.GetValue(found) : found.GetType().GetField(in_member).GetValue(found);
    }

    public string File(string in_name)
    {
        string path = Path.Combine(data, in_name);
        return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : null;
    }

    sealed class Isolated : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName in_name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, in_name.Name + ".dll");
            return in_name.Name is "Player" or "Game" or "Stubs" && System.IO.File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}

/// <summary>Data folder files for a game saved in slot 0.</summary>
public static class Saved
{
    /// <summary>The player on a scene, with settings and the given slots (by default one in slot 0).</summary>
    public static PlayerRun Game(string in_scene, params (string, string)[] in_slots)
    {
        (string, string)[] files = new (string, string)[Math.Max(in_slots.Length, 1) + 1];
        files[0] = Settings();
        files[1] = Slot();
        in_slots.CopyTo(files, 1);
        return new PlayerRun(in_scene, files);
    }

    public static (string, string) Settings()
    {
        return ("settings.xml", "<settings><dataVersion>2017.11.29-pm</dataVersion><mute>False</mute><currentSaveSlot>0</currentSaveSlot></settings>");
    }

    public static (string, string) Slot(int in_slot = 0, string in_episode = "episode1", string in_file = "sc_day1_morningroom", string in_position = "0",
        string in_music = "neutral", string in_extra = "", string in_variables = "", string in_name = "Ann", string in_user = "autosave",
        string in_language = "en")
    {
        return (in_slot + "_" + in_user + ".xml", "<autosave><player>" + in_name + "</player><pronoun>theyThemTheirs</pronoun><gender>male</gender><currentEpisode>"
            + in_episode + "</currentEpisode><timestamp>1/2/2020 10:00:00</timestamp><variables>" + in_variables + "</variables><episode><baseURL>"
            + in_episode + "</baseURL><filename>" + in_file + "</filename><positionInFile>" + in_position + "</positionInFile><language>" + in_language + "</language><currentMusic>"
            + in_music + "</currentMusic><displayMode>normal</displayMode>" + in_extra + "</episode></autosave>");
    }
}
