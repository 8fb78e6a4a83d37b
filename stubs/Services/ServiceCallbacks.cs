// Stand-in helper shared by the phone service stand-ins (Game Center, Flurry, local notifications,
// Mobclix, Youmi): each call prints one line, and answers arrive on a later frame, as the native
// plug-ins deliver them through their manager objects.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceCallbacks : MonoBehaviour
{
    private static ServiceCallbacks instance;
    private static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

    /// <summary>Prints "[Service] call arg1 arg2".</summary>
    internal static void Print(string service, string call, params object[] args)
    {
        Console.WriteLine("[" + service + "] " + call + (args.Length > 0 ? " " + string.Join(" ", args) : string.Empty));
    }

    internal static void Later(Action answer)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("ServiceCallbacks");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<ServiceCallbacks>();
        }
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    private void Update()
    {
        foreach (KeyValuePair<int, Action> answer in pending.ToArray())
        {
            if (answer.Key >= Time.frameCount) continue;
            pending.Remove(answer);
            answer.Value();
        }
    }
}
