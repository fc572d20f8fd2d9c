/*
 * An abstract base that makes subclasses implement spawn; it holds no state of its own.
 */
using UnityEngine;

public abstract class SpawnableAI : MonoBehaviour {

	public abstract void spawn();
}
