/*
 * A component with no members that MobController leaves attached when returned.
 */
using UnityEngine;

public class MobPart : MonoBehaviour {
}
