/*
 * Triggers the attached voxel Exploder, then destroys this game object.
 */
using UnityEngine;

public class mFriend : MonoBehaviour {
	
	public void SetGone() {
		GetComponent<PicaVoxel.Exploder>().Explode();
		Destroy(gameObject);
	}
}
