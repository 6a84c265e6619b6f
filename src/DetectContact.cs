/*
 * Tracks the trigger colliders overlapping this object, grouped by layer, and raises OnEnter and
 * OnExit for each trigger event. Lookups take a layer name and convert it with
 * LayerMask.NameToLayer, while Any takes a mask. ContactCountChange is a hook for subclasses,
 * called with the new count after each add or remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DetectContact : MonoBehaviour {
    private readonly Dictionary<int, HashSet<Collider2D>> contactByType =
        new Dictionary<int, HashSet<Collider2D>>();
    /// <summary>
    /// Shared empty result for layers never seen, so lookups never return null.
    /// </summary>
    private readonly HashSet<Collider2D> emptySet = new HashSet<Collider2D>();

    public event Action<Collider2D> OnEnter;
    public event Action<Collider2D> OnExit;

    public bool this[string contactType] {
        get { return GetCountByType(contactType) > 0; }
    }

    public int GetCountByType(string contactType) {
        HashSet<Collider2D> set;
        if (!contactByType.TryGetValue(LayerMask.NameToLayer(contactType), out set))
            return 0;

        return set.Count;
    }

    public ICollection<Collider2D> GetCollidersByType(string contactType) {
        HashSet<Collider2D> set;
        if (!contactByType.TryGetValue(LayerMask.NameToLayer(contactType), out set))
            return emptySet;

        return set;
    }

    void OnTriggerEnter2D(Collider2D other) {
        HashSet<Collider2D> set;
        int layer = other.gameObject.layer;
        if (!contactByType.TryGetValue(layer, out set)) {
            set = new HashSet<Collider2D>();
            contactByType[layer] = set;
        }

        // A repeated enter for the same collider leaves the count unchanged.
        set.Add(other);

        ContactCountChange(layer, set.Count);

        if (OnEnter != null)
            OnEnter(other);
    }

    void OnTriggerExit2D(Collider2D other) {
        HashSet<Collider2D> set;
        int layer = other.gameObject.layer;
        // An exit with no recorded contact on that layer is logged as an error, and OnExit still
        // fires.
        if (!contactByType.TryGetValue(layer, out set) || set.Count == 0) {
            Debug.LogError(string.Format("Layer {0} unexpected exit.", layer));
        } else {
            set.Remove(other);

            ContactCountChange(layer, set.Count);
        }

        if (OnExit != null)
            OnExit(other);
    }

    public bool Any(LayerMask jumpLayers) {
        // A layer counts when it has contacts and its bit is set in the mask: layer 8 matches when
        // value & 256 is nonzero.
        return this.contactByType.Any(ct => ct.Value.Count > 0 && (jumpLayers.value & (1 << ct.Key)) != 0);
    }

    protected virtual void ContactCountChange(int layer, int newCount) {
    }
}
