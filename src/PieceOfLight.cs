/*
 * Registers with the GameController-tagged controller at Start. A trigger reports the piece got
 * and deactivates it, so it counts once.
 */
using UnityEngine;

public class PieceOfLight : MonoBehaviour {
    private GameController controller;

    void Start() {
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        controller.AddPiece(this);
    }

    void OnTriggerEnter2D(Collider2D other) {
        controller.GotPiece(this);
        gameObject.SetActive(false);
    }
}
