/*
 * An empty MonoBehaviour with no fields or behaviour of its own.
 */
using UIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Synovik.Meta.Chests;
using Synovik.Meta.Data;

namespace UILogic {
    public class DebugCurrency : MonoBehaviour
    {
    }
}
