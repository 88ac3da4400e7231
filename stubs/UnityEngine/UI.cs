// A plain stand-in for the Unity engine's UI text and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new();
        internal static string pending;
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
