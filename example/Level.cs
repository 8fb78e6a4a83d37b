// The level layout, registered under the twelve level scene names that the level cards load.
using UnityEngine;

internal static class Level
{
    internal static void Register()
    {
        for (int i = 1; i <= 12; i++) EngineHost.RegisterScene("Level" + i.ToString("00"), delegate { });
    }

    internal static bool Hit(string[] args) { return true; }

    internal static bool Trigger(string[] args) { return true; }
}
