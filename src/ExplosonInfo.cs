using UnityEngine;

[System.Serializable]
public class ExplosonInfo {

	public int explosonID;
	//added to the ship's position
	public Vector3 offset;
}
