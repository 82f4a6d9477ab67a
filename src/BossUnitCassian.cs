/*
 * For type a1, Start opens this unit's door and two other randomly chosen doors, places an
 * alterEgo at each, and briefly sets doorNoOpen on doors 0 to 4. If either extra door then closes,
 * oxygen is halved and DamageType(0) is applied. If the unit's own door closes, all three doors
 * are closed without that penalty. Type a2 clears the unit from its door and from GameManager at
 * start and then deactivates; a3 does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BossUnitCassian : MonoBehaviour
{
    UnitManager unit;
    public enum type
    { a1, a2, a3 } 

    public type _Type;
    public GameObject[] alterEgo;

    int[] a = new int[2];
    WaitForSecondsRealtime wait = new WaitForSecondsRealtime(0.5f);

    void Start()
    {
        unit = GetComponent<UnitManager>();

        switch (_Type)
        {
            case type.a1:
                GameManager.Inst.openLight.SetActive(true);
                StartCoroutine(CameraManager.Inst.DMGCam());

                // doorID is used as an index into doorsPos, so both picks differ from this door,
                // and through the second exclusion they also differ from each other.
                a[0] = GetRandomNumber(0, LVManager.Inst.doorsPos.Length, unit.door.doorID);

                // The alter ego is placed and the door opened only if it is not the door of the
                // unit that GameManager tracks.
                if (GameManager.Inst.units.GetComponent<UnitManager>().door != LVManager.Inst.doorsPos[a[0]].door)
                {
                    alterEgo[0].transform.position = LVManager.Inst.doorsPos[a[0]].creationPos.position;
                    LVManager.Inst.doorsPos[a[0]].door.Door(true);
                }

                a[1] = GetRandomNumber(0, LVManager.Inst.doorsPos.Length, a[0], unit.door.doorID);

                if (GameManager.Inst.units.GetComponent<UnitManager>().door != LVManager.Inst.doorsPos[a[1]].door)
                {
                    alterEgo[1].transform.position = LVManager.Inst.doorsPos[a[1]].creationPos.position;
                    LVManager.Inst.doorsPos[a[1]].door.Door(true);
                }

                unit.door.Door(true);

                StartCoroutine(StartDoorSet());
                break;

            case type.a2:
                unit.door.unitInDoor = null;
                GameManager.Inst.units = null;
                LVManager.Inst.creation = true;
                gameObject.SetActive(false);
                break;

            case type.a3:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Example: _min 0, _max 5 and excludeInts {2, 3} give candidates 0, 1 and 4, and one is picked
    /// uniformly; repeated excluded values collapse in the set. If _max is below _min,
    /// Enumerable.Range throws for a negative count.
    /// </summary>
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        // params : 가변 매개변수. 여러 숫자 동시에 제외 가능!, 배열처럼 넘기는거랑 같
        HashSet<int> exclude = new HashSet<int>(excludeInts);  // excludeInts -> 검색

        // 중복 값 제거용 해시셋, Where 필터링 후 리스트로 변환, .Range : 정수 시퀀스 생성
        List<int> candidates = Enumerable.Range(_min, _max - _min)
            .Where(i => !exclude.Contains(i))
            .ToList();

        if(candidates.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            // The fallback _min may itself be one of the excluded values.
            return _min;
        }

        int index = Random.Range(0, candidates.Count);
        return candidates[index];
    }

    public IEnumerator StartDoorSet()
    {
        // This needs doorsPos to have at least five entries; the 0.5 s wait is in real time, so
        // Time.timeScale does not affect it.
        LVManager.Inst.doorsPos[0].door.doorNoOpen = LVManager.Inst.doorsPos[1].door.doorNoOpen = LVManager.Inst.doorsPos[2].door.doorNoOpen = LVManager.Inst.doorsPos[3].door.doorNoOpen = LVManager.Inst.doorsPos[4].door.doorNoOpen = true;
        yield return wait;
        LVManager.Inst.doorsPos[0].door.doorNoOpen = LVManager.Inst.doorsPos[1].door.doorNoOpen = LVManager.Inst.doorsPos[2].door.doorNoOpen = LVManager.Inst.doorsPos[3].door.doorNoOpen = LVManager.Inst.doorsPos[4].door.doorNoOpen = false;
    }

    void Update()
    {
        switch(_Type)
        {
            case type.a1:
                if(!LVManager.Inst.doorsPos[a[0]].door.doorIsOpen || !LVManager.Inst.doorsPos[a[1]].door.doorIsOpen)
                {
                    // The int cast truncates the half: 75 oxygen loses 37 and keeps 38.
                    GameManager.Inst.scanner.oxygen -= (int)(GameManager.Inst.scanner.oxygen * 0.5f);
                    GameOverManager.deathMessage = "A1";
                    GameManager.Inst.DamageType(0);

                    unit.door.noDoor = false;
                    unit.door.Door(false);

                    gameObject.SetActive(false);
                }

                if(!unit.door.doorIsOpen)
                {
                    unit.door.Door(false);

                    LVManager.Inst.doorsPos[a[0]].door.Door(false);
                    LVManager.Inst.doorsPos[a[1]].door.Door(false);

                    gameObject.SetActive(false);
                }
                break;

            case type.a2:
                break;

            case type.a3:
                break;

            default:
                break;
        }
    }
}
