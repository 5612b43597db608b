using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Board tile; rests at local y 12.5, which the landing bounce in OnPlayerArrive also returns to.
/// </summary>
public class mTile : MonoBehaviour {

	public int ColumnNumber;
	public int Step = 1;
	private int Alphabet = -1;
	public bool IsHaveFriend = false;
	public bool IsDirLeft = true;
	private bool isTurn = false;									//going to turn tile or not.
	private int Gold = 0;

	private bool IsHaveObject = false;

	private GameObject BasicPlate;
	private GameObject TurnPlate;
	private GameObject FriendObject;
	private GameObject ObjMovePlate;
	private GameObject ObjTurnPlate;

	public GameObject GoldPrefab;

	//Awake the object in prefabs. not in editor.
	void Awake()
	{
		// Loaded at runtime, so any prefab assigned in the inspector is replaced.
		GoldPrefab = Resources.Load("Prefab/Global/Coin") as GameObject;
		Vector3 arrowPos = transform.localPosition;
		arrowPos.y = 12.5f;
		transform.localPosition = arrowPos;
	}

	//Return column location of the tile.
	public int GetColumnNumber() 
	{
		return this.ColumnNumber;
	}

	//Set plate of this tile
	public void SetPlate (GameObject[] Plates) 
	{
		Vector3 childPosition = Vector3.zero;

		//If exists previous plate.
		if (transform.FindChild ("Plate") != null) 
		{
			GameObject existPlatePrefab = transform.FindChild ("Plate").gameObject;
			childPosition = existPlatePrefab.transform.position;
			Destroy (existPlatePrefab);
		}
		if (transform.FindChild ("default") != null) 
		{
			GameObject existPlatePrefab = transform.FindChild ("default").gameObject;
			childPosition = existPlatePrefab.transform.position;
			Destroy (existPlatePrefab);
		}

		// Drops any height of the old plate, so the new plates sit on the tile's own level.
		childPosition.y = 0;

		//Find for plate on prefabs.
		BasicPlate 	= Plates[0];
		TurnPlate 	= Plates[1];

		//Instantiate them.
		GameObject movePlateObj 	= Instantiate (BasicPlate);
		GameObject turnPlateObj 	= Instantiate (TurnPlate);

		//Change names.
		movePlateObj.name 	= "MovePlate";
		turnPlateObj.name 	= "TurnPlate";
		
		//When the tile have MovePlate by default, Set position of the Plate to the default position's.
		movePlateObj.transform.position = childPosition;
		turnPlateObj.transform.position = childPosition;
		
		//Give the tile location of the plate.
		movePlateObj.transform.SetParent (transform);
		turnPlateObj.transform.SetParent (transform);

		//Set plate object local've relation with parent.
		movePlateObj.transform.localPosition = Vector3.zero;
		turnPlateObj.transform.localPosition = Vector3.zero;
		// Each plate prefab must have a child named "default", or this throws.
		movePlateObj.transform.FindChild("default").localPosition = Vector3.zero;
		turnPlateObj.transform.FindChild("default").localPosition = Vector3.zero;

		//Active plates.
		if (!isTurn) 
		{
			movePlateObj.SetActive (true);
			turnPlateObj.SetActive (false);
		}
		else 
		{
			turnPlateObj.SetActive (true);
			movePlateObj.SetActive (false);
		}

		//For change plate type later.
		ObjMovePlate 	= movePlateObj;
		ObjTurnPlate 	= turnPlateObj;
	}

	//Set the tile to turn tile.
	public void SetTurnTile(bool isSetTurn) 
	{
		isTurn = isSetTurn;
	}

	//Set the tile to turn tile.
	public void SetTurnTileVisual()
	{
		changeTileTypeToTurn ();
	}

	//Set the tile to move tile.
	public void SetMoveTileVisual()
	{
		changeTileTypeToMove ();
	}

	//Return this tile is turn tile or not.
	public bool IsTurnTile() 
	{
		return this.isTurn;
	}

	private void changeTileColor(int tileX, int tileY) 
	{

	}

	/// <summary>
	/// Requires SetPlate to have run first; otherwise the plate fields are null.
	/// </summary>
	private void changeTileTypeToMove()
	{
		ObjMovePlate.SetActive (true);
		ObjTurnPlate.SetActive (false);
	}

	private void changeTileTypeToTurn()
	{
		ObjTurnPlate.SetActive (true);
		ObjMovePlate.SetActive (false);
	}

	//Make FriendObject on the tile.
	public void MakeFriend(cFriend friend)
	{
		//Don't make duplicated friend.
		if (this.IsHaveFriend == true)
			return;

		//Save FrineObject.
		this.FriendObject = friend.FriendObject;

		//SetParent, scale and local position.
		friend.FriendObject.transform.SetParent (transform);
		friend.FriendObject.transform.localScale = new Vector3 (0.4f, 0.4f, 0.4f);
		friend.FriendObject.transform.localPosition = new Vector3 (0, 34, 0);

		//Mark for tile has FriendObject.
		IsHaveFriend = true;
	}

