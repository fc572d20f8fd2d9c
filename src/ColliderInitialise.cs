/*
 * An empty behaviour that declares no fields or methods.
 */
using UnityEngine;

public class ColliderInitialise : MonoBehaviour {
}
