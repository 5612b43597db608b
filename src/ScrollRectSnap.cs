using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using SmartLocalization;
using UnityEngine.SceneManagement;

public class ScrollRectSnap : MonoBehaviour
{
	public RectTransform panel;
	public RectTransform center;
	public GameObject[] prefab;
	public GameObject UiManager;

	public Text BestStepText;
	public Text TotalStepText;
	public Text CoinText;

	public GameObject btnFree;      //기존 버튼 = 무료버튼
	public GameObject btnPrice;

	public Text txtStore;
	public Text txtName;
	public Text txtPrice;
	public Text txtCondition;
	public Text txtGeneralCash;
	public Text txtPriceCash;
	public Text txtPriceSold;

	public RectTransform PopupBuyCharacter;

	//Material
	public Material NormalMaterial;
	public Material HiddenMaterial;

	private LanguageManager locManager;
	/// <summary>
	/// -1 means nothing is selected yet, so the first Update always counts as a change and fills
	/// the labels and buttons.
	/// </summary>
	private int currentSelectedPly = -1;
	private float[] distance;
	private bool dragging;
	public int bttnDistance = 300;

	private int minButtonNum;
	public float objectScale = 1.7f;

	private bool isLoaded;

	private void OnEnable()
	{
		// This shows the PlayerPrefs "money" balance, which is kept apart from PlayData gold.
		// buyCharacterWithCash parses this text back, so it must hold a plain integer.
		txtGeneralCash.text = PlayerPrefs.GetInt("money", 0) + "";

		this.locManager = LanguageManager.Instance;

		this.LoadData();		//데이터 로드
		this.RefreshChrMaterial();
	}

	//Refresh coins and other statuses
	private void RefreshStatus()
	{
		//Best step
		BestStepText.text = PlayData.GetBestStep().ToString();

		TotalStepText.text = PlayData.GetTotalStep().ToString();

		//coins..
		CoinText.text = PlayData.GetGold().ToString();

		// Counts prefabs whose id is in the owned list. Owned ids with no matching prefab are not
		// counted, and duplicates count once per prefab because of the break.
		var chrs = PlayData.GetChrStoreData();
		var prefSize = this.prefab.Length;
		var storeCounter = 0;

		for (int i = 0; i < this.prefab.Length; i++)
		{
			var characterData = this.prefab[i].GetComponent<CharacterData>();
			var id = characterData.id;

			var isUnlocked = false;
			foreach (var chr in chrs)
			{
				if (chr == id)
				{
					print(this.prefab[i].name + " is Mine!");
					isUnlocked = true;
					break;
				}
			}

			if (isUnlocked)
			{
				++storeCounter;
			}
		}

		// For example, 3 owned of 10 shows "3/10".
		this.txtStore.text = storeCounter + "/" + prefSize;
	}

	//initial start (not each time screen started/activated)
	private void Awake()
	{
		this.isLoaded = false;
	}

	//Load character data
	private void LoadData()
	{
		// Once isLoaded is set, later OnEnable calls do not spawn the carousel again.
		if (this.isLoaded)
		{
			return;
		}

		// Update indexes distance per prefab, so it has to be allocated before the first Update.
		distance = new float[prefab.Length];

		//Collection data from database for player
		var chrs = PlayData.GetChrStoreData();

		print("Stored Character Count: " + chrs.Count);

		RefreshStatus();

		//화면에 캐릭터들 띄우기....
		for (var i = 0; i < this.prefab.Length; i++)
		{
			// Replaces each prefab entry with its spawned instance. From here on, rotation,
			// scaling and material code act on scene objects.
			prefab[i] = Instantiate(prefab[i], this.center.transform.position, Camera.main.transform.rotation) as GameObject;		//prefab = 카메라 위치랑 캐릭 위치 맞추기
			prefab[i].AddComponent<RectTransform>();															//렉트 트렌스폼 추가
			prefab[i].transform.SetParent(panel.transform);

			Vector3 pos = prefab[i].GetComponent<RectTransform>().anchoredPosition;
			// Spaces characters bttnDistance apart: index 2 at 300 sits at +600.
			pos.x += i * this.bttnDistance;
			prefab[i].GetComponent<RectTransform>().anchoredPosition = pos;
			prefab[i].transform.localPosition = new Vector3(prefab[i].transform.localPosition.x, prefab[i].transform.localPosition.y + 20f, -100f);		// 캐릭터 위치 위치값
		}

		this.isLoaded = true;
	}

