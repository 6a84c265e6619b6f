using UnityEngine;

public class FakeParallax : MonoBehaviour {
    public Vector2 ParallaxScale;

    private Vector2 startPosition;

    // Use this for initialization
    void Start() {
        startPosition = transform.position;
    }

    // Update is called once per frame
    void Update() {
        if (Camera.main == null) return;

        // Offset is camera travel times ParallaxScale: camera moved 10 with scale 0.5 moves this
        // 5, and scale 1 tracks the camera.
        Vector2 delta = (Vector2)Camera.main.transform.position - startPosition;
        delta.x *= ParallaxScale.x;
        delta.y *= ParallaxScale.y;

        transform.position = startPosition + delta;
    }
}
