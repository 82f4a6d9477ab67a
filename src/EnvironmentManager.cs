/*
 * Sets up each run's surroundings. Start picks a gate number and fills the gate label, and
 * ShowEnvironment later shows the gate ID text. From day 2 on, ShowEnvironment also rolls each
 * optional area separately: ice with its five doors, rain, CCTV, and another. Day 6 gets neither
 * the ID text nor any area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EnvironmentManager : MonoBehaviour
{
    [SerializeField]
    TMP_Text gateText;
    [SerializeField]
    int gateID;
    [SerializeField]
    TMP_Text gateIDText;
    [SerializeField]
    LocalizedText dayIDText;

    [SerializeField]
    GameObject[] iceDoor;
    [SerializeField]
    GameObject iceArea, rainArea, CCTVArea, anotherArea;
    [SerializeField]
    GameObject[] ruinDoors;
    WaitForSeconds wait005 = new WaitForSeconds(0.005f);

    public static EnvironmentManager Inst
    {
        get; private set;
    }

    private void Awake()
    {
        Inst = this;
    }

    void Start()
    {
        gateID = Random.Range(2, 999);
        // D3 pads to three digits, so 7 becomes "gate 007"; the range 2 to 998 never needs more.
        gateText.text = "gate " + gateID.ToString("D3");
        StartCoroutine(AutoText());
        // 11 of 101 values, about 11%.
        if(Random.Range(0,101) <= 10)
        {
            gateText.text += "\n<color=#fff><size=0.4>Stars Reach for You";
        }

        if(MainManuManager.Inst.statData._Day <= 0)
        {
            ruinDoors[0].SetActive(true);
            ruinDoors[1].SetActive(true);
        }
    }

    IEnumerator AutoText()
    {
        gateIDText.gameObject.SetActive(true);
        yield return wait005;
        dayIDText.key = "toDay" + MainManuManager.Inst.statData._Day.ToString();
        dayIDText.p = 0;
        // Runs after the wait, on whatever text gateIDText holds by then, and replaces its token
        // with the same padded number.
        string codeName = gateIDText.text.Replace("<TheBackgateID>", gateID.ToString("D3"));
        gateIDText.text = codeName;
        gateIDText.gameObject.SetActive(false);
    }

    public void ShowEnvironment()
    {
        if(MainManuManager.Inst.statData._Day != 6)
        {
            gateIDText.gameObject.SetActive(true);
        }
        
        if(MainManuManager.Inst.statData._Day >= 2 && MainManuManager.Inst.statData._Day != 6)
        {
            // Each of these rolls hits on 21 of 101 values, about 21%; the last roll hits on 6 of
            // 101, about 6%.
            if (Random.Range(0,101) <= 20)
            {
                iceArea.SetActive(true);
                iceDoor[0].SetActive(true);
                iceDoor[1].SetActive(true);
                iceDoor[2].SetActive(true);
                iceDoor[3].SetActive(true);
                iceDoor[4].SetActive(true);
            }
            if (Random.Range(0,101) <= 20)
            {
                rainArea.SetActive(true);
            }
            if (Random.Range(0,101) <= 20)
            {
                CCTVArea.SetActive(true);
            }
            if (Random.Range(0,101) <= 5)
            {
                anotherArea.SetActive(true);
            }
        }
    }
}
