// The example's commands: frames, tap, swipe, drag, key, hit, trigger, show, quit. Each turns into
// what the engine would feed the game: frames of 1/30 s, touches and mouse, keys, and the physics
// engine's reports.
using System;
using System.Globalization;
using UnityEngine;

internal sealed class Commands
{
    /// <summary>Runs one command line; false once the program should end.</summary>
    internal bool Run(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return true;
        string[] words = line.Split(new char[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "frames": return Frames(int.Parse(rest));
            case "tap": return Tap(rest);
            case "swipe": return Swipe(Numbers(rest));
            case "drag": return Drag(Numbers(rest.Replace("both", string.Empty))[0], rest.EndsWith("both"));
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                return Frame();
            case "hit": return Level.Hit(rest.Split(' ')) && Frame();
            case "trigger": return Level.Trigger(rest.Split(' ')) && Frame();
            case "show": Show(rest); return true;
            case "quit": Quit(); return false;
        }
        Console.WriteLine("unknown command: " + line);
        return true;
    }

    private static float[] Numbers(string text)
    {
        return Array.ConvertAll(text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
    }

    /// <summary>One frame; the game's Application.Quit ends the program after it.</summary>
    private static bool Frame()
    {
        EngineHost.Step();
        if (!EngineHost.QuitRequested) return true;
        Quit();
        return false;
    }

    private static bool Frames(int n)
    {
        for (int i = 0; i < n; i++)
            if (!Frame()) return false;
        return true;
    }

    private static void Quit()
    {
        EngineHost.Quit();
        Console.WriteLine("quit");
    }

    private static bool Touch(TouchPhase phase, Vector2 position, Vector2 delta, bool bothButtons = false)
    {
        bool down = phase == TouchPhase.Began || phase == TouchPhase.Moved;
        EngineHost.SetTouch(phase, position, delta);
        EngineHost.SetMouse(position, down, down && bothButtons);
        return Frame();
    }

    /// <summary>Touch and mouse down on the object's collider, then up on the next frame.</summary>
    private static bool Tap(string name)
    {
        GameObject go = Find(name);
        Collider c = go != null ? go.collider : null;
        if (c == null)
        {
            Console.WriteLine("tap " + name + ": no active object with a collider");
            return true;
        }
        foreach (Camera cam in Camera.allCameras)
        {
            Vector3 p = cam.WorldToScreenPoint(c.bounds.center);
            RaycastHit hit;
            if (p.x < 0f || p.y < 0f || p.x > Screen.width || p.y > Screen.height || p.z <= 0f) continue;
            if (!Physics.Raycast(cam.ScreenPointToRay(p), out hit) || hit.collider != c) continue;
            return Touch(TouchPhase.Began, p, Vector2.zero) && Touch(TouchPhase.Ended, p, Vector2.zero);
        }
        Console.WriteLine("tap " + name + ": not on screen");
        return true;
    }

    /// <summary>Down at the first point, up at the second a frame later; points are screen fractions.</summary>
    private static bool Swipe(float[] f)
    {
        Vector2 from = new Vector2(f[0] * Screen.width, f[1] * Screen.height);
        Vector2 to = new Vector2(f[2] * Screen.width, f[3] * Screen.height);
        return Touch(TouchPhase.Began, from, Vector2.zero) && Touch(TouchPhase.Ended, to, to - from);
    }

    /// <summary>Holds at the screen's centre, moves dx pixels over ten frames, then lets go; "both" holds both mouse buttons.</summary>
    private static bool Drag(float dx, bool bothButtons)
    {
        const int steps = 10;
        Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f), step = new Vector2(dx / steps, 0f);
        if (!Touch(TouchPhase.Began, p, Vector2.zero, bothButtons)) return false;
        for (int i = 0; i < steps; i++)
        {
            p += step;
            if (!Touch(TouchPhase.Moved, p, step, bothButtons)) return false;
        }
        return Touch(TouchPhase.Ended, p, Vector2.zero);
    }

    /// <summary>The first active object of that name or path, else the first inactive one.</summary>
    internal static GameObject Find(string name)
    {
        GameObject[] all = EngineHost.FindAll(name);
        GameObject active = Array.Find(all, go => go.active);
        return active != null ? active : (all.Length > 0 ? all[0] : null);
    }

    /// <summary>Prints how many objects have the name, and the first one's state.</summary>
    private static void Show(string name)
    {
        GameObject go = Find(name);
        GameObject[] all = EngineHost.FindAll(name);
        string line = name + ": count=" + all.Length + (all.Length > 1 ? " activeCount=" + Array.FindAll(all, g => g.active).Length : string.Empty);
        if (go != null)
        {
            line += " active=" + go.active + " position=" + go.transform.position;
            if (go.transform.localScale != Vector3.one) line += " scale=" + go.transform.localScale;
            if (go.collider != null) line += " collider=" + go.collider.enabled;
            exSpriteFont font = go.GetComponent<exSpriteFont>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (font != null || mesh != null) line += " text=\"" + (font != null ? font.text : mesh.text) + "\"";
            exSprite sprite = go.GetComponent<exSprite>();
            if (sprite != null) line += " sprite=" + sprite.spriteName;
            Renderer renderer = go.GetComponent<Renderer>();
            if (renderer != null && renderer.sharedMaterial != null) line += " alpha=" + renderer.sharedMaterial.color.a.ToString("0.00", CultureInfo.InvariantCulture);
            AudioSource source = go.GetComponent<AudioSource>();
            if (source != null) line += " volume=" + source.volume.ToString(CultureInfo.InvariantCulture);
            AudioSource[] playing = Array.FindAll(go.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);
            if (playing.Length > 0) line += " playing=" + string.Join(",", Array.ConvertAll(playing, a => a.clip.name));
            Rigidbody body = go.GetComponent<Rigidbody>();
            if (body != null) line += " velocity=" + body.velocity + " kinematic=" + body.isKinematic;
            Joint joint = go.GetComponent<Joint>();
            if (joint != null) line += " joint=" + (joint.connectedBody != null ? joint.connectedBody.name : "none");
        }
        Console.WriteLine(line);
    }
}
