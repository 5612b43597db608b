/*
 * Holds a character's id, unlock requirements, price, title and death-particle colours, and gives
 * its standing and running bodies one shared material. Awake finds the "Body" and "Body_Run"
 * children, so SetMaterial works only after Awake has run.
 */
using UnityEngine;

public class CharacterData : MonoBehaviour
{
    [Space(10)]
    [Header("캐릭터 기본 정보")]
    public int id;
    private GameObject Body;
    private GameObject BodyRun;
    public GameObject BasicPlatePrefab;
    public GameObject TurnPlatePrefab;

    [Space(10)]
    [Header("캐릭터 획득 조건. 해당하지 않으면 0으로 입력하세요.")]
    [Space(20)] public int reqPrice;
    public int reqTotalStep;
    public int reqBestStep;
    [Tooltip("획득조건: 연속 출석")]
    public int reqAttendance;
    public float price;
    public string title = string.Empty;
    public Color DieParticleColor_1 = new Color();
    public Color DieParticleColor_2 = new Color();

    public static int CONVERSION_RATE = 500;
       
    void Awake()
    {
        // If either named child is missing, reading gameObject from the null lookup result throws
        // here.
        Body = transform.FindChild("Body").gameObject;
        BodyRun = transform.FindChild("Body_Run").gameObject;
    }
        
    public void SetMaterial(Material m)
    {
        // Both bodies get the same material, so the idle and running poses always match.
        Body.GetComponent<Renderer>().material = m;
        BodyRun.GetComponent<Renderer>().material = m;
    }
}
