// Stand-in for Unity's SceneManager, not Unity itself: code registered under a name builds each scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
}

public static class SceneManager
{
    static Dictionary<string, Action> scenes = new();
    static Scene active;

    // Stand-in only: what Unity's build settings list.
    public static void Register(string name, Action build) => scenes[name] = build;

    public static Scene GetActiveScene() => active;

    public static void LoadScene(string name)
    {
        if (!scenes.TryGetValue(name, out Action build))
        {
            Debug.LogError("Scene '" + name + "' is not in the build settings.");
            return;
        }
        GameObject.all.ForEach(g => g.destroyed = true);
        GameObject.all.Clear();
        active = new Scene { name = name };
        build();
    }
}
