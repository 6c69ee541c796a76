/*
 * Asset holding an array of prefabs, created from the Prefab List menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName="Data", menuName="Prefab List", order=1)]
public class PrefabArray : ScriptableObject {
	public GameObject[] prefabs;
}
