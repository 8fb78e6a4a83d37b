using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the example program, as its own process with its own save folder, and reads what it prints.</summary>
internal sealed class Run
{
    /// <summary>Commands from the main menu to the level selection, to level 1, and a launching swipe.</summary>
    internal const string ToLevelSelect = "frames 1;tap 1 - Play Button;frames 60;";
    internal const string Play = ToLevelSelect + "tap LevelCard01/CardBackgroundTop;frames 60;";
    internal const string Swipe = "swipe 0.5 0.2 0.5 0.9;";

    internal readonly string Folder;
    internal string Output = string.Empty;

    internal Run() : this(SaveTests.UseFreshDataFolder()) { }

    internal Run(string folder) { Folder = folder; }

    internal string SaveFile { get { return File.ReadAllText(Path.Combine(Folder, "zombiebrain.sav")); } }

    /// <summary>Starts the example at <paramref name="scene"/> and feeds it the command lines.</summary>
    internal Run Start(string commands, string scene = "MainMenu", string lang = null)
    {
        ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet");
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "example.dll"));
        start.ArgumentList.Add(scene);
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.UseShellExecute = false;
        start.Environment["PERSISTENT_DATA_PATH"] = Folder;
        if (lang != null) start.Environment["LANG"] = lang;
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            process.StandardInput.Close();
            Output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
        }
        return this;
    }

    /// <summary>As Start, but inside this process after <paramref name="prepare"/> has made the test's own calls.</summary>
    internal Run StartInProcess(string commands, Action<InProcess> prepare)
    {
        InProcess run = new InProcess();
        prepare(run);
        Output = run.Run(Folder, commands.Replace(";", "\n") + "\n");
        return this;
    }

    internal string[] Lines { get { return Output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray(); } }

    /// <summary>The lines that `show NAME` printed, in order.</summary>
    internal string[] Shown(string name) { return Lines.Where(l => l.StartsWith(name + ": ")).ToArray(); }

    /// <summary>The numbers of "name=(x, y, z)" in a shown line.</summary>
    internal static float[] Vector(string shown, string name)
    {
        string inside = shown.Split(name + "=(")[1].Split(')')[0];
        return inside.Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>The text of a shown line.</summary>
    internal static string Text(string shown) { return shown.Split("text=\"")[1].Split('"')[0]; }

    internal static float Distance(float[] a, float[] b)
    {
        return (float)Math.Sqrt(a.Zip(b, (x, y) => (x - y) * (x - y)).Sum());
    }

    internal int Count(string line) { return Lines.Count(l => l == line); }

    internal void Has(string line) { Assert.Contains(line, Lines); }
}
