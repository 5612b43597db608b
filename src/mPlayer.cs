/*
 * Controls a character that hops between tiles. SetCharacter loads the saved character prefab,
 * moves its idle and running bodies under this object and hands its plate prefabs to the stage
 * before the stage initialises. The move methods jump to a tile with a DOTween arc, showing the
 * running body while in the air. On landing they forward that tile's gold, letter and friend
 * rewards to the stage. OnDie jumps off sideways, submits scores and asks the UI for the game-over
 * panel.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class mPlayer : MonoBehaviour
{
    /// <summary>
    /// Only PLAY changes behaviour here: Start calls PlayIdleScaleAni in that mode alone.
    /// </summary>
    public enum PLAYMODE
    {
        PLAY,
        SHOP,
        FRIEND
    }

    public GameObject Stage;
    public GameObject PlayCamera;
    public GameObject body;
    public GameObject bodyRun;
    public ParticleSystem DieParticle;

    public float jumpHeight = 40.0f;
    public float moveSpeed = 10.0f;

    CharacterData chrData;
    float bodyHeight;
    bool isMoving;
    GameObject curTile;
    Vector3 dest;
    /// <summary>
    /// Public so that mPlayCamera.ShakeCamera can read it; InitPlayer sets it and MoveTurnToTarget
    /// toggles it.
    /// </summary>
    public bool isLeft = false;
    bool isDead = false;
    int step = 0;

    AudioSource AudioPlayer;
    public AudioClip DieSound;

    /// <summary>
    /// Before the first move the player is placed straight at the destination, so that first jump
    /// starts where it ends.
    /// </summary>
    bool isInited = false;
    public PLAYMODE Mode = PLAYMODE.PLAY;

    public void SetCharacter()
    {
        int selectCharacter = PlayData.GetCharacterId();

        // select default character
        if (selectCharacter == 0)
        {
            // A stored id of 0 means no character was chosen, so character 1 is used and saved.
            selectCharacter = 1;
            PlayData.SetCharacterId(selectCharacter);
        }

        // load character
        GameObject characterResource = Resources.Load("Prefab/Character/Character_" + selectCharacter) as GameObject;
        GameObject characterPrefab = Instantiate(characterResource);
        if (body != null) Destroy(body);
        if (bodyRun != null) Destroy(bodyRun);

        Vector3 bodyPosition = new Vector3(0f, 0f, 0f);
        Quaternion bodyRotation = Quaternion.Euler(0f, 180f, 0f);

        // The prefab's Body and Body_Run children move onto this object, at its origin and turned
        // 180 degrees, and replace the old bodies.
        body = characterPrefab.transform.FindChild("Body").gameObject;
        body.transform.SetParent(transform);
        body.transform.localPosition = bodyPosition;
        body.transform.localRotation = bodyRotation;

        bodyRun = characterPrefab.transform.FindChild("Body_Run").gameObject;
        bodyRun.transform.SetParent(transform);
        bodyRun.transform.localPosition = bodyPosition;
        bodyRun.transform.localRotation = bodyRotation;

        chrData = characterPrefab.GetComponent<CharacterData>();
        GameObject[] prefabArray = { chrData.BasicPlatePrefab, chrData.TurnPlatePrefab };
        // SendMessage runs its receivers at once, so SetPlate has already run when initStage
        // starts.
        Stage.SendMessage("SetPlate", prefabArray);
        Stage.SendMessage("initStage");
    }

    void Awake()
    {
        AudioPlayer = GetComponent<AudioSource>();
    }

    void Start()
    {
        SetCharacter();
        if (Mode == PLAYMODE.PLAY)
        {
            PlayIdleScaleAni();
        }
        DOTween.Init();
    }

    void SetPositionOnUpdate()
    {
        // While standing, the height is pinned 12 above the current tile every frame, so the
        // player follows the tile vertically; during a jump DOTween owns the position.
        if (false == isMoving && curTile != null)
        {
            this.transform.position = new Vector3(this.transform.position.x, curTile.transform.position.y + 12.0f, this.transform.position.z);
        }
    }

    void Update()
    {
        SetPositionOnUpdate();
    }

    void PlayIdleScaleAni()
    {
        return;
    }

    void InitPlayer(GameObject targetObject)
    {
        if (targetObject)
        {
            curTile = targetObject;
            bodyHeight = body.transform.FindChild("Hitbox").gameObject.GetComponent<Collider>().bounds.size.y;

            // Aims at the tile's position pushed forward by half its Z scale; the computed height
            // is then replaced by a fixed y of 15.
            Vector3 xyz = new Vector3(0, bodyHeight / 2 + targetObject.transform.localScale.y / 2, targetObject.transform.localScale.z / 2);
            Vector3 targetPos = targetObject.transform.position;
            dest = xyz + targetPos;
            dest.y = 15f;

            isLeft = false;
            // Faces right when the target is more than 40 ahead in Z, for example from z 0 to z
            // 50. Otherwise it faces left only if the target has a lower X.
            if (transform.position.z < dest.z && System.Math.Abs(dest.z - transform.position.z) > 40f)
            {
                isLeft = false;
            }
            else if (transform.position.x > dest.x)
            {
                isLeft = true;
            }
            isMoving = true;
        }
    }

    void SetChrRotation()
    {
        // Left is yaw 270 and right is yaw 0; the X and Z angles are kept.
        if (isLeft)
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 270.0f, transform.eulerAngles.z);
        }
        else
        {
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, 0.0f, transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// Same as MoveToTarget but without the jump sound.
    /// </summary>
    void MoveToTargetSilence(GameObject targetObject)
    {
        if (isDead)
            return;

        if (targetObject)
        {
            PlayCamera.SendMessage("SetTarget", targetObject);

            curTile = targetObject;

            Vector3 xyz = new Vector3(0, bodyHeight / 2 + targetObject.transform.localScale.y / 2, targetObject.transform.localScale.z / 2);
            Vector3 targetPos = targetObject.transform.position;
            dest = xyz + targetPos;
            // The landing height is always 30, whatever the tile; once the jump ends,
            // SetPositionOnUpdate moves the player to the tile's y plus 12.
            dest.y = 30;

            isMoving = true;

            if (!isInited)
            {
                isInited = true;
                transform.position = dest;                
            }

            // One arc of height jumpHeight lasting moveSpeed seconds, so a larger moveSpeed gives
            // a slower jump.
            transform.DOJump(dest, jumpHeight, 1, moveSpeed, false).
                OnStart(() => {
                    body.SetActive(false);
                    bodyRun.SetActive(true);
                    // The tile hears OnPlayerArrive when the jump starts, not when it lands.
                    curTile.SendMessage("OnPlayerArrive");                    
                }).OnComplete(() =>
                {
                    isMoving = false;

                    body.SetActive(true);
                    bodyRun.SetActive(false);

                    // Forwards gold above 0, a letter index of 0 or more (-1 means none), and for
                    // a friend sends 1 gold plus InitBonusPassed.
                    mTile tileData = curTile.GetComponent<mTile>();
                    int getGold = tileData.GetGold();
                    if (getGold > 0)
                    {
                        Stage.SendMessage("OnGetGold", getGold);
                    }

                    int getAlphabet = tileData.GetAlphabet();
                    if (getAlphabet > -1)
                    {
                        Stage.SendMessage("OnGetAlphabet", getAlphabet);
                    }

                    if (tileData.IsHaveFriend)
                    {
                        Stage.SendMessage("OnGetGold", 1);
                        Stage.SendMessage("InitBonusPassed");
                    }
                });
            // Counts moves as soon as they are scheduled, before they land.
            step++;
        }
    }

    void MoveToTarget(GameObject targetObject)
    {
        if (isDead)
            return;

        if (targetObject)
        {
            PlayCamera.SendMessage("SetTarget", targetObject);

            curTile = targetObject;
            if (PlayData.GetIsSfxOn())
            {
                AudioPlayer.PlayOneShot(AudioPlayer.clip);
            }

            Vector3 xyz = new Vector3(0, bodyHeight / 2 + targetObject.transform.localScale.y / 2, targetObject.transform.localScale.z / 2);
            Vector3 targetPos = targetObject.transform.position;
            dest = xyz + targetPos;
            dest.y = 30;

            isMoving = true;

            if (!isInited)
            {
                isInited = true;
                transform.position = dest;
            }

            transform.DOJump(dest, jumpHeight, 1, moveSpeed, false).
                OnStart(() => {
                    body.SetActive(false);
                    bodyRun.SetActive(true);
                    curTile.SendMessage("OnPlayerArrive");
                }).OnComplete(() =>
                {
                    isMoving = false;

                    body.SetActive(true);
                    bodyRun.SetActive(false);

                    mTile tileData = curTile.GetComponent<mTile>();
                    int getGold = tileData.GetGold();
                    if (getGold > 0)
                    {
                        Stage.SendMessage("OnGetGold", getGold);
                    }

                    int getAlphabet = tileData.GetAlphabet();
                    if (getAlphabet > -1)
                    {
                        Stage.SendMessage("OnGetAlphabet", getAlphabet);
                    }

                    if (tileData.IsHaveFriend)
                    {
                        Stage.SendMessage("OnGetGold", 1);
                        Stage.SendMessage("InitBonusPassed");
                    }
                });
            step++;
        }
    }

    /// <summary>
    /// Flips the facing flag, then makes an ordinary move with sound.
    /// </summary>
    void MoveTurnToTarget(GameObject targetObject)
    {
        isLeft = !isLeft;
        MoveToTarget(targetObject);
    }

    void OnDie(GameObject targetTile)
    {
        if (PlayData.GetIsSfxOn())
        {
            AudioPlayer.PlayOneShot(DieSound);
        }

        Vector3 xyz = transform.position;

        // If X matches the tile's X exactly, the fall goes 32 units toward -X; otherwise it goes
        // 32 units toward +Z.
        if(transform.position.x - targetTile.transform.position.x == 0){
            xyz.x -= 32.0f;
        }else{
            xyz.z += 32.0f;
        }

        transform.DOJump(xyz, 20.0f, 1, moveSpeed, false).
            OnStart(() => {
                body.SetActive(false);
                bodyRun.SetActive(true);
                isMoving = true;
            }
        ).OnComplete(() =>
                {                    
                    // The panel appears 4 seconds after landing. Reparenting to the stage undoes
                    // SetDieMode's attachment of the camera to the player.
                    Invoke("ShowGameOverPanel", 4.0f);
                    PlayCamera.transform.SetParent(Stage.transform);
                });

        // Scores are sent as soon as OnDie runs, while the fall is still playing.
        mFacebook.SetScores();
        mGameService.SendScore();
        mGameService.SendAchievement_Step();
    }

    void ShowGameOverPanel()
    {
        // Looks up an object named exactly UiManager on every call; if none exists, the next line
        // throws.
        GameObject uiMgr = GameObject.Find("UiManager");

        uiMgr.SendMessage("OnPlayerDie");
    }
}
