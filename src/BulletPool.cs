using UnityEngine;

public class BulletPool : MonoBehaviour {

	public int id;
	private int next;

	/// <summary>
	/// The children of the pool are handed out in turn; the first Transform found is the pool's own.
	/// </summary>
	public GameObject GetNext () {
		Transform[] pool = GetComponentsInChildren<Transform>(true);
		next = next % (pool.Length - 1) + 1;
		return pool[next].gameObject;
	}
}
