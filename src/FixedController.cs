/*
 * Each frame applies a z torque of horizontal times speedFactor times frame time to the Rigidbody,
 * then scales angular velocity down to maxAngularSpeed when it is faster; entering a trigger
 * zeroes horizontal.
 */
using UnityEngine;

public class FixedController : MonoBehaviour {
    public float horizontal = 0;
    public float speedFactor = 50;
    public float maxAngularSpeed = 20;

    void OnTriggerEnter() {
        // Stop movement when entering trigger
        horizontal = 0;
    }

    void Update() {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        rigidbody.AddTorque(0, 0, -horizontal * speedFactor * Time.deltaTime);

        if (rigidbody.angularVelocity.magnitude > maxAngularSpeed) {
            rigidbody.angularVelocity = rigidbody.angularVelocity * maxAngularSpeed / Mathf.Abs(rigidbody.angularVelocity.magnitude);
        }
    }
}
