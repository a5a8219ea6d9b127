/*
 * Turns the object every frame by speed degrees per second around its local axes.
 */
using UnityEngine;

public class PayBackRotation : MonoBehaviour {
	public Vector3 speed = new Vector3();

	void Update () {
		var dt = Time.deltaTime;
		transform.rotation *=  Quaternion.Euler(speed * dt);
	}
}
