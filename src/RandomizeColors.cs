/*
 * Looks up and keeps this object's ParticleSystem the first time LateUpdate runs.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class RandomizeColors : MonoBehaviour {
    
    private ParticleSystem ps;

	void LateUpdate ()
    {   
        if (ps == null)
        {
            ps = GetComponent<ParticleSystem>();
        }
	}
}
