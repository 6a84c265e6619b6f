/*
 * Disables its object when a 2D hit's mass times relative speed reaches breakForce, using the
 * other body's mass or, if it has none, this one's; mass 2 at speed 5 gives 10, enough for the
 * default.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
	public float breakForce = 10f;

	void OnCollisionEnter2D(Collision2D collision) {
        Rigidbody2D body = collision.rigidbody != null ? collision.rigidbody : collision.otherRigidbody;
        float force = body.mass * collision.relativeVelocity.magnitude;
        if (force >= breakForce) {
            Debug.Log("TODO: activate broken pieces");
            gameObject.SetActive(false);
        }
    }
}
