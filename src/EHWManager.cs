/*
 * Runs a spawner and a penalty timer, both tied to EHWDoorManager's door. While that door is open,
 * a nonzero RadarUI.workCode counts down 3 seconds, then deals damage and clears the code. When
 * creation is set, a random prefab from units is spawned under creationPos after a 3 to 6 second
 * delay, and each spawn switches creation off until the spawned object's OnDisable turns it on
 * again.
 */
using UnityEngine;

public class EHWManager : MonoBehaviour
{
    public static bool onEHW;
    public AudioSource radarSound;

    public RadarUI targetRadarUI;

    public Transform creationPos;
    [Tooltip("스폰될 유닛")]
    public AbnormalData units;
    [Tooltip("생성 타이머")]
    public float creationTimer;
    [Tooltip("키면 생성, 끄면 안생성")]
    public bool creation;

    public float timer;

    public static EHWManager Inst
    {
        get; private set;
    }

    private void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        // The object starts inactive, so neither timer runs until it is activated.
        gameObject.SetActive(creation = false);
        // The int overload excludes 7, giving whole seconds from 3 to 6.
        creationTimer = Random.Range(3,7);
        timer = 3f;
    }

    void Update()
    {
        if(EHWDoorManager.Inst.doorClose == false && RadarUI.workCode != 0)
        {
            timer -= 1f * Time.deltaTime;
            if (timer <= 0)
            {
                GameOverManager.deathMessage = "D1";
                GameManager.Inst.DamageType(0);

                RadarUI.workCode = 0;
                timer = 3f;
            }
        }

        if(creation && !EHWDoorManager.Inst.doorClose)
        {
            creationTimer -= 1f * Time.deltaTime;
            if(creationTimer <= 0)
            {
                GameObject ab = Instantiate(units.abnormalData[Random.Range(0, units.abnormalData.Length)]);
                ab.transform.SetParent(creationPos);
                ab.transform.position = creationPos.position;
                GameManager.creationUnit++;

                creationTimer = Random.Range(3, 7);
                creation = false;
            }
        }
    }

    public void CursorOnEHW(bool a)
    {
        onEHW = a;
    }
}
