/*
 * Reuses instances instead of instantiating and destroying them, with one static stack of inactive
 * instances per prefab. Spawn pops an inactive instance or instantiates a new one, and Destroy
 * deactivates an instance and pushes it onto its prefab's stack. Each spawned instance remembers
 * its source prefab, so calling Spawn on either the prefab or an instance draws from the same
 * stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PG.ObjectPooling
{
    public class PoolableObject : MonoBehaviour
    {
        private static readonly Dictionary<PoolableObject, Stack<PoolableObject>> pools =
            new Dictionary<PoolableObject, Stack<PoolableObject>>();

        private PoolableObject prefab;

        public PoolableObject Spawn(Vector3 position) => Spawn(position, Quaternion.identity);

        public PoolableObject Spawn(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            PoolableObject source = prefab != null ? prefab : this;
            PoolableObject instance = null;
            if (pools.TryGetValue(source, out var pool))
            {
                // Pops until it finds an instance that still exists and is inactive; objects Unity
                // has destroyed compare equal to null, and active ones are skipped, and both kinds
                // are dropped from the stack.
                while (pool.Count > 0 && (instance == null || instance.gameObject.activeSelf))
                    instance = pool.Pop();
            }

            if (instance == null || instance.gameObject.activeSelf)
            {
                instance = Instantiate(source, position, rotation, parent);
                // Recording the source lets Destroy find the right stack; an object that Spawn did
                // not create keeps a null prefab.
                instance.prefab = source;
            }
            else
            {
                instance.transform.SetParent(parent);
                instance.transform.position = position;
                instance.transform.rotation = rotation;
            }

            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Destroy()
        {
            // Unity's overloaded == makes a destroyed object equal to null, so a call on an object
            // that is already gone does nothing.
            if (this == null)
                return;
            gameObject.SetActive(false);
            // Objects that did not come from Spawn are only deactivated, never pooled.
            if (prefab == null)
                return;
            if (!pools.TryGetValue(prefab, out var pool))
                pools[prefab] = pool = new Stack<PoolableObject>();
            // Keeps each instance in its stack at most once when Destroy is called repeatedly.
            if (!pool.Contains(this))
                pool.Push(this);
        }

        public void Destroy(float delay)
        {
            // Unity will not start a coroutine on an inactive or disabled behaviour, so in that
            // case the object is returned to the pool at once.
            if (isActiveAndEnabled)
                StartCoroutine(DestroyAfter(delay));
            else
                Destroy();
        }

        private IEnumerator DestroyAfter(float delay)
        {
            yield return new WaitForSeconds(delay);
            Destroy();
        }
    }
}
