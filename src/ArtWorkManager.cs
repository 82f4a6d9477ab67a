/*
 * Each time creation is switched on, waits 3 to 6 seconds, spawns one random prefab from
 * artWork.abnormalData and counts it in GameManager.creationUnit, then switches creation off.
 */
using UnityEngine;

public class ArtWorkManager : MonoBehaviour
{
    public static ArtWorkManager Inst { get; private set; }

    public Transform creationPos;
    [Tooltip("스폰될 유닛")]
    public AbnormalData artWork;
    [Tooltip("생성 타이머")]
    public float creationTimer;
    [Tooltip("키면 생성, 끄면 안생성")]
    public bool creation;

    private void Awake()
    {
        Inst = this;
    }

    public Sprite[] artWorks; 

    private void Start()
    {
        //3~6
        creationTimer = Random.Range(3, 7);
    }

    private void Update()
    {
        if (creation)
        {
            creationTimer -= 1 * Time.deltaTime;

            if (creationTimer <= 0)
            {
                Instantiate(artWork.abnormalData[Random.Range(0, artWork.abnormalData.Length)]).GetComponent<ArtWorkUnitManager>();
                GameManager.creationUnit++;

                // Integer draw, so the next wait is 3, 4, 5 or 6 seconds.
                creationTimer = Random.Range(3, 7);
                // Turning creation off here means each switch-on produces exactly one spawn.
                creation = false;
            }
        }
    }
}
