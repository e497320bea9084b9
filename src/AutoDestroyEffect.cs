/*
 * Removes this game object once one run of the particle system's duration has passed.
 */
using UnityEngine;

public class AutoDestroyEffect : MonoBehaviour {
	
	public ParticleSystem particle;
	
	void Start () {
		Destroy(gameObject, particle.duration);
	}
}