	IEnumerator GetImageToFriendThumb(string imgUrl) 
	{
		print ("GetImageToFriendThumb: " + imgUrl);
		WWW www = new WWW (imgUrl);
		
		yield return www;
		
		// Expects a child "FriendObject" with a "Thumb" SpriteRenderer under this tile; the sprite
		// uses 10 pixels per unit and a bottom-left pivot.
		if(www.isDone && www.error == null )
		{
			GameObject thumb 	= transform.FindChild("FriendObject").FindChild("Thumb").gameObject;
			Texture2D texture	= www.texture;
			Sprite image 		= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 10);
			
			thumb.GetComponent<SpriteRenderer>().sprite = image;
		}
	}

	//Main chr will be moved by press the button. (use this object as move pointer.)
	public void MakeChr() 
	{
		//Make chr object.
		GameObject chrPrefab = Resources.Load("Prefab/Global/Chr") as GameObject;
		GameObject chr = Instantiate(chrPrefab);

		//SetParent, scale and local position.
		chr.transform.SetParent (transform, false);

		// Overwritten by both branches below.
		chr.transform.localPosition = new Vector3 (2.0f, 22.0f, 1.0f);

		// Facing left places the figure at x 10 turned 270 degrees; otherwise at z -10 with no
		// turn.
		if (IsDirLeft) 
		{
			chr.transform.localPosition = new Vector3 (10.0f, 16.0f, 0);
			chr.transform.rotation = Quaternion.Euler (0, 270, 0);
		}
		else 
		{
			chr.transform.localPosition = new Vector3 (0, 16.0f, -10.0f);
			chr.transform.rotation = Quaternion.Euler (0, 0, 0);
		}

		chr.name = "ChrObject";
	}

	//Make gold object.
	public void MakeGold() 
	{
		GameObject bonus = Instantiate(GoldPrefab);
		
		//Move bonus object to this tile.
		bonus.transform.SetParent (transform, false);
		
		bonus.transform.localPosition = new Vector3(0, 32, 0);
		bonus.name = "MapObject";
	}

	//Return the gold value to this tile has.
	public int GetGold() 
	{
		return this.Gold;
	}

	//Set the tile has gold.
	public void SetGold(bool isLeft) 
	{
		// Gold is always 1 here; the isLeft argument does not change it.
		Gold = 1;
		IsHaveObject = true;
		MakeGold ();
	}
	
	//Set Alphabet to this tile.
	public void SetAlphabet(int alphabet) 
	{
		Alphabet = alphabet;
		IsHaveObject = true;
	}
	
	//Get Alphabet value.
	public int GetAlphabet() 
	{
		return Alphabet;
	}
	
	//Make alphabet object on the tile.
	public void MakeAlphabet(int alphabet) 
	{
		print ("MakeAlphabet: ");
		
		string alphaName = string.Empty;
		
		//Get Alphabet name.
		if (alphabet == 1) 
			alphaName = "B";
		else if (alphabet == 2) 
			alphaName = "O";
		else if (alphabet == 3) 
			alphaName = "N";
		else if (alphabet == 4) 
			alphaName = "U";
		else if (alphabet == 5) 
			alphaName = "S";
		
		//Make Alphabet object.
		GameObject bonusPrefab = Resources.Load ("Prefab/Global/Bonus_" + alphaName) as GameObject;
		
		if (bonusPrefab != null) {
			
			GameObject bonus = Instantiate (bonusPrefab);
			
			//Move bonus object to this tile.
			bonus.transform.SetParent (transform, false);
			
			// Uses the prefab's world y right after parenting, minus 16, as the local height.
			bonus.transform.localPosition = new Vector3 (0, bonus.transform.position.y - 16, 0);
			bonus.name = "MapObject";
		}
	}

	//When the player arrived in the tile.
	public void DoBoing() 
	{
	}

	//Show Object in the tile when player arrived. play boing when arrive.
	public void OnPlayerArrive()
	{
		// Dips the tile to y 3 after 0.05 s, then springs back to the rest height 12.5 set in
		// Awake; both heights must stay in step.
		transform.DOLocalMoveY (3f, 0.02f).SetDelay (0.05f).SetEase(Ease.OutQuint).OnComplete (() => {
		
			transform.DOLocalMoveY (12.5f, 0.3f).SetEase(Ease.OutBack);
			
			});

		// Coins, letters and bonus objects all share the name "MapObject"; only the first one
		// found is shown and sent SetGone.
		Transform mapObject = transform.FindChild ("MapObject");
		
		if (mapObject != null)
		{
			mapObject.gameObject.SetActive(true);
			// The object must have a SetGone method, or SendMessage logs an error.
			mapObject.gameObject.SendMessage("SetGone");
		}
		
		if (FriendObject != null)
		{
			print ("SetGone: #" + Step);
			FriendObject.gameObject.SendMessage("SetGone");
		}
	}

	//Set bonus object.
	public void SetBonusObject(GameObject obj) 
	{
		// Named "MapObject" so OnPlayerArrive finds it on landing.
		obj.transform.SetParent (transform, false);
		obj.transform.localPosition = new Vector3(0, 32, 0);
		obj.name = "MapObject";
	}

	public void OnPlayerLeave() 
	{
	}
}
