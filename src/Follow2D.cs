/*
 * Each frame, eases this object by Factor of the remaining x/y gap toward Target and keeps its own
 * z. expected holds the unclamped eased point between frames, and only the written position is
 * clamped, so limits never slow the easing. With a Camera and a LimitsTag, the BoxCollider2D
 * bounds of each tagged object, shrunk by the view size, clamp that point, and the clamped point
 * nearest to it wins.
 */
using UnityEngine;

public class Follow2D : MonoBehaviour {
    public GameObject Target;
    public float Factor = 0.2f;
    public string LimitsTag;

    private Camera camera;
    private Vector3 expected;
    private Vector3 camSize;
    private GameObject[] limits;

    // Use this for initialization
    void Start() {
        camera = GetComponent<Camera>();

        expected = transform.position;

        if (camera != null && !string.IsNullOrEmpty(LimitsTag)) {
            limits = GameObject.FindGameObjectsWithTag(LimitsTag);
        }
    }

    // Update is called once per frame
    void Update() {
        // Target and old expected position
        Vector3 targetPosition = Target.transform.position;
        Vector3 expectedPosition = expected;

        // use another vec var for some reason
        Vector3 delta = targetPosition - expectedPosition;
        delta.z = 0;

        // update new expected position
        expected = expectedPosition + delta * Factor;

        Vector3 destination = expected;
        float distance = float.MaxValue;

        if (camera != null && !string.IsNullOrEmpty(LimitsTag)) {
            Vector2 camSize;
            if (camera.orthographic) {
                float orthographicSize = camera.orthographicSize;
                float orthographicWidth = orthographicSize * camera.aspect;
                camSize = new Vector2(orthographicWidth * 2, orthographicSize * 2);
            } else {
                // For a perspective camera, tan(fov/2) times the z gap between target and camera
                // gives half the visible height.
                float dist = Mathf.Abs(targetPosition.z - expectedPosition.z);
                float height = Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad * 0.5f) * dist;
                camSize = new Vector2(height * camera.aspect * 2, height * 2);
            }

            this.camSize = camSize;

            foreach (GameObject limit in limits) {
                BoxCollider2D limitCollider = limit.GetComponent<BoxCollider2D>();
                if (limitCollider == null) continue;
                // limit boundaries
                Bounds limitBounds = limitCollider.bounds;
                // Shrinks the box by the full view size, half on each side, so the view edge meets
                // the limit edge: a 20×10 box and a 16×9 view leave 4×1 of room for the centre.
                limitBounds.Expand(-camSize);

                float x = Mathf.Clamp(expected.x, limitBounds.min.x, limitBounds.max.x);
                float y = Mathf.Clamp(expected.y, limitBounds.min.y, limitBounds.max.y);
                Vector3 limitDestination = new Vector3(x, y, expectedPosition.z);

                float limitDistance = Vector3.Distance(limitDestination, expected);
                // distance starts at float.MaxValue, so the first limit with a collider is taken,
                // and later ones win only when closer.
                if (limitDistance < distance) {
                    distance = limitDistance;
                    destination = limitDestination;
                }
                
            }
        }

        transform.position = destination;
    }

    void OnDrawGizmos() {
        if (camera != null && !string.IsNullOrEmpty(LimitsTag)) {
            Gizmos.DrawWireCube(transform.position, camSize);
        }
    }
}
