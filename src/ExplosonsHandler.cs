using UnityEngine;

public class ExplosonsHandler : MonoBehaviour {

	/// <summary>
	/// Each kind of explosion is a child BulletPool whose id is the explosonID.
	/// </summary>
	public GameObject GetExploson (int explosonID) {
		foreach(BulletPool pool in GetComponentsInChildren<BulletPool>(true))
		{
			if(pool.id == explosonID)
			{
				return pool.GetNext();
			}
		}
		return null;
	}
}