	//보유 여부에 따라 캐릭터 재질 바꾸기
	private void RefreshChrMaterial()
	{
		var chrs = PlayData.GetChrStoreData();
		var prefSize = this.prefab.Length;

		for (int i = 0; i < prefSize; i++)
		{
			var characterData = this.prefab[i].GetComponent<CharacterData>();
			var id = characterData.id;

			var isMine = false;
			foreach (var chr in chrs)
			{
				if (chr == id)
				{
					print(this.prefab[i].name + " is Mine!");
					isMine = true;
					break;
				}
			}

			if (isMine)
			{
				print("MINE");
				characterData.SetMaterial(NormalMaterial);
			}
			else
			{
				print("NOT MINE");
				characterData.SetMaterial(HiddenMaterial);
			}
		}
	}

	//Start rotation on screens
	public void BeginRotate()		//캐릭터 회전
	{
		for (int i = 0; i < this.prefab.Length; i++)
		{
			prefab[i].transform.localRotation = Quaternion.Euler(0, 200, 0);
			// Spins from 200 to 560 degrees, a full turn every 3 seconds. It loops forever with
			// linear ease, so there is no pause between turns. FastBeyond360 keeps the full turn
			// instead of the shortest path, which would be no rotation at all.
			prefab[i].transform.DOLocalRotate(new Vector3(0, 560, 0), 3, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);		//캐릭터 3초동안 돌리기
		}
	}

	//회전 멈추기
	public void StopRotate()
	{
		for (int i = 0; i < this.prefab.Length; i++)
		{
			prefab[i].transform.localRotation = Quaternion.Euler(0, 200, 0);
			// The tween is killed without completing, so the 200° pose set just before is kept.
			prefab[i].transform.DOKill();
		}
	}

	private void Update()
	{
		for (int i = 0; i < this.prefab.Length; i++)
		{
			// Only world x is compared; the character closest to center wins.
			this.distance[i] = Mathf.Abs(this.center.transform.position.x - this.prefab[i].transform.position.x);		// = 캐릭터 가운데 x축 -  캐릭[i] x 위치 = 절대값 출력
		}

		var minDistValue = Mathf.Min(this.distance);		//distance의 최소 값

		for (int i = 0; i < this.prefab.Length; i++)
		{
			// Exact equality holds because minDistValue comes from this array. On a tie, the
			// highest index ends up selected.
			if (minDistValue == this.distance[i])		//minDistValue ==  distance 배열의 i 번째
			{
				this.minButtonNum = i;		//가운데에 가장 가까운 캐릭터

				if (this.minButtonNum != this.currentSelectedPly)		//선택이 바뀌었을 때
				{
					// lookAtPrice sets the buttons from price and PlayerPrefs. The ownership check
					// below then decides their final state from PlayData.
					this.lookAtPrice(this.minButtonNum);					//금액 변화
					this.scaleButtonCenter(this.minButtonNum);				//중앙 고정
					this.currentSelectedPly = this.minButtonNum;			//버튼번호 = 현재 선택

					var chrs = PlayData.GetChrStoreData();

					var characterData = this.prefab[this.minButtonNum].GetComponent<CharacterData>();

					txtName.text = this.locManager.GetTextValue("Chr." + characterData.title);		// 캐릭터 이름
					txtPrice.text = characterData.reqPrice.ToString();								// 캐렉터 가격

					string cond;
					// Only one condition is shown, checked in this order: total steps, then best
					// step, then attendance. A value of 0 means no requirement.
					if (characterData.reqTotalStep > 0)											//characterData의 reqTotalStep > 0
					{
						cond = this.locManager.GetTextValue("Chr.Req.TotalHeader") + characterData.reqTotalStep.ToString() + this.locManager.GetTextValue("Chr.Req.TotalFooter");		//(종합)
					}
					else if (characterData.reqBestStep > 0)										//characterData의 reqBestStep > 0
					{
						cond = this.locManager.GetTextValue("Chr.Req.BestHeader") + characterData.reqBestStep.ToString() + this.locManager.GetTextValue("Chr.Req.BestFooter");					//새기록 달성
					}
					else if (characterData.reqAttendance > 0)									//characterData의 reqAttendance > 0
					{
						cond = this.locManager.GetTextValue("Chr.Req.AttendanceHeader") + characterData.reqAttendance.ToString() + this.locManager.GetTextValue("Chr.Req.AttendanceFooter");	//출석
					}
					else
					{
						cond = string.Empty;	//초기화
					}
					txtCondition.text = cond;

					var id = characterData.id;					//캐릭터의 id
					var isMine = false;						//보유 여부
					foreach (var chr in chrs)
					{
						if (chr == id)
						{
							isMine = true;					//보유한 캐릭터 목록에 id가 있으면 보유
							break;
						}
					}

					//무료버튼
					if (isMine)
					{
						this.btnFree.SetActive(true);
						this.btnPrice.SetActive(false);
					}
						//유료버튼
					else
					{
						this.btnPrice.SetActive(true);
						this.btnFree.SetActive(false);
					}
				}
			}
		}

		if (!this.dragging)									//드레그 중이 아니라면
		{
			// The target is the negative offset of the selection: index 2 at 300 puts the panel at
			// -600, bringing that character to center.
			this.LerpToBttn(this.currentSelectedPly * -this.bttnDistance);
		}
	}

