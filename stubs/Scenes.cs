// Stand-in for the game engine's scene loading and UI texts, and for the first-person controller.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>What the host builds for each scene, as the scene files would hold it.</summary>
        public static Dictionary<string, Action> scenes = new();
        public static string current;

        public static void LoadScene(string name)
        {
            Engine.Clear();
            current = name;
            scenes[name]();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>The controller's stand-in: the scripts only look it up and remove it; the host turns the camera.</summary>
    public class FirstPersonController : UnityEngine.MonoBehaviour
    {
    }
}
