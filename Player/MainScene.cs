// The Main scene's root objects with their components and the references the scene sets; every
// other serialized field gets the engine stand-in's blank placeholder.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class MainScene
{
    /// <summary>
    /// Creates the scene's root objects one after another, each with the component type passed
    /// last. Where a callback is given, it receives the new GameObject and fills the references
    /// that component needs. GameplayManager, FloatingTextManager and Initializer get no callback,
    /// so their fields are left as created.
    /// </summary>
    public static void Build()
    {
        EngineLoop.CreateSceneObject("ResourceManager", true, go =>
        {
            ResourceManager resources = go.GetComponent<ResourceManager>();
            // tp1 holds one blank sprite named "a1". tp2 holds 90 blanks named "tp2_0" through
            // "tp2_89".
            resources.tp1 = new[] { Blank<Sprite>("a1") };
            resources.tp2 = Enumerable.Range(0, 90).Select(i => Blank<Sprite>("tp2_" + i)).ToArray();
        }, typeof(ResourceManager));
        // Enum.GetNames lists the BGM names in order of their values, so each clip sits at the
        // index of its name in that list.
        EngineLoop.CreateSceneObject("AudioManager", true, go =>
            go.GetComponent<AudioManager>().bgmAudioClip = Enum.GetNames(typeof(BGM)).Select(n => Blank<AudioClip>(n)).ToArray(),
            typeof(AudioManager));
        EngineLoop.CreateSceneObject("UIManager", true, go =>
        {
            UIManager ui = go.GetComponent<UIManager>();
            // DestroyImmediate removes the title screen object at once rather than at the end of
            // the frame, before the tutorial is set up.
            UnityEngine.Object.DestroyImmediate(ui.titleScreen.gameObject);
            BuildTutorial(ui.tutorial);
        }, typeof(UIManager));
        EngineLoop.CreateSceneObject("GameplayManager", true, null, typeof(GameplayManager));
        EngineLoop.CreateSceneObject("FloatingTextManager", true, null, typeof(FloatingTextManager));
        EngineLoop.CreateSceneObject("Initializer", true, null, typeof(Initializer));
    }

    // The tutorial overlay: one name field, the avatar choices and the first gyros to choose from.
    static void BuildTutorial(TutorialManager tutorial)
    {
        tutorial.gameObject.SetActive(false);
        // Get and Set reach private fields by reflection. The tutorial's own nameInputField object
        // is destroyed, and the field is then pointed at the nickname member of its UiNickname, so
        // the tutorial reads the name from there.
        UiNickname nickname = (UiNickname)Get(tutorial, "ifNickname");
        UnityEngine.Object.DestroyImmediate(((Component)Get(tutorial, "nameInputField")).gameObject);
        Set(tutorial, "nameInputField", nickname.nickname);
        for (int i = 1; i <= 3; i++)
            Child((GameObject)Get(tutorial, "step44"), "avatar" + i, typeof(AvatarListTutorial), ("intAvatar", i));
        // Each id becomes a child. For example, 4 gives an object named "gyroGD004" whose
        // component gets id "GD004" and intGyro 4.
        foreach (int gyro in new[] { 1, 4, 22, 34 })
            Child((GameObject)Get(tutorial, "step48a"), "gyroGD" + gyro.ToString("000"), typeof(GyroListTutorial),
                ("id", "GD" + gyro.ToString("000")), ("intGyro", gyro));
    }

    static void Child(GameObject parent, string name, Type component, params (string field, object value)[] values)
    {
        GameObject go = EngineLoop.CreateSceneObject(name, false, g =>
        {
            foreach ((string field, object value) in values) Set(g.GetComponent(component), field, value);
        }, component);
        // The object is parented to the step before SetActive(true) is called. The false keeps the
        // object's local layout rather than its world position.
        go.transform.SetParent(parent.transform, false);
        go.SetActive(true);
    }

    /// <summary>
    /// Only instance fields declared on the runtime type or public ones it inherits are found. A
    /// name that is not found gives null, and Get or Set then throw a NullReferenceException.
    /// </summary>
    static FieldInfo Field(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    static object Get(object target, string field) => Field(target, field).GetValue(target);
    static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

    // Art that is not here: the engine stand-in's blank asset of that name.
    static T Blank<T>(string name) where T : UnityEngine.Object
    {
        return Resources.Load<T>(name);
    }
}
