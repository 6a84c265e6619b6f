using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scene, time and pads are static: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Does Unity's part: each test starts on a new, empty level, loaded a second into the game
public abstract class HostTest {
    protected HostTest() {
        // Before the load, so each level starts at timeSinceLevelLoad 0 while unscaledTime has
        // moved on by at least 1 s.
        Time.Advance(1);
        Application.LoadLevel(0);
        // A previous test may have left the game paused, and the time scale is static.
        Time.timeScale = 1;
        Input.keysDown.Clear();
    }

    protected static T Add<T>(string tag = null) where T : Component, new() {
        return new GameObject(typeof(T).Name) { tag = tag }.AddComponent<T>();
    }

    protected static GameObject Child(GameObject parent, string name) {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // what the action logs, to standard output or to standard error
    protected static string Logged(Action action, bool error = false) {
        // The current writer is kept before the redirect so the finally restores it even if the
        // action throws.
        TextWriter original = error ? Console.Error : Console.Out, log = new StringWriter();
        Action<TextWriter> redirect = error ? Console.SetError : Console.SetOut;
        redirect(log);
        try {
            action();
        } finally {
            redirect(original);
        }
        // Trim drops the newline WriteLine adds, so one logged line compares as plain text.
        return log.ToString().Trim();
    }
}
