using System.Collections.Generic;
using UnityEngine;

/// <summary>Builds small scenes in this process for the rule tests, on the engine stand-in.</summary>
internal static class SceneBuilder
{
    /// <summary>Loads an empty scene: every object not kept on load is gone.</summary>
    internal static void Fresh()
    {
        EngineHost.RegisterScene("rules", delegate { });
        EngineHost.LoadFirstScene("rules");
    }

    internal static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineHost.Step();
    }

    internal static exAtlas Atlas(params string[] names)
    {
        exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
        atlas.spriteNames = new List<string>(names);
        return atlas;
    }

    internal static GameObject Obj(string name, Transform parent, float x)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        return go;
    }

    /// <summary>A button showing <paramref name="sprite"/> from the atlas.</summary>
    internal static T Button<T>(string name, Transform parent, exAtlas atlas, string sprite) where T : Component
    {
        GameObject go = Obj(name, parent, 0f);
        go.AddComponent<BoxCollider>();
        T button = go.AddComponent<T>();
        go.GetComponent<exSprite>().SetSprite(atlas, atlas.GetIndexByName(sprite));
        return button;
    }

    /// <summary>A controller over one emitter; its object is set up inactive so that Awake sees the settings.</summary>
    internal static ParticleController Particles(GameObject go, float initTime, float timeActive)
    {
        bool active = go.active;
        go.active = false;
        ParticleEmitter emitter = Obj("Emitter", go.transform, 0f).AddComponent<ParticleEmitter>();
        emitter.maxEnergy = 0.1f;
        ParticleController.ParticleEmiterHandler handler = new ParticleController.ParticleEmiterHandler();
        handler.particleSystem = emitter;
        handler.initTime = initTime;
        handler.timeActive = timeActive;
        ParticleController controller = go.AddComponent<ParticleController>();
        controller.particlesSystem = new ParticleController.ParticleEmiterHandler[] { handler };
        go.active = active;
        return controller;
    }
}