	//선형보간
	private void LerpToBttn(int position)
	{
		// Covers 7 × deltaTime of the remaining gap each frame. At 60 fps that is about 12% per
		// frame, so it eases out, and its speed depends on the frame rate.
		float newX = Mathf.Lerp(this.panel.anchoredPosition.x, position, Time.deltaTime * 7f);				//패널의 x를 목표 위치로 보간
		Vector2 newPosition = new Vector2(newX, this.panel.anchoredPosition.y);								//렉트 패널의 새 위치
		this.panel.anchoredPosition = newPosition;
	}

	//버튼 확대 축소
	public void scaleButtonCenter(int minButtonNum)
	{
		//중앙의 고정 캐릭
		for (int i = 0; i < this.prefab.Length; i++)
		{
			if (i == minButtonNum)
			{
				StartCoroutine(this.ScaleTransform(this.prefab[i].transform, this.prefab[i].transform.localScale,
					new Vector3(this.objectScale, this.objectScale, this.objectScale)));
			}
			else
			{
				StartCoroutine(this.ScaleTransform(this.prefab[i].transform, this.prefab[i].transform.localScale, new Vector3(3f, 3f, 3f)));
			}
		}
	}

	//금액 변화
	public void lookAtPrice(int minButtonNum)
	{
		var characterData = this.prefab[minButtonNum].GetComponent<CharacterData>();

		// A value of 7 under the character's name marks a cash purchase; buyCharacterWithCash
		// writes it.
		if (characterData.price == 0 || PlayerPrefs.GetInt(characterData.name, -1) == 7)		//캐릭터 가격 == 0 또는 유저가 구매한 캐릭터
		{
			this.btnFree.SetActive(true);
			this.btnPrice.SetActive(false);
		}
		else
		{
			this.btnFree.SetActive(false);
			this.btnPrice.SetActive(true);

			// Cash price is price × CONVERSION_RATE. With a rate of 500, a price of 2 shows 1000.
			this.txtPriceCash.text = (CharacterData.CONVERSION_RATE * characterData.price) + "";
			this.txtPriceSold.text = characterData.price + " €";
		}
	}

