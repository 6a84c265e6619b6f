// Stand-in for Unity's engine services: time, levels, settings, input and logging. Where Unity
// advances or keeps something by itself, the host sets it through the members marked as the
// stand-in's own.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }

        // the stand-in's own: starts a frame unscaledDeltaTime seconds after the previous one
        public static void Advance(float unscaledDeltaTime) {
            unscaledTime += unscaledDeltaTime;
            deltaTime = unscaledDeltaTime * timeScale;
            timeSinceLevelLoad += deltaTime;
        }
    }

    // Loading a level destroys the objects of the current one; no scene content is loaded.
    // With no build settings here, a level loaded by name has the index -1.
    public static class Application {
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; }
        // the stand-in's own: whether Quit was called
        public static bool quitRequested { get; private set; }

        public static void Quit() {
            quitRequested = true;
        }

        public static void LoadLevel(int index) {
            Load(index, null);
        }

        public static void LoadLevel(string name) {
            Load(-1, name);
        }

        private static void Load(int index, string name) {
            foreach (GameObject gameObject in GameObject.scene.ToArray())
                Object.Destroy(gameObject);
            loadedLevel = index;
            loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
        }
    }

    public static class QualitySettings {
        private static int level;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public enum KeyCode {
        Escape = 27
    }

    public static class Input {
        // the stand-in's own: the keys pressed this frame, added and cleared by the host
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) {
            return keysDown.Contains(key);
        }
    }

    public enum CursorLockMode {
        None,
        Locked
    }

    public static class Cursor {
        public static CursorLockMode lockState;
        public static bool visible;
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Gizmos {
        // the stand-in's own: the last wire cube drawn
        public static Bounds wireCube;

        public static void DrawWireCube(Vector3 center, Vector3 size) {
            wireCube = new Bounds(center, size);
        }
    }

    public sealed class ExecuteInEditMode : Attribute {
    }
}
