using UnityEngine;

public class Breakable : MonoBehaviour {
	public float breakForce = 10f;

	void OnCollisionEnter2D(Collision2D collision) {
        float force = collision.rigidbody.mass * collision.relativeVelocity.magnitude;
        if (force >= breakForce) {
            Debug.Log("TODO: activate broken pieces");
            gameObject.SetActive(false);
        }
    }
}