	//Animate scale
	private IEnumerator ScaleTransform(Transform transformTrg, Vector3 initScale, Vector3 endScale)
	{
		var completeTime = 0.2f;
		var currentTime = 0.0f;
		var done = false;

		txtGeneralCash.color = new Color(255, 255, 255);

		while (!done)
		{
			var percent = currentTime / completeTime;
			if (percent >= 1)
			{
				// The last step clamps to 1, so the scale lands exactly on endScale after 0.2 s.
				percent = 1;
				done = true;
			}
			transformTrg.localScale = Vector3.Lerp(initScale, endScale, percent);			//캐릭터 선택 시 바뀌는 사이즈
			currentTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}

	//메서드 리스트
	//드레그 시작
	public void StartDrag()
	{
		this.dragging = true;
	}

	//드레그 종료
	public void EndDrag()
	{
		this.dragging = false;
	}

	//캐릭터 선택
	public void CharacterSelected()
	{
		//Item Buy
		var characterData = this.prefab[this.currentSelectedPly].GetComponent<CharacterData>();

		var chrName = characterData.name;			//캐릭터 이름
		var chrId = characterData.id;				//선택 캐릭터의 id
		PlayData.SetCharacterId(chrId);				//선택된 캐릭터의 id 저장

		print(chrName);

		//Screen Go to 'Play'
		SceneManager.LoadScene("Play");
	}

	//캐릭터 구매 버튼
	public void OnWillBuyCharacter()
	{
		this.PopupBuyCharacter.gameObject.SetActive(true);			// 추가 구매 팝업창 활성화
		this.PopupBuyCharacter.SendMessage("Show");

		var characterData = this.prefab[this.minButtonNum].GetComponent<CharacterData>();
		var myGold = PlayData.GetGold();
		var reqPrice = characterData.reqPrice;

		//Sufficient price to buy
		if (myGold >= reqPrice)
		{
			// The popup price is only set when the player can afford it.
			this.PopupBuyCharacter.SendMessage("SetPriceText", reqPrice);
		}
		//Insufficient price to buy
		else
		{
			//No need to do anything
		}
	}

	//현재 구매 중(잠껴진 캐릭) 처리
	public void OnProcessBuyCharacter()
	{
		var characterData = this.prefab[minButtonNum].GetComponent<CharacterData>();
		var chrId = characterData.id;

		var myGold = PlayData.GetGold();
		var reqPrice = characterData.reqPrice;

		//Sufficient price to buy (구매할 수 있을 정도로 골드가 충분히 있다)
		if (myGold >= reqPrice)
		{
			characterData.SetMaterial(NormalMaterial);			//기본 모드

			//Use gold
			PlayData.UseGold(reqPrice);

			//Add new character
			PlayData.AddChrStoreData(chrId);

			//Update store and gold text
			RefreshStatus();

			//Close
			PopupBuyCharacter.SendMessage("Close");			//팝업창 닫기

			//Set button texts
			btnFree.SetActive(true);
			btnPrice.SetActive(false);
		}

		//Insufficient price to buy
		else
		{
			//No need to do anything
		}
	}

	//캐쉬로 구매하기
	public void buyCharacterWithCash()
	{
		//캐릭터 데이터, 숫자로 바꾸기, 선택된 캐릭터 의 가격정보를 넣어준다
		var characterData = this.prefab[this.minButtonNum].GetComponent<CharacterData>();
		// The cast truncates: a price of 1.5 at rate 500 gives 750, and any fraction is dropped.
		var translated = (int)(CharacterData.CONVERSION_RATE * characterData.price);
		// Int32.Parse throws a FormatException if the label holds anything other than an integer.
		var money = Int32.Parse(this.txtGeneralCash.text);								//txtGeneralCash는 캐쉬 자체를 보여주는 것..

		if (translated <= money)													// 캐릭터 가격(골드) <= 나의 캐쉬(골드) = 캐릭터 구매 가능
		{
			money -= translated;													// 구매한 만큼 감소
			this.txtGeneralCash.text = money + "";

			this.btnFree.SetActive(true);											// 구매 했으니 무료 버튼으로!!
			this.btnPrice.SetActive(false);

			PlayerPrefs.SetInt(characterData.name, 7);								//유저의 구매한 캐릭터_ 
			// Only the PlayerPrefs balance changes here; PlayData gold is left alone.
			PlayerPrefs.SetInt("money", money);										//유저의 골드 = 남은 돈(캐쉬) 

			characterData.SetMaterial(NormalMaterial);
			PlayData.AddChrStoreData(characterData.id);
			RefreshStatus();
		}
		else
		{
			this.txtGeneralCash.color = new Color(255, 0, 0);						//캐쉬 빨간색으로
		}
	}

	//결제로 구매하기
	public void buyCharacterWithPayment()
	{
		var characterData = this.prefab[this.minButtonNum].GetComponent<CharacterData>();
		var price = characterData.price;
	}
}
