// The start: plays the engine's part. It registers the scenes and prefabs, loads the first scene
// (MainMenu, or the one named on the command line), then runs the commands read from standard
// input, one a line, printing "scene NAME" on each load.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Menus.Register();
        Level.Register();
        EngineHost.SceneLoaded += delegate(string name) { Console.WriteLine("scene " + name); };
        EngineHost.LoadFirstScene(args.Length > 0 ? args[0] : "MainMenu");
        Commands commands = new Commands();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!commands.Run(line.Trim())) break;
    }
}
