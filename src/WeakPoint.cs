/*
 * A memberless marker that MobController detaches and deactivates when broken.
 */
using UnityEngine;

public class WeakPoint : MonoBehaviour {
}
