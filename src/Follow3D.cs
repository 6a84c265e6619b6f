using UnityEngine;

public class Follow3D : MonoBehaviour {
    public GameObject Target;
    public float Factor = 0.2f;

    void Update() {
        // Target and old expected position
        Vector3 targetPosition = Target.transform.position;
        // Eases from the current position on all three axes, including z.
        Vector3 expectedPosition = transform.position;

        // use another vec var for some reason
        Vector3 delta = targetPosition - expectedPosition;
        
        // update new expected position
        transform.position = expectedPosition + delta * Factor;
    }
}
