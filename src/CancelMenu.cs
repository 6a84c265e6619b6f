/*
 * Handles the UI cancel event: while time is stopped, it tells the GameController on the
 * GameController-tagged object to unpause.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CancelMenu : MonoBehaviour, ICancelHandler
{
    public void OnCancel(BaseEventData eventData) {
        if (Time.timeScale <= float.Epsilon) {
            // Cancel pressed while paused: unpause game
            GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().Pause(false);
        }
    }
}
