// The Main scene's root objects with their components and the references the scene sets; every
// other serialized field gets the engine stand-in's blank placeholder.
using System;
using System.Linq;
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        EngineLoop.CreateSceneObject("ResourceManager", true, go =>
        {
            ResourceManager resources = go.GetComponent<ResourceManager>();
            resources.tp1 = new[] { Blank<Sprite>("a1") };
            resources.tp2 = Enumerable.Range(0, 90).Select(i => Blank<Sprite>("tp2_" + i)).ToArray();
        }, typeof(ResourceManager));
        EngineLoop.CreateSceneObject("AudioManager", true, go =>
            go.GetComponent<AudioManager>().bgmAudioClip = Enum.GetNames(typeof(BGM)).Select(n => Blank<AudioClip>(n)).ToArray(),
            typeof(AudioManager));
        EngineLoop.CreateSceneObject("UIManager", true, go =>
        {
            UIManager ui = go.GetComponent<UIManager>();
            ui.tutorial.gameObject.SetActive(false);
            UnityEngine.Object.DestroyImmediate(ui.titleScreen.gameObject);
        }, typeof(UIManager));
        EngineLoop.CreateSceneObject("GameplayManager", true, null, typeof(GameplayManager));
        EngineLoop.CreateSceneObject("FloatingTextManager", true, null, typeof(FloatingTextManager));
        EngineLoop.CreateSceneObject("Initializer", true, null, typeof(Initializer));
    }

    // Art that is not here: the engine stand-in's blank asset of that name.
    static T Blank<T>(string name) where T : UnityEngine.Object
    {
        return Resources.Load<T>(name);
    }
}
