/*
 * Holds the run modifiers chosen in the lobby, proposal ids and two reward slots, and applies
 * them. StartGameReward grants the rewards and turns each proposal into a gameMode flag or a
 * direct change to GameManager values. Update then enforces each active flag every frame. With
 * gameTimePoster set, it also rolls a small bonus once per in-game minute.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProposalManager : MonoBehaviour
{
    public List<int> proposalID;

    public int rewardID;
    public int rewardID2;


    /// <summary>
    /// Flags indexed 0 to 4 by Update, so the array needs five entries.
    /// </summary>
    [SerializeField]
    private bool[] gameMode;
    /// <summary>
    /// HP seen on the previous frame, used to detect damage for gameMode[2].
    /// </summary>
    private float curHP;

    [SerializeField]
    private bool gameTimePoster;
    /// <summary>
    /// Last minute value handled by the poster bonus; starting at 0, the first check fires at
    /// minute 1.
    /// </summary>
    private float curTime;

    public static ProposalManager Inst { get; private set; }

    private void Awake()
    {
        Inst = this;
    }

    private void Update()
    {
        // Only a scale of exactly 1 is raised to 1.35, so a pause at 0 or any other scale is left
        // alone.
        if (gameMode[0] == true && Time.timeScale != 0 && Time.timeScale == 1 && Time.timeScale != 1.35f)
        {
            Time.timeScale = 1.35f;
        }
        // Whenever HP is below 3 but not 0, HP is zeroed and PlusHP is called.
        if (gameMode[1] == true && GameManager.Inst.HP < 3 && GameManager.Inst.HP != 0)
        {
            GameManager.Inst.HP = 0;
            GameManager.Inst.PlusHP();
        }
        if (gameMode[2] == true)
        {
            // On a drop in HP, half the points rounded up are taken and PlusHP is called: 7 points
            // lose 4, leaving 3.
            if (GameManager.Inst.HP < curHP)
            {
                GameManager.Inst.point -= Mathf.CeilToInt(GameManager.Inst.point * 0.5f);
                GameManager.Inst.PlusHP();
            }
            curHP = GameManager.Inst.HP;
        }
        if (gameMode[3] == true)
        {
            // Keeps the second item slot empty by clearing it on each frame it appears.
            if (ItemManager.Inst.ItemsID[1].itemBox.activeSelf == true)
            {
                ItemManager.Inst.ItemsID[1].itemBox.SetActive(false);
                ItemManager.Inst.ItemsID[1].itemType = IDs.type.none;
                ItemManager.Inst.id[1] = -1;
            }
        }
        if (gameMode[4] == true)
        {
            // Caps the spawn countdown at one second while spawning is active.
            if (LVManager.Inst.creationTimer > 1 && LVManager.Inst.creation == true)
            {
                LVManager.Inst.creationTimer = 1;
            }
        }

        if (gameTimePoster == true)
        {
            // Fires once per minute step. curTime moves on whether or not the 49-in-101 roll pays
            // out.
            if (GameManager.Inst.Minute == curTime + 1)
            {
                if (LVManager.Inst.creation == true || RouletteManager.Inst.creation == true)
                {
                    if (Random.Range(0, 101) <= 48)
                    {
                        GameManager.Inst.point++;
                        RouletteManager.Inst.poster.Play();
                        GameManager.Inst.PlusHP();
                    }
                }
                curTime = GameManager.Inst.Minute;

            }
        }


    }

    public void StartGameReward()
    {

        // Reward 1 puts a random item other than 7 into the first empty item slot, and reward 2
        // puts item 7 there; with both slots full, nothing is given.
        if (rewardID == 1 || rewardID2 == 1)
        {
            if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(0, GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 7));
            }
            else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(1, GetRandomNumber(0, ItemManager.Inst.ItemIcons.Length, 7));
            }
        }
        if (rewardID == 2 || rewardID2 == 2)
        {
            if (!ItemManager.Inst.ItemsID[0].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(0, 7);
            }
            else if (!ItemManager.Inst.ItemsID[1].itemBox.activeSelf)
            {
                ItemManager.Inst.SetCustomItem(1, 7);
            }
        }
        // Range(10, 21) with ints gives 10 to 20 coins.
        if (rewardID == 3 || rewardID2 == 3)
        {
            GameManager.Inst.coin += Random.Range(10, 21);
        }
        if (rewardID == 4 || rewardID2 == 4)
        {
            // At 3 of 3 HP this also shows soulHPBar, and any HP of 3 or less rises by one.
            if (GameManager.Inst.HPMax == 3 && GameManager.Inst.HP == 3)
            {
                GameManager.Inst.soulHPBar.SetActive(true);
            }
            if (GameManager.Inst.HP <= 3)
            {
                GameManager.Inst.HP += 1;
            }

        }

        // Proposals apply in list order, which matters for 3 and 8. With 8 then 3, pointMax ends
        // at 100 plus 5 to 10; with 3 then 8, it ends at exactly 100.
        for (int i = 0; i < proposalID.Count; i++)
        {
            if (proposalID[i] == 1)
            {
                gameMode[0] = true;
            }
            else if (proposalID[i] == 2)
            {
                gameMode[1] = true;
            }
            else if (proposalID[i] == 3)
            {
                GameManager.Inst.pointMax += Random.Range(5, 11);
            }
            else if (proposalID[i] == 4)
            {
                gameMode[2] = true;
                // Seeds curHP with the current HP, so the first comparison in Update measures from
                // the value at start.
                curHP = GameManager.Inst.HP;
            }
            else if (proposalID[i] == 5)
            {
                GameManager.Inst.fan.SetActive(true);
                GameManager.Inst.gas.SetActive(true);
            }
            else if (proposalID[i] == 6)
            {
                gameMode[3] = true;
            }
            else if (proposalID[i] == 7)
            {
                gameMode[4] = true;
            }
            else if (proposalID[i] == 8)
            {
                GameManager.Inst.pointMax = 100;
            }
        }
    }
    /// <summary>
    /// Same exclusion pick as in the other managers; here it serves reward 1, with 7 excluded.
    /// </summary>
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        var exclude = new HashSet<int>(excludeInts);

        List<int> available = Enumerable.Range(_min, _max - _min)
                                        .Where(i => !exclude.Contains(i))
                                        .ToList();

        if (available.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }

        int idx = Random.Range(0, available.Count);
        return available[idx];
    }
}
