using UnityEngine;

public class PowerupScript : MonoBehaviour {

	public Powerups.PowerupType myType;
	//how long it lasts once deployed
	public float myTime = 5.0f;
}
