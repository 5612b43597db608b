using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharacterSelectGrid : MonoBehaviour {

	public GridLayoutGroup Grid; //determines grid layout
	public GameObject PlateForShop; //모델 아래 판
	public GameObject[] CharacterList; //모든 캐릭터 (모델링 추억의 캐릭터들)

	// Use this for initialization
	void Start () 
	{
		RefreshList();		//리스트 자동 갱신
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void OnHorizontalRefit()
	{
		Update ();
	}

	//Generates items for our shop to display
	public void RefreshList()
	{
		StartCoroutine(GenerateItems());		//코루틴 생성
	}

	/// <summary>
	/// Spawns a display copy of every character prefab under this object, then sizes the content
	/// rect to fit the rows used.
	/// </summary>
	public IEnumerator GenerateItems()
	{
		int col = 0;		//행
		int row = 0;			//열

		for(int i = 0; i < CharacterList.GetLength(0); i++)
		{
			//Character Sorting
			col = i % 3;
			// Three per row: i = 7 gives col 1, row 2.
			row = i / 3;			//캐릭터별 번호 생성

			//Create Model
			GameObject Player = Instantiate(CharacterList[i]);		//모델의 복제본을 생성(모델 개수만큼 출력!!!)
			// Shop copies keep only their visuals. Destroy takes effect at the end of the frame,
			// not at once.
			Destroy(Player.GetComponent<mPlayer>());						//캐릭터 컨트롤 삭제
			Destroy(Player.GetComponent<AudioSource>());					//오디오 소스 요소 삭제
			Player.AddComponent<RectTransform>();							//RectTransform 요소 추가
			Player.transform.SetParent(gameObject.transform);				//생성된 모델의 소속을 부모로 지정

			Player.transform.localScale = new Vector3(4,4,4);				//모델 크기 다 같게
			Player.transform.localPosition = new Vector3(0f,0f,-30f);		//로컬 포지션은 0,0,-30으로
			Player.transform.rotation = Quaternion.Euler(0,200,0);			//y축으로 200도 회전
			Player.transform.FindChild("Body").gameObject.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;	//생성된 모델(Body)의 Mesh Renderer(그림자 끄기) 컴포넌트

			GameObject Plate = Instantiate(PlateForShop);	//판 복제본 생성
			Plate.transform.SetParent(Player.transform);				//판을 생성된 모델의 자식으로 지정
			Plate.transform.localPosition = new Vector3(-10,-2,20);		//판 좌표값을 수정!!(x,y,z를 -10,-2,20으로)

			Player.AddComponent<CharacterShop>();						//생성타입마다 캐릭터 샵 붙이기
		}

		RectTransform rt = GetComponent<RectTransform>();				//렉트 트렌스폼 가져오기
		// Height covers the last row reached: 7 characters end on row 2, giving 3 × 320 = 960.
		// With an empty CharacterList, row stays 0 and the height is still 320.
		rt.sizeDelta = new Vector2(800, (row + 1) * 320);				//렉트 트랜스폼 앵커의 델타 값에 물체 크기 할당 Vector2(x~,y~)
		yield return new WaitForSeconds(0.1f);
	}
}
