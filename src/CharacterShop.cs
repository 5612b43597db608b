/*
 * Finds the camera named "ShopCamera" at start, then on each left click casts a ray from it
 * through the pointer to test whether this object was hit.
 */
using UnityEngine;

public class CharacterShop : MonoBehaviour
{
    private Camera ShopCamera;
    private Ray ray;
    private RaycastHit hit;

	public CharacterShop()
	{

	}

	void Start()
	{		
		var arr = new Camera[Camera.allCamerasCount];
		Camera.GetAllCameras (arr);
		// If several cameras share the name, the last match in the array is kept.
		for(int i=0; i<arr.GetLength(0); i++)
		{			
			if(arr[i].name == "ShopCamera")
				ShopCamera = arr [i];		
		}
	}

	void Update ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ray = ShopCamera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, Mathf.Infinity))
			{
				if (hit.transform.gameObject == this.gameObject)
				{					
				}
			}
		}
	}		
}
