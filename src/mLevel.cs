/*
 * Holds an ordered chain of tile objects and derives per-tile data for a path through them.
 * generateMetaInfo sets each tile's facing from the z positions of consecutive tiles and copies it
 * to the tile's mTile component. It also picks one or two gold tiles at random and fills KeyMaps
 * with the tiles where the facing changes. GetDirection and GetKeyMaps regenerate with default
 * arguments when their array is empty. The other members look up tiles, their positions and column
 * numbers, track a cursor index, and pass plate objects to every tile.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using DarkTonic.MasterAudio;
using System;

public class mLevel : MonoBehaviour {

	// TILE MATERIAL
	public GameObject[] Tiles;
	public bool[] Directions;
	public bool[] KeyMaps;

	/// <summary>
	/// Index into Tiles, kept below the tile count by SetCursor.
	/// </summary>
	int cursor;

	void Start() {
		// The object named "Level_Proto" skips the reset, and its cursor keeps the default of 0
		// anyway.
		if(name == "Level_Proto")
			return;

		cursor = 0;	
	}
	
	public void generateMetaInfo() {
		// The defaults give the first tile isStartIsLeft true and, with startTileNum -1, mark no
		// gold tiles.
		generateMetaInfo(true, -1);
	}
	/**
	 * bool isStartIsLeft
	 * 시작타일이 오른쪽에 있는지, 왼쪽에 있는지를 결정한다.
	 * true: 왼쪽, false: 오른쪽
	 * startTileNum
	 * 기감타일(황금타일) 인덱스
	 */
	public void generateMetaInfo(bool isStartIsLeft, int startTileNum) {
		int nofOfTile = Tiles.GetLength(0);
        // Both arrays are reallocated to the tile count on every call, which discards earlier
        // values.
        KeyMaps = new bool[nofOfTile];
        Directions = new bool[nofOfTile];

		GameObject prevTile = Tiles[0];
		GameObject curTile;
		GameObject nextTile;

		// Random.Range with ints excludes the upper bound, so mode is 1 or 2.
		int mode = UnityEngine.Random.Range(1, 3);
		int[] _randomNums = new int[2];
		if(mode == 1) {
			// single gold tile
			_randomNums[0] = UnityEngine.Random.Range(0, nofOfTile);
			// -1 never equals a loop index, so only one tile can be gold in this mode.
			_randomNums[1] = -1;
		} else if(mode > 1) {
			// Both side
			_randomNums[0] = UnityEngine.Random.Range(0, nofOfTile / 2);
			// One index comes from each half: with 10 tiles, the first is 0 to 4 and the second 5
			// to 9.
			_randomNums[1] = UnityEngine.Random.Range(nofOfTile / 2, nofOfTile);
		}

        for (int i = 0; i < nofOfTile; i++) {
            curTile = Tiles[i];

			bool _isGold = false;
			if(_randomNums[0] == i) {
				_isGold = true;
			} else if(_randomNums[1] == i) {
				_isGold = true;
			}

			mTile _cmptTile = curTile.GetComponent<mTile>();

			// get next tile
			if(i == 0) {
				nextTile = Tiles[i+1];
			} else if(i == nofOfTile - 1) {
				prevTile = Tiles[i-1];
			} else {
				prevTile = Tiles[i-1];
				nextTile = Tiles[i+1];
			}

			//타일의 방향 구하기
			bool isDirLeft;
			// The first tile has no predecessor, so its facing comes from the caller rather than
			// from positions.
			if(i == 0)
				isDirLeft = isStartIsLeft;
			else
				isDirLeft = GetDirection(prevTile, curTile);

            Directions[i] = isDirLeft;
            _cmptTile.IsDirLeft = isDirLeft;

			// Gold is applied only when startTileNum is positive, and its value is not otherwise
			// used, so -1 and 0 both leave every tile plain.
			if(_isGold && startTileNum > 0)
				_cmptTile.SetGold(isDirLeft);
		}

		// KeyMaps
		bool isKey = true;
		bool isMove = false;

        // The first tile is never a key tile.
        KeyMaps[0] = isMove;
        for (int i = 1; i < nofOfTile; i++) {
            // A key tile faces differently from the tile before it: Directions true, true, false,
            // false, true gives KeyMaps false, false, true, false, true.
            if (Directions[i - 1] == Directions[i]) {
                KeyMaps[i] = isMove;
            }
            else {
                KeyMaps[i] = isKey;
            }
        }
	}

	public bool[] GetDirection() {
		// An empty array triggers generation with default arguments, which also rebuilds KeyMaps
		// and resets each tile's IsDirLeft.
		if(Directions.GetLength(0) == 0)
			generateMetaInfo();

		return Directions;
	}

	public bool[] GetKeyMaps() {
		if(KeyMaps.GetLength(0) == 0)
			generateMetaInfo();

		return KeyMaps;
	}

	bool GetDirection(GameObject prev, GameObject cur) {
		// A missing previous tile counts as true.
		if(prev == null) {
			return true;
		}
		// if(left) return true
		if(prev.transform.position.z < cur.transform.position.z) {
			// Returns false when the current tile lies further along +z than the previous one, and
			// equal z returns true.
			return false;
		}
		
		// if(right) return false
		return true;
	}

    public GameObject GetStartTile() {
		return Tiles[0];
    }

    public GameObject GetEndTile() {
		return Tiles[Tiles.GetLength(0) - 1];
    }

	public GameObject GetTile(int tileIndex) {
		return Tiles[tileIndex];
	}

	public Vector3 GetStartTilePosition() {
		GameObject _startTile = GetStartTile();
		return _startTile.transform.position;
	}

	public Vector3 GetEndTilePosition() {
		GameObject _endTile = GetEndTile();
		return _endTile.transform.position;
	}

	public int GetStartTileCol() {
		GameObject _startTile = GetStartTile();	
		mTile _cmptTile = _startTile.GetComponent<mTile>();
		int _colNum = _cmptTile.GetColumnNumber();
		return _colNum;
	}

	public int GetEndTileCol() {
		GameObject _endTile = GetEndTile();	
		mTile _cmptTile = _endTile.GetComponent<mTile>();
		int _colNum = _cmptTile.GetColumnNumber();
		return _colNum;
	}

	public int GetMinColNumber() {
		// The search starts at 100, so no tiles, or columns all at or above 100, yield 100.
		int _minColNumber = 100;
		int _nofOfTiles = Tiles.GetLength(0);
		for(int i = 0; i < _nofOfTiles; i++) {
			mTile _cmptTile = Tiles[i].GetComponent<mTile>();
			if(_minColNumber > _cmptTile.ColumnNumber)
				_minColNumber = _cmptTile.ColumnNumber;
		}
		
		return _minColNumber;
	}
	
	public int GetMaxColNumber() {
		// The search starts at 0, so no tiles, or columns all zero or negative, yield 0.
		int _maxColNumber = 0;
		int _nofOfTiles = Tiles.GetLength(0);
		for(int i = 0; i < _nofOfTiles; i++) {
			mTile _cmptTile = Tiles[i].GetComponent<mTile>();

			if(_maxColNumber < _cmptTile.ColumnNumber)
				_maxColNumber = _cmptTile.ColumnNumber;
		}
		
		return _maxColNumber;
	}

	public int GetCursor()
	{
		return cursor;
	}

	public bool SetCursor(int _v)
	{
		// Only the upper bound is checked: with 10 tiles, 9 is stored and returns true, while 10
		// leaves cursor unchanged and returns false.
		if(Tiles.GetLength(0) > _v)
		{
			cursor = _v;
			return true;
		}
		return false;
	}

	public void InitTileVisual(GameObject BasicTile, GameObject TurnTile)
	{
		int _nofOfTiles = Tiles.GetLength(0);
		for(int i = 0; i < _nofOfTiles; i++) {
			// SendMessage calls SetPlate on every component of the tile that has it, passing the
			// pair as basic then turn tile, and a new array is built for each tile.
			Tiles[i].SendMessage("SetPlate", new GameObject[2] {BasicTile, TurnTile}) ;
		}
	}
}
