/*
 * Steers the gameplay camera. StartAfterSplash snaps it to the target plus a fixed offset, and
 * after that Update eases toward that point every frame. On death, ShakeCamera stops following,
 * records the player's facing and shakes the camera. SetDieMode then parents the camera to the
 * player, gives it a local pose for that side and tweens the orthographic size to 91.9.
 */
using DG.Tweening;
using UnityEngine;

public class mPlayCamera : MonoBehaviour {
       
	public GameObject FollowingTarget;

	public float followingSpeed = 8.0f;

	public float cameraX = -4.11f;
	public float cameraY = 18.8f;
	public float cameraZ = -2.77f;
	
    public Vector3 OnDieLeftPosition = new Vector3(-4.5f, 49.0f, 23.9f);   
    public Vector3 OnDieRightPosition = new Vector3(15.5f, 49.0f, 43.9f);  
    public Vector3 OnDieLeftRotation = new Vector3(47.9f, 203.5f, 6.5f);    
    public Vector3 OnDieRightRotation = new Vector3(47.9f, 203.5f, 6.5f);     
    
	/// <summary>
	/// Only ShakeCamera sets this, copying it from the player's isLeft; SetDieMode reads it to pick
	/// the left or right pose.
	/// </summary>
	bool isPlayerLeft = true;

	bool isFollowing;
	Camera thisCamera;

	/// <summary>
	/// Built once in Start from cameraX/Y/Z. Update uses this copy, while StartAfterSplash reads
	/// the fields directly.
	/// </summary>
	Vector3 PosRevCamera;

    public void SetTarget(GameObject newTarget)
    {
        FollowingTarget = newTarget;
    }

	public void SetDieMode(GameObject newTarget)
	{
		isFollowing = false;
		this.transform.SetParent(newTarget.transform);

		Vector3 localPos = OnDieLeftPosition;

		// if 플레이어 isRight ...
		if (!isPlayerLeft) {
			localPos = OnDieRightPosition;
		}

		this.transform.localPosition = localPos;

		if (!isPlayerLeft) {
			this.transform.localRotation = Quaternion.Euler(OnDieRightRotation);
		} else {
			this.transform.localRotation = Quaternion.Euler(OnDieLeftRotation);
		}

		GetComponent<Camera>().DOOrthoSize(91.9f, 0.5f).SetEase(Ease.InQuad);
	}

    void Start()
    {
        thisCamera = GetComponent<Camera>();
        PosRevCamera = new Vector3(cameraX, cameraY, cameraZ);
    }

	public void ShakeCamera(GameObject Player)
	{

		isFollowing = false;
		isPlayerLeft = Player.GetComponent<mPlayer>().isLeft;
		thisCamera.DOShakePosition(0.1f, 6.0f, 10, 90).OnComplete(() => {
			SetDieMode(Player);
		});
	}

	public void StartAfterSplash()
	{
		Vector3 posPlayCamera =  new Vector3(FollowingTarget.transform.position.x, FollowingTarget.transform.position.y, FollowingTarget.transform.position.z);
	    posPlayCamera += new Vector3(cameraX, cameraY , cameraZ);
	        
        transform.position = posPlayCamera;
        isFollowing = true;
    }

    void Update()
    {
        if (isFollowing)
        {
			Vector3 dest = FollowingTarget.transform.position + PosRevCamera;
            // Each frame covers a followingSpeed*deltaTime share of the remaining gap, for example
            // 8*0.016 = 0.128, so the camera eases in instead of snapping.
            transform.position = Vector3.Lerp(transform.position, dest, followingSpeed * Time.deltaTime);
        }
    }    
}
