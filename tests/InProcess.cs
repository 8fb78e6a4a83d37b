using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// Runs the example's command runner inside this process on fresh copies of the game and the example,
/// whose statics start anew, so that a test can first make its own calls to the stand-ins.
/// </summary>
internal sealed class InProcess : AssemblyLoadContext
{
    private readonly Assembly game;
    private readonly Assembly example;

    internal InProcess() : base(true)
    {
        game = LoadFromAssemblyName(new AssemblyName("Game"));
        example = LoadFromAssemblyName(new AssemblyName("example"));
    }

    protected override Assembly Load(AssemblyName name)
    {
        if (name.Name != "Game" && name.Name != "example") return null;
        foreach (Assembly loaded in Assemblies)
            if (loaded.GetName().Name == name.Name) return loaded;
        return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
    }

    /// <summary>Calls a static method of the game's fresh copy.</summary>
    internal void Call(string type, string method, params object[] args)
    {
        game.GetType(type).GetMethod(method).Invoke(null, args);
    }

    internal void Set(string type, string field, object value)
    {
        game.GetType(type).GetField(field).SetValue(null, value);
    }

    /// <summary>Runs Program.Main on the command lines with the save in <paramref name="folder"/>; returns what it printed.</summary>
    internal string Run(string folder, string commands)
    {
        TextWriter savedOut = Console.Out;
        TextReader savedIn = Console.In;
        StringWriter output = new StringWriter();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Console.SetOut(output);
        Console.SetIn(new StringReader(commands));
        try
        {
            example.GetType("Program").GetMethod("Main").Invoke(null, new object[] { new string[] { "MainMenu" } });
        }
        finally
        {
            Console.SetOut(savedOut);
            Console.SetIn(savedIn);
            Unload();
        }
        return output.ToString();
    }
}
