// Building blocks for the scenes the example builds in code. Art is blank: sprites are names in one
// atlas, clips are names and lengths, and shaded objects are renderers with a coloured material.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds scene objects in code for the level and menu scenes. Obj is the base: each builder here
/// that creates an object calls it, then adds components such as a box collider, an exSprite, an
/// exSpriteFont, a coloured MeshRenderer, a particle controller with a child emitter, or a camera.
/// Sprites share one static exAtlas that Sprite creates on first use and grows by name, so each
/// sprite name maps to one index for the rest of the run. Buttons and toggles get their collider
/// and click sound here, and their sprite names are also their atlas names.
/// </summary>
internal static class Kit
{
    /// <summary>
    /// Shared by every SpriteOn call across all scenes; null until the first Sprite call, and
    /// nothing here resets it afterwards.
    /// </summary>
    private static exAtlas atlas;

    internal static GameObject Obj(string name, Transform parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        // The object is parented before its local values are set, so position, rotation and scale
        // are relative to the parent, or to the world when parent is null.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    internal static BoxCollider Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    internal static AudioClip Clip(string name, float length) { return new AudioClip(name, length); }

    internal static AudioClip[] Clips(string name, int count, float length)
    {
        AudioClip[] clips = new AudioClip[count];
        // Clips are numbered from one: Clips("Thunder", 2, 1.5f) gives "Thunder 1" and "Thunder
        // 2", each 1.5 long.
        for (int i = 0; i < count; i++) clips[i] = Clip(name + " " + (i + 1), length);
        return clips;
    }

    internal static AudioClip[] PlayList() { return new AudioClip[] { Clip("Theme A", 90f), Clip("Theme B", 75f) }; }

    /// <summary>The scenes' one atlas; each name used gets a sprite.</summary>
    private static int Sprite(string name)
    {
        if (atlas == null) atlas = ScriptableObject.CreateInstance<exAtlas>();
        // The Contains check adds a name only once, so repeated calls with the same name return
        // the same index.
        if (!atlas.spriteNames.Contains(name)) atlas.spriteNames.Add(name);
        return atlas.GetIndexByName(name);
    }

    internal static exSprite SpriteOn(GameObject go, string name)
    {
        // An existing exSprite is reused, so several calls on one object re-point that one
        // component instead of adding more.
        exSprite sprite = go.GetComponent<exSprite>() ?? go.AddComponent<exSprite>();
        sprite.SetSprite(atlas, Sprite(name));
        return sprite;
    }

    /// <summary>A button whose sprites are its name, and its name with " Click" when pressed.</summary>
    internal static SpriteButton Button(string name, Transform parent, float x, float y, float z, float width, float height)
    {
        GameObject go = Obj(name, parent, x, y, z);
        Box(go, new Vector3(width, height, 1f));
        SpriteButton button = go.AddComponent<SpriteButton>();
        // The click sprite is applied first only to put its name in the atlas; the normal sprite
        // applied next is the one left showing.
        SpriteOn(go, name + " Click");
        SpriteOn(go, name);
        button.buttonNormalName = name;
        button.buttonClickName = name + " Click";
        button.buttonClickSound = Clip("Click", 0.2f);
        return button;
    }

    internal static ToggleButton Toggle(string name, Transform parent, float x, float y, float z, params string[] states)
    {
        GameObject go = Obj(name, parent, x, y, z);
        Box(go, new Vector3(20f, 20f, 1f));
        ToggleButton toggle = go.AddComponent<ToggleButton>();
        // Every state name enters the atlas, then the first state is applied again so that it is
        // the one shown.
        foreach (string state in states) SpriteOn(go, state);
        SpriteOn(go, states[0]);
        toggle.buttonStates = new List<string>(states);
        toggle.buttonClickSound = Clip("Click", 0.2f);
        return toggle;
    }

    internal static exSpriteFont Font(string name, Transform parent, float x, float y, float z, string text)
    {
        exSpriteFont font = Obj(name, parent, x, y, z).AddComponent<exSpriteFont>();
        font.text = text;
        return font;
    }

    internal static GameObject Shade(string name, Transform parent, float x, float y, float z, Color color)
    {
        GameObject go = Obj(name, parent, x, y, z);
        Material material = new Material(name);
        material.color = color;
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    /// <summary>A particle controller over one emitter on a child; it emits for <paramref name="timeActive"/> seconds.</summary>
    internal static ParticleController Particles(string name, Transform parent, float x, float y, float z, float timeActive)
    {
        GameObject go = Obj(name, parent, x, y, z);
        ParticleEmitter emitter = Obj("Emitter", go.transform, 0f, 0f, 0f).AddComponent<ParticleEmitter>();
        emitter.maxEnergy = 0.5f;
        ParticleController controller = go.AddComponent<ParticleController>();
        ParticleController.ParticleEmiterHandler handler = new ParticleController.ParticleEmiterHandler();
        handler.particleSystem = emitter;
        handler.timeActive = timeActive;
        controller.particlesSystem = new ParticleController.ParticleEmiterHandler[] { handler };
        return controller;
    }

    internal static Camera Cam(string name, string tag, float orthographicSize, Vector3 position)
    {
        GameObject go = Obj(name, null, position.x, position.y, position.z);
        go.tag = tag;
        Camera cam = go.AddComponent<Camera>();
        // A size of zero or less gives a perspective camera; the level's camera passes 0 and the
        // HUD camera 111.
        cam.orthographic = orthographicSize > 0f;
        cam.orthographicSize = orthographicSize;
        return cam;
    }
}
