/*
 * Runs one play session of a step-by-step tile path. It chains reused level objects into a path,
 * moves the player one tile per key press, and ends the run on a wrong key or an empty action
 * gauge, saving the result through PlayData. Tiles, KeyIsTurn and TileDirection are parallel lists
 * indexed by tile, and the step field (1-based, the tile the player stands on) indexes all three.
 * Awake places the bonus letters before any level is built, SetPlate must run before initStage,
 * and OnPlayButton starts the gauge drain. SetStep appends a new level once only 18 tiles remain
 * ahead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;
using DG.Tweening;
using System;
using UnityEngine.Advertisements;

public class mStage : MonoBehaviour
{
    private const float LevelSizeWidth = 128f;
    private const float LevelSizeHeight = 224f; //타일 2개가 출력된 화면 높이(y)값

    private const float colSize = 32f;

    public enum GameStates
    {
        IDLE,
        READY,
        PLAY,
        PAUSE,
        FINISH
    };

    private const int maxActionGaugeTime     = 5000;

    private const int kAlphabet_NONE = -1;
    private const int kAlphabet_B = 0;
    private const int kAlphabet_O = 1;
    private const int kAlphabet_N = 2;
    private const int kAlphabet_U = 3;
    private const int kAlphabet_S = 4;

    public enum BgType
    {
        SEA,
        SAND,
        GRASS,
        JUNGLE,
        ROCK,
        CAVE,
        MAGMA
    };

    /// <summary>
    /// Static, so one state is shared by every instance and read through the type; the input
    /// handlers act only in PLAY.
    /// </summary>
    public static GameStates GameState = GameStates.IDLE;

    [System.Serializable]
    public class cLevelDesign{
        public BgType BackgroundType;
        public int Count;
    }

    [System.Serializable]
    public class cLevelSources
    {
        public BgType BackgroundType;
        public GameObject[] Levels;
    }

    AudioSource AudioPlayer;
    public GameObject PopupManager;

    public Text LogText;
    public Text StepText;
    public Text[] BestRecordTexts;
    public Text[] CurGoldTexts;
    public Text[] TotalGoldTexts;

    public GameObject Player;
    public GameObject FlagBest;

    public List<cLevelDesign> LevelDesign;
    public List<cLevelSources> LevelPrefabs;

    private GameObject BasicPlate;
    private GameObject TurnPlate;


    /// <summary>
    /// Placed level objects in path order; they are the serialized level objects themselves,
    /// activated and moved, so the same object can be placed again.
    /// </summary>
    private List<GameObject> Levels;
    /// <summary>
    /// Index of the most recent pick within its source and the one before it; both start at 0 and
    /// are kept across background sources.
    /// </summary>
    int LastPlacedLevelIndex;
    int BeforeLastPlacedLevelIndex;

    /// <summary>
    /// Every tile in path order; the tile at index i has mTile.Step i+1.
    /// </summary>
    private List<GameObject> Tiles;

    /// <summary>
    /// KeyIsTurn[i] says whether reaching tile i needs the turn key rather than the move key.
    /// </summary>
    private List<bool> KeyIsTurn;
    private List<bool> TileDirection;

    private int Gold;
    private int step;
    private int removeLevelCount;

    /// <summary>
    /// Copied from KeyIsTurn[step] by SetStep, so it holds the key needed to reach the tile after
    /// the current one.
    /// </summary>
    private bool correctKey;

    public Slider ActionGauge;
    public Text RecordText;
    public Text BestRecordText;
    private bool isNewBest;

    public RectTransform NewAttendanceCharacterPopup;
    public RectTransform DailyRewardPopup;

    public Transform ShopController;

    private bool isInitPlayerRotation;
    public GameObject[] BonusObject;
    public GameObject BonusInPlayObj;

    private bool isGetBonus;

    private bool isLeft = true;

    private int initLevelCount = 3;

    public int OnStepRecoveryPercent = 30; //게이지 증가할 때 maxGauge 기준 퍼센트
    /// <summary>
    /// Remaining action time, from 0 to maxActionGaugeTime; the run ends when it reaches 0.
    /// </summary>
    private int gaugeCount = maxActionGaugeTime;
    /// <summary>
    /// Gauge units drained per second of frame time; SetStep raises it as steps grow.
    /// </summary>
    private float ActionGaugeReduceValue = 1500f;

    private bool IS_AUTO_PLAY = false;
    /// <summary>
    /// Counts left and right presses during play, starting from the value saved by the previous
    /// run.
    /// </summary>
    public int BONUS_PASSED_LAST_GETTING_POSITION = 0;
    private List<BonusItem> BonusGenData;
    private class BonusItem{
        public int Position  = 0;
        public int TextIndex = 0;
        public BonusItem(int _p, int _t){
            Position  = _p;
            TextIndex = _t;
        }
    }
   
    // Use this for initialization
    void Start()
    {
        // The coin sound is this object's own AudioSource clip.
        AudioPlayer = GetComponent<AudioSource>();
        RefreshTotalGoldUI();
    }

    void Awake()
    {
        // Awake runs before Start, so bonus positions are fixed from the saved press count before
        // any level is built.
        BONUS_PASSED_LAST_GETTING_POSITION  = PlayData.GetBonusPassedLastGettingPosition();
        SetBonusCondition();
        SetOnAndOff();
    }

    public void SetReadyByPause(){
    }

    public void InitBonusPassed(){
        // The current count is saved before it is zeroed, so the stored value is the count at the
        // moment the bonus was taken.
        PlayData.SetBonusPassedLastGettingPosition(BONUS_PASSED_LAST_GETTING_POSITION);
        BONUS_PASSED_LAST_GETTING_POSITION = 0;
        isGetBonus = true;

    }
    //게임 시작할 때 보너스 생성부분
    public void SetBonusCondition(){
        // One bonus is made per alphabet flag still false; TextIndex is the flag's index and also
        // picks the matching BonusObject.
        BonusGenData = new List<BonusItem>();

        bool[] values = PlayData.GetAlphabet();
        for(int i=0;i<values.GetLength(0);i++){
            if(values[i] == false){
                BonusGenData.Add(new BonusItem(0,i));
            }
        }
       



        // Positions are laid out one after another, starting from minus the presses already made,
        // so progress carried from earlier runs brings the first letter closer.
        int PRV_LEN = BONUS_PASSED_LAST_GETTING_POSITION * -1;
        for(int i=0;i<BonusGenData.Count;i++){

            int targetStep = 0;
            // One draw in five gives a gap of 180 to 521; otherwise it is 523 to 539, since the
            // integer Random.Range excludes its upper bound.
            int randValue = UnityEngine.Random.Range(0,100);
            if(randValue < 20){
                targetStep = UnityEngine.Random.Range(180,522);
            } else {
                targetStep = UnityEngine.Random.Range(523,540);
            }

            targetStep = targetStep + PRV_LEN;
             // Example: with 100 presses carried over and a draw of 530, the first position is
             // 430, and the next gap is added to 431.
             if(targetStep < 1){
                 targetStep = 10;
            }
            BonusGenData[i].Position = targetStep;
            PRV_LEN = targetStep+1;
        }

    }
    /// <summary>
    /// Returns the list index of the first bonus whose Position equals targetStep, or -1 when none
    /// matches or the list is not built.
    /// </summary>
    private int GetBonusIndex(int targetStep){
          if(BonusGenData == null){
            return -1;
        }

        int returnValue = -1;
        try{
            for(int i=0;i<BonusGenData.Count;i++){
                if(targetStep == BonusGenData[i].Position){
                    returnValue = i;
                    break;
                }
            }
        }catch(NullReferenceException ex){
            Debug.Log(ex.ToString());
        }

        return returnValue;
    }
    

    /// <summary>
    /// Shuffles in place: each slot swaps with a random slot at or after it, so every order is
    /// equally likely.
    /// </summary>
    void reshuffle(int[] values){
        for(int i=0;i<values.Length;i++){
            int tempValue = values[i];
            int randomIndex = UnityEngine.Random.Range(i,values.Length);
            values[i] = values[randomIndex];
            values[randomIndex] = tempValue;
        }
    }

    /// <summary>
    /// Expects two entries, the plain plate first and the turn plate second.
    /// </summary>
    public void SetPlate(GameObject[] Plates)
    {
        BasicPlate = Plates[0];
        TurnPlate = Plates[1];
    }

    /// <summary>
    /// Rebuilds the path: it clears the lists, hands the plates to every tile of every prefab, lays
    /// down initLevelCount levels, places the player and gives the daily reward once per day.
    /// </summary>
    private void initStage()
    {
        removeLevelCount = 0;

        Tiles       = new List<GameObject>();
        Levels      = new List<GameObject>();

        KeyIsTurn   = new List<bool>();
        TileDirection = new List<bool>();

        {
            for (int i = 0; i < LevelPrefabs.Count;i++) {
                int count = LevelPrefabs[i].Levels.GetLength(0);
                for (int j=0;j<count;j++)
                {
                    mLevel level = LevelPrefabs[i].Levels[j].GetComponent<mLevel>();
                    int size = level.Tiles.GetLength(0);
                    for (int k = 0; k < size; k++) {
                        level.Tiles[k].GetComponent<mTile>().SetPlate(new GameObject[] { BasicPlate, TurnPlate });
                    }
                }
            }
        }
        
        GameState = GameStates.IDLE;



            // The first level's own silent move advances step, which is why step is set back to 0
            // after these calls.
            for(int i=0;i<initLevelCount;i++){
                AddLevelByRandom();
            }
        GameObject startTile = GetNextTile();
        Player.SendMessage("InitPlayer", startTile);

        GameState = GameStates.READY;
        step = 0;

        removeLevelCount = 0;

        StepText.text = "1";
        // The gauge starts full for each stage.
        gaugeCount    = maxActionGaugeTime;
    

        //매일출석 보상 추가
        if (PlayData.IsFirstPlayOnToday()) {
            // The daily reward adds 200 gold and queues its popup before any milestone popups.
            PlayData.IncreasetAttendanceCount();
            PlayData.IsHaveNewCharacterByAttendance(ShopController.GetComponent<ScrollRectSnap>());
            PlayData.AddGold(200);
            RefreshCurGoldUI();

            cPopup popup = new cPopup();
            popup.Panel = DailyRewardPopup.gameObject;
            popup.Manager = PopupManager;
            popup.Title = LanguageManager.Instance.GetTextValue("Pop.DailyReward");
            popup.Gold = 200;
            PopupManager.SendMessage("AddPopup", popup);

            // Milestones are ascending, so the loop stops at the first one not reached; a popup is
            // queued for each milestone reached now but not at the last count, e.g. count 7 and
            // last 5 gives only the 7 popup.
            int attendanceCount = PlayData.GetAttendanceCount();
            int attendanceCountLast = PlayData.GetAttendanceCountLast();
            int[] cases = new int[] { 3, 7, 15, 30, 60, 90 };

            for (int i = 0; i < cases.GetLength(0); i++) {
                int item = cases[i];
                if (attendanceCount >= item) {

                    if (attendanceCountLast < item) {

                        popup = new cPopup();
                        popup.Panel = NewAttendanceCharacterPopup.gameObject;
                        popup.Manager = PopupManager;
                        popup.Title = LanguageManager.Instance.GetTextValue("Pop.NewChr");
                        popup.Title += "\n";
                        popup.Title += LanguageManager.Instance.GetTextValue("Chr.Req.AttendanceHeader");
                        popup.Title += item;
                        popup.Title += LanguageManager.Instance.GetTextValue("Chr.Req.AttendanceFooter");
                        PopupManager.SendMessage("AddPopup", popup);
                    }
                } else {
                    break;
                }
            }
        }
        // Moves the player onto the first tile without animation and leaves step at 1, which the
        // direction handlers need for TileDirection[step-1].
        MovePlayerSilence(); //시작시 처음 타일로 이동
    }

    public void OnPlayButton()
    {
        PlayData.IncreasePlayCount();
        GameState = GameStates.PLAY;
        RefreshBestStepUI();

        // Drains the gauge every 0.05 seconds after a 0.1 second delay; the callback does nothing
        // unless the state is PLAY.
        InvokeRepeating("SetGaugeOnUpdate", 0.1f, 0.05f);
     }

    void SetGaugeOnUpdate() {
        if (GameState != GameStates.PLAY) {
            return;
        }

        // The drain scales with the frame time at each call; at 1500 per second and 0.02 seconds
        // it removes 30 units, truncated to an integer.
        gaugeCount = gaugeCount - (int)(ActionGaugeReduceValue* Time.deltaTime);
        ActionGauge.value = gaugeCount;

        if (gaugeCount <= 0) {
            // The player dies on the tile they stand on, which is Tiles[step-1], clamped to index
            // 0.
            int targetIndex = step - 1;
            if (targetIndex < 0) {
                targetIndex = 0;
            }
            OnPlayerDie(Tiles[targetIndex]);
            GameState = GameStates.FINISH;
        }

    }//~SetGaugeOnUpdate()


    /// <summary>
    /// Each call flips automatic play; while on, AUTO_MOVE runs every 0.1 seconds.
    /// </summary>
    public void SetAutoMove(){
        IS_AUTO_PLAY = !IS_AUTO_PLAY;
        if(IS_AUTO_PLAY){
            InvokeRepeating("AUTO_MOVE", 0.1f, 0.1f);
        } else {
            CancelInvoke("AUTO_MOVE");
        }
    }

    /// <summary>
    /// Advances and scores a step each call without checking the key or the game state.
    /// </summary>
    void AUTO_MOVE(){
        
        SetStep(step++);
        OnCorrect();
        GameObject nextTile = GetNextTile();
        Player.SendMessage("MoveToTarget", nextTile);
    }


    public void OnMoveButton()
    {
        if (GameState == GameStates.PLAY) {
            MovePlayer();
        }
    }

    public void OnTurnButton()
    {
        if (GameState == GameStates.PLAY) {
            TurnPlayer();
        }
    }

    public void OnLeftButton(){
        if (GameState == GameStates.PLAY) {
            // Every press during play is counted toward bonus placement, right or wrong.
            BONUS_PASSED_LAST_GETTING_POSITION++;
            if (PlayData.GetKeyTypeIsDirection()) {
                // In direction mode the tile's direction chooses the meaning of each key: true
                // makes left the turn, false makes left the move; otherwise left always moves.
                if (TileDirection[step-1]) {
                    TurnPlayer();
                } else {
                    MovePlayer();
                }
            } else {
                MovePlayer();
            }
        }
    }


    public void OnRightButton(){
        if (GameState == GameStates.PLAY) {
            BONUS_PASSED_LAST_GETTING_POSITION++;
            if (PlayData.GetKeyTypeIsDirection()) {
                // Mirror of the left handler: on a true tile right moves, on a false tile right
                // turns; outside direction mode right always turns.
                if (TileDirection[step-1]) {
                    MovePlayer();
                } else {
                    TurnPlayer();
                }
            } else {
                TurnPlayer();
            }
        }
    }

	

    /// <summary>
    /// GetNextTile is read before the post-increment, and SetStep sees the already advanced step.
    /// </summary>
    void MovePlayerSilence()
    {
        Player.SendMessage("MoveToTargetSilence", GetNextTile());
        SetStep(step++);
    }

    void MovePlayer()
    {
        // A move is right only when the next tile needs no turn; otherwise the player dies on
        // Tiles[step], the tile being moved to.
        if (!correctKey) {
            SetStep(step++);
            OnCorrect();
            GameObject nextTile = GetNextTile();
            Player.SendMessage("MoveToTarget", nextTile);

        } else {
            OnPlayerDie(Tiles[step]);
        }
    }

    void TurnPlayer()
    {
        // A turn is right only when the next tile needs one; a correct turn flips the facing, with
        // 270 degrees of yaw for left and 0 for right.
        if (correctKey) {
            SetStep(step++);
            OnCorrect();
            GameObject nextTile = GetNextTile();

            isLeft = !isLeft;

            if (isLeft) {
                Player.transform.rotation = Quaternion.Euler(Player.transform.eulerAngles.x, 270f, Player.transform.eulerAngles.z);
            } else {
                Player.transform.rotation = Quaternion.Euler(Player.transform.eulerAngles.x, 0, Player.transform.eulerAngles.z);

            }

            Player.SendMessage("MoveToTarget", nextTile);
        } else {
            OnPlayerDie(Tiles[step]);
        }
    }

    /// <summary>
    /// Gives the tile the player stands on, Tiles[step-1], or the first tile while step is 0.
    /// </summary>
    GameObject GetNextTile()
    {
        if (step > 0) return Tiles[step-1];
        else return Tiles[step];
    }

    /// <summary>
    /// Returns the first source of the wanted background type, or null when none is listed.
    /// </summary>
    cLevelSources GetLevelsSourceByType(BgType wannaType)
    {

        for (int i = 0; i < LevelPrefabs.Count; i++) {
            cLevelSources item = LevelPrefabs[i];
            if (item.BackgroundType == wannaType) {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Activates only the first level object of each source.
    /// </summary>
    void SetOnAndOff()
    {

        for (int i = 0; i < LevelPrefabs.Count; i++) {
            cLevelSources item = LevelPrefabs[i];
            item.Levels[0].gameObject.SetActive (true);
        }

    }

    void AddLevelByRandom( )	{
        bool isFirstStartLevel = false;

        // Falls back to SEA once every design entry has reached a count of zero.
        cLevelSources source = GetLevelsSourceByType(BgType.SEA);

        // Design entries are used in list order, one level per call; e.g. SEA 2 then SAND 3 gives
        // SEA, SEA, SAND, SAND, SAND, then SEA.
        for (int i = 0; i < LevelDesign.Count; i++) {
            cLevelDesign design = LevelDesign[i];
            if (design.Count > 0) {
                source = GetLevelsSourceByType(design.BackgroundType);
                LevelDesign[i].Count--;
                break;
            }
        }

        int sourceSize = source.Levels.GetLength (0);
        List<int> dummySource = new List<int> ();
        // The two most recent picks are left out, so a source needs more than two levels for a
        // choice to remain.
        for (int i = 0; i < sourceSize; i++) {
            if (i != LastPlacedLevelIndex &&  i != BeforeLastPlacedLevelIndex ) {
                dummySource.Add (i);
            }
        }
        int indexTemp = dummySource [UnityEngine.Random.Range (0, dummySource.Count)];

        BeforeLastPlacedLevelIndex = LastPlacedLevelIndex;
        LastPlacedLevelIndex = indexTemp;

        int totalLevelCount = Levels.Count;
        // With more than four levels listed, the level three from the end is hidden; e.g. with
        // five, index 2.
        if(totalLevelCount > 4){
            Levels[totalLevelCount-3].SetActive(false);
        }
        //allocate Stage
        GameObject targetLevel = source.Levels[indexTemp];
        targetLevel.SetActive(true);
        mLevel targetScripts = targetLevel.transform.GetComponent<mLevel>();

        if (Levels.Count > 0) {
            GameObject prevLevel = Levels[totalLevelCount-1];
            mLevel prevScript = prevLevel.transform.GetComponent<mLevel>();
            int prevColIndex = prevScript.GetEndTileCol();
            int curColIndex  = targetScripts.GetStartTileCol();
            float relativeColIndex = prevColIndex - curColIndex;

            // ===================================Position Calculate
            targetLevel.transform.position = prevLevel.transform.position;

            if(TileDirection[TileDirection.Count -1] == false){
            } else {
                relativeColIndex = relativeColIndex-1;
            }


            targetScripts.generateMetaInfo(TileDirection[TileDirection.Count -1], Tiles.Count);
            targetLevel.transform.position += new Vector3(-288f, 0, 288f);

            Vector3 prevTargetTilePos = prevScript.Tiles[17].transform.position;
            Vector3 curStartTilePos   = targetScripts.Tiles[0].transform.position;

            Vector3 diffVector = curStartTilePos;
            diffVector.x += colSize;//배경 나오는 위치
            diffVector. z = diffVector.z;//배경 나오는 위치

            diffVector = diffVector-prevTargetTilePos;

            targetLevel.transform.position -= diffVector;
             // Local height is forced to 0 so only x and z come from the alignment.
             targetLevel.transform.localPosition = new Vector3(targetLevel.transform.localPosition.x, 0, targetLevel.transform.localPosition.z);
             // When the last placed tile's direction is false, the level is moved one more column
             // in both x and z.
             if(TileDirection[TileDirection.Count -1] == false){
                 targetLevel.transform.position += new Vector3 (colSize, 0, colSize); //배경 내려가는 위치
            }

        } else {
            GameObject startTile = targetScripts.GetStartTile();
            Player.SendMessage("MoveToTargetSilence", startTile);
            //배경 시작 위치
            targetLevel.transform.localPosition = new Vector3(targetLevel.transform.position.x, 0, targetLevel.transform.position.z);
            isFirstStartLevel = true;
        }
        // ===================================Add Sources
        Levels.Add(targetLevel);
        int prevTotalTileSize = Tiles.Count;
        GameObject[] Plates = {BasicPlate, TurnPlate};
        int tileSize = targetScripts.Tiles.GetLength(0);
        for (int i = 0, iCount = tileSize; i < iCount; i++) {
            GameObject item        = targetScripts.Tiles[i];
            mTile itemInfoScript   = item.GetComponent<mTile>();
           
            // Step numbers run on from the tiles already listed, so they stay 1-based across
            // levels.
            itemInfoScript.Step = Tiles.Count+1;
            Tiles.Add(item);

            bool keyMap = targetScripts.GetKeyMaps()[i];
            // The first tile of a new level is forced to a turn key when its map disagrees with
            // the current correctKey.
            if (i == 0) {
                if(correctKey != keyMap){
                    keyMap = true;
                }
            }

            KeyIsTurn.Add(keyMap);
            TileDirection.Add(targetScripts.GetDirection()[i]);
            // The turn marker goes on the tile before, where the player stands when the key for
            // this tile is pressed.
            if (keyMap) {
                Tiles[Tiles.Count - 2].SendMessage("SetTurnTileVisual");
            }
            if (Tiles.Count > 2 && i == 0 && itemInfoScript.IsDirLeft == targetScripts.Tiles[i + 1].GetComponent<mTile>().IsDirLeft ) {
                item.SendMessage("SetMoveTileVisual");
            }
            
            // currentStep is the new tile's 0-based index in Tiles, compared with the bonus
            // positions.
            int currentStep = prevTotalTileSize+i;
            int bonusIndex  = GetBonusIndex(currentStep);

            
                // The letter is attached to the tile before the matching one, as with the turn
                // marker.
                if(bonusIndex > -1 && Tiles.Count > 2){
                    BonusItem bonusItem = BonusGenData[bonusIndex];
                    BonusObject[bonusItem.TextIndex].gameObject.SetActive(true);
                    Tiles[Tiles.Count - 2].SendMessage("SetAlphabet",bonusItem.TextIndex);
                    Tiles[Tiles.Count - 2].SendMessage("SetBonusObject",BonusObject[bonusItem.TextIndex]);
                }
        }
        // ===================================~~Add Sources

        if (Levels.Count > initLevelCount+1) {
            removeLevelCount++;
        }
        // ===================================Rotation
        if (isInitPlayerRotation == false) {
            bool temp = targetScripts.GetDirection()[1];
            if (temp) {
                Player.transform.rotation = Quaternion.Euler(Player.transform.eulerAngles.x, 270f, Player.transform.eulerAngles.z);
            } else {
                Player.transform.rotation = Quaternion.Euler(Player.transform.eulerAngles.x, 0, Player.transform.eulerAngles.z);

            }
            isInitPlayerRotation = true;
        }
        InitFriends();
        if (isFirstStartLevel) {
            MovePlayerSilence();
        }
    }

    /// <summary>
    /// Marks each tile whose Step equals a friend's best step; it does nothing without a friend
    /// list or login, and it rescans every listed tile on each call.
    /// </summary>
    public void InitFriends(){
        if (mFacebook.Friends == null || !PlayData.GetFacebookLoginState()) {
            return;
        }
        for (int i = 0 ; i < Tiles.Count; i++) {
            if (Tiles[i] != null) {
                int step = Tiles[i].GetComponent<mTile>().Step;
                for (int j = 0; j < mFacebook.Friends.Count; j++) {
                    if (step == mFacebook.Friends[j].BestStep) {
                        Tiles[i].SendMessage("MakeFriend", mFacebook.Friends[j]);
                    }
                }
            }
        }
    }

    void SetStep(int newStep)
    {

        // Shows the field step, which the caller's post-increment has already advanced.
        StepText.text = step.ToString();
        UiManager.IncreasCountEfx(StepText.gameObject,0.6f,0.6f*1.3f);

        // Past the last known key there is nothing to read, so the step stops here.
        if (step >= KeyIsTurn.Count) {
            return;
        }

		// Each step below 1000 adds 8 to the drain rate, so 100 steps raise it from 1500 to 2300.
		if (step < 1000) {
			ActionGaugeReduceValue = ActionGaugeReduceValue + 8f;
		}

        correctKey = KeyIsTurn[step];
        // A new level is appended when exactly 18 tiles remain ahead, before the player reaches
        // the end.
        if (step == KeyIsTurn.Count - 18) {

            AddLevelByRandom();

        }
    }

    /// <summary>
    /// Returns true when there is no previous tile or when the previous tile is not behind the
    /// current one in z.
    /// </summary>
    bool GetDirection(GameObject prev, GameObject cur)
    {
        if (prev == null) {
            return true;
        }
        if (prev.transform.position.z < cur.transform.position.z) {
            return false;
        } else {
            return true;
        }
    }

    void RecoveryActionGauge() {
        // Each correct step restores 30 percent of 5000, i.e. 1500 units, capped at 5000.
        gaugeCount += (int)(maxActionGaugeTime * OnStepRecoveryPercent * 0.01f);
        if (gaugeCount > maxActionGaugeTime) {
            gaugeCount = maxActionGaugeTime;
        }
    }

    void OnCorrect () {
        RecoveryActionGauge();
        int bestStepRCD = PlayData.GetBestStep();
        // A new best is only shown here; it is saved when the player dies.
        if (step > bestStepRCD)
            RefreshBestStepUI(step);
    }
	void OnPlayerDie(GameObject targetTile){
        RecordText.text = step.ToString();
        GameState = GameStates.FINISH;

        // Saves the last step, the best step (the call reports whether it was beaten) and the
        // running step total.
        PlayData.SetLastStep(step);
        isNewBest = PlayData.SetBestStep(step);
        PlayData.IsThisTimeBest = isNewBest;
        PlayData.AddTotalStep(step);
        RefreshBestStepUI();
        RefreshCurGoldUI();

        // The key presses counted since the last reset, carried-over progress included, so the next
        // run's bonus placement goes on from there.
        PlayData.SetBonusPassedLastGettingPosition(BONUS_PASSED_LAST_GETTING_POSITION);

        // The player's facing is taken from the tile of death.
        Player.GetComponent<mPlayer>().isLeft = targetTile.GetComponent<mTile>().IsDirLeft;

        Camera.main.SendMessage("ShakeCamera", Player);
        // The flag drop waits one second so it follows the camera shake.
        Invoke("ShowBestFlag", 1f);

        PlayData.SetLastRecord(step);
        Player.SendMessage("OnDie", targetTile);
    }

    /// <summary>
    /// Shows the best flag on a new best and the grave otherwise, then drops it from 300 units
    /// above the current tile.
    /// </summary>
    public void ShowBestFlag() {
        if (isNewBest) {
            FlagBest.transform.FindChild("Grave").gameObject.SetActive(false);
            FlagBest.transform.FindChild("BestFlag").gameObject.SetActive(true);
        } else {
            FlagBest.transform.FindChild("Grave").gameObject.SetActive(true);
            FlagBest.transform.FindChild("BestFlag").gameObject.SetActive(false);
        }
        FlagBest.transform.localRotation = Quaternion.Euler(0, 303, 0);
        ParticleSystem LandingEfx = FlagBest.transform.FindChild("LandingEfx").gameObject.GetComponent<ParticleSystem>();
        
        Vector3 targetPosition = GetNextTile().transform.position;
        targetPosition.y += 300f;
        FlagBest.transform.position = targetPosition;
        // The drop to height 35 takes 0.3 seconds after a 0.3 second delay; on landing it plays
        // the particles, squashes and restores the scale, then shakes the player.
        FlagBest.transform.DOMoveY(35, 0.3f).SetEase(Ease.OutBack).SetDelay(0.3f).OnComplete(delegate () {
            LandingEfx.Play();
            FlagBest.transform.DOScaleY(0.5f, 0.1f).OnComplete(delegate () {
                FlagBest.transform.DOScaleY(1f, 0.1f).OnComplete(delegate () {
                    Player.transform.DOShakePosition(0.5f,3f,10);
                });
            });
        });
    }

    public void OnGetGold(int goldValue) {
        // Gold counts this run's pickups while PlayData keeps the stored total; only the total
        // display updates here.
        Gold += goldValue;
        PlayData.AddGold(goldValue);
        RefreshTotalGoldUI();
        if (PlayData.GetIsSfxOn())
            AudioPlayer.PlayOneShot(AudioPlayer.clip);
    }

    public void OnGetAlphabet(int alphabet)
    {
        // The letter is saved first so the status object reads the new flags.
        PlayData.SetAlphabet(alphabet);
        BonusInPlayObj.SendMessage("SetStatus");
    }


    /// <summary>
    /// Shows the stored best step on every best-record text.
    /// </summary>
    void RefreshBestStepUI () {
        int count       = BestRecordTexts.GetLength(0);
        string stepTemp = PlayData.GetBestStep().ToString();

        for( int i = 0; i < count; i++)
            BestRecordTexts[i].text = stepTemp;
    }

    /// <summary>
    /// Shows a given value instead, used while the current run beats the stored best.
    /// </summary>
    void RefreshBestStepUI ( int bestValue) {
        int count       = BestRecordTexts.GetLength(0);
        string stepTemp = bestValue.ToString();

        for( int i = 0; i < count; i++)
            BestRecordTexts[i].text = stepTemp;
    }

    /// <summary>
    /// Shows only this run's gold; it is refreshed at death and after the daily reward.
    /// </summary>
    void RefreshCurGoldUI () {
        int count = CurGoldTexts.GetLength(0);
        for (int i = 0; i < count; i++) {
            CurGoldTexts[i].text = Gold.ToString();
        }
    }

    void RefreshTotalGoldUI () {
        int count = TotalGoldTexts.GetLength(0);
        for (int i = 0; i < count; i++) {
            // The count effect is started before each text gets the stored total.
            UiManager.IncreasCountEfxSmall(TotalGoldTexts[i].gameObject);
            TotalGoldTexts[i].text = PlayData.GetGold().ToString();
         }


    }
}
