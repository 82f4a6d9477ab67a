/*
 * Runs a timed dot-clicking event. When the unit appears and the shared ready flag is false,
 * Update spawns a day-dependent number of dots and starts a gauge that fills each frame. Each dot
 * click calls Scanning to lower scanCount, and reaching zero ends the event. A full gauge first
 * applies damage and removes the dots. Both endings clear ready and disable this object.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

//해당 스크립트가 작동되는 유닛은 경비원아 카드 소환
public class SecurityAlarmManager : MonoBehaviour
{
    #region SecurityAlarmManager 인스턴스화
    /// <summary>
    /// Assigned in Awake, so other objects can reach Scanning through it.
    /// </summary>
    public static SecurityAlarmManager Inst { get; private set; }

    private void Awake()
    {
        Inst = this;
    }
    #endregion
    
    [SerializeField]
    private EventUnitManager eventUnit;

    public bool scanning;
    
    //scans는 도트 원본, scansPos는 위치, scansList은 생성된 도트 목록
    public int scanCount;
    public GameObject scans;
    public List<GameObject> scansList;
    public Transform scansPos;
    public TMP_Text scanCountText;

    public Image scansGageBar;
    public TMP_Text scansGageText;
    
    public AudioSource btn;
    
    private void Update()
    {
        scanCountText.text = "[" + scanCount.ToString() + "]";

        //해당 유닛 등장시 스캐닝 시작
        if (eventUnit.unitAnim.gameObject.activeSelf && !eventUnit.ready)
        {
            //경비 CARD 애니메이션 초기화
            eventUnit.unitAnim.Rebind();
            //정보 초기화
            scansGageBar.fillAmount = 0;
            //데이에 따라 각기 다른 수의 도트 생성
            int day = MainManuManager.Inst.statData._Day;
            // Integer Random.Range excludes the upper bound, so day 1 or lower gives 4 to 9 dots
            // and day 5 or later gives 8 or 9.
            if (day <= 1)
            {
                scanCount = Random.Range(4, 10);
            }
            else if (day == 2)
            {
                scanCount = Random.Range(5, 10);
            }
            else if (day == 3)
            {
                scanCount = Random.Range(6, 10);
            }
            else if (day == 4)
            {
                scanCount = Random.Range(7, 10);
            }
            else if (day >= 5)
            {
                scanCount = Random.Range(8, 10);
            }
            
            for (int i = 0; i < scanCount; i++)
            {
                GameObject s = Instantiate(scans);
                s.transform.SetParent(scansPos);
                s.transform.localPosition = new Vector3(Random.Range(-15f, 15f), Random.Range(-5.82f, 10), 0);
                s.SetActive(true);
                scansList.Add(s);
            }

            // Setting ready keeps this spawn block from running again on later frames.
            eventUnit.ready = scanning = true;
        }
        
        scansGageText.text = (scansGageBar.fillAmount * 100).ToString("F1") + "%";
        
        //게이지가 가득 차면 실패 처리 후 도트 삭제
        scansGageBar.fillAmount += 0.15f * Time.deltaTime;
        // At 0.15 per second, the gauge fills from zero in about 6.7 seconds.
        if (scansGageBar.fillAmount >= 1f)
        {
            // Failure raises pointMax, deals damage with the event death message set only for that
            // call, and zeroes LVManager.creationTimer.
            GameManager.Inst.pointMax += 1;
            GameOverManager.deathMessage = "eventATKLog";
            GameManager.Inst.DamageType(2);
            GameOverManager.deathMessage = "??";
            LVManager.Inst.creationTimer = 0;
            
            for (int i = scansList.Count - 1; i >= 0; i--)
            {
                scansList[i].SetActive(false);
            }
            scansList.Clear();
            eventUnit.ready = scanning = false;
            this.gameObject.SetActive(false);
        }
        
        if (scanCount <= 0 && eventUnit.ready)
        {
            // On success the list is cleared without deactivating the dots here.
            scansList.Clear();
            eventUnit.ready = scanning = false;
            this.gameObject.SetActive(false);
        }
    }
    
    //각 도트 클릭시 버그 개수 1개씩 삭제
    public void Scanning()
    {
        btn.Play();
        // Called once per clicked dot; the next Update compares scanCount against zero.
        scanCount -= 1;
    }
}
