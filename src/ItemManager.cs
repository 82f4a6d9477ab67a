/*
 * Runs a two-slot item inventory. SetItem, SetCustomItem and the id 6 branch of UseItem write an
 * item number into a slot's id entry and icon. For the passive numbers 2, 3, 4, 5 and 14 they also
 * tag the slot's IDs entry with a type, its own index and, for some, a snapshot of GameManager
 * point or HP. Update polls those tags every frame and, once a trigger is met, applies the effect,
 * clears the type and empties the slot. Other numbers act only when UseItem is called, and a
 * per-slot plus flag set by UpgradeItems or item 10 changes many of the effects.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Steamworks;
using TMPro;

/// <summary>
/// Other managers reach this through ItemManager.Inst. All item state lives in the arrays below and
/// in the two snapshot fields declared before Update.
/// </summary>
public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// One entry per slot, indexed 0 and 1 throughout. IDs must be a reference type, because the
    /// foreach loops in Update assign item.iD and those writes land in the array entries. iD holds
    /// a passive item number or -1 for none, and itemID holds the entry's own slot index.
    /// </summary>
    public IDs[] ItemsID;
    /// <summary>
    /// The item number each slot holds, parallel to ItemsID. It also indexes ItemIcons and builds
    /// the description keys, and 66 marks the fake item placed by SetItem.
    /// </summary>
    public int[] id;
    /// <summary>
    /// Indexed by item number, so every number stored in id other than 66 must be below this
    /// array's length.
    /// </summary>
    public Sprite[] ItemIcons;
    /// <summary>
    /// Start hides four entries; RemoveItems hides the first two and UpgradeItems the last two.
    /// </summary>
    public GameObject[] ItemRemoveBTN;
    /// <summary>
    /// Shown by ShowItemDesc and ShowDesc, and hidden whenever an item is used, spent, removed or
    /// upgraded.
    /// </summary>
    public GameObject itemDesc;
    public LocalizedText itemNameText;
    public LocalizedText itemDescText;
    //기존 배치가능 아이템
    public Image _ItemSlot;
    public Image _ItemSlot2;

    /// <summary>
    /// Set in Awake, so if several instances wake, the last one assigned wins.
    /// </summary>
    public static ItemManager Inst { get; private set; }

    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// Puts both slots in the empty state: boxes, the two extra slot images and all four buttons
    /// hidden, iD -1 and type none. Needs at least two ItemsID entries and four ItemRemoveBTN
    /// entries.
    /// </summary>
    void Start()
    {

        //아이템 기존SLot
        ItemsID[0].itemBox.gameObject.SetActive(false);
        ItemsID[1].itemBox.gameObject.SetActive(false);
        _ItemSlot.gameObject.SetActive(false);
        _ItemSlot2.gameObject.SetActive(false);
        ItemRemoveBTN[0].SetActive(false);
        ItemRemoveBTN[1].SetActive(false);
        ItemRemoveBTN[2].SetActive(false);
        ItemRemoveBTN[3].SetActive(false);

        //아이템 설명 숨기기
        ItemsID[0].iD = ItemsID[1].iD = -1;
        ItemsID[1].itemType = ItemsID[0].itemType = IDs.type.none;
        itemDesc.SetActive(false);
    }

    //이곳에서 아이템 상시 연산
    float curHP;
    int curPoster;

    /// <summary>
    /// Checks each passive type every frame in a fixed order. Each block tests both slots and
    /// clears the type from every slot holding it, so two copies of one passive are spent by a
    /// single trigger.
    /// </summary>
    void Update()
    {
        if (ItemsID[0].itemType == IDs.type.AbnormalRader || ItemsID[1].itemType == IDs.type.AbnormalRader)
        {
            // The radar fires whenever GameManager.Inst.units is not null, and it hides that
            // object. Each slot with iD 3 is then emptied or, if upgraded, refilled with a fresh
            // radar through SetCustomItem, so the upgrade gives a second charge.
            if (GameManager.Inst.units != null)
            {
                StatisticsManager.Inst.ReTextSet(4);
                GameManager.Inst.Log("item3UseLog");
                GameManager.Inst.fade.fadeIn.SetActive(true);
                GameManager.Inst.GoAbnormal.Play();
                GameManager.Inst.healBoxAudio.Play();
                itemDesc.SetActive(false);
                GameManager.Inst.units.SetActive(false);
                if (ItemsID[0].itemType == IDs.type.AbnormalRader){ ItemsID[0].itemType = IDs.type.none; }
                if (ItemsID[1].itemType == IDs.type.AbnormalRader){ ItemsID[1].itemType = IDs.type.none; }

                foreach (var item in ItemsID)
                {
                    if (item.iD == 3)
                    {
                        // item.itemID is the slot index stored at placement, so
                        // ItemsID[item.itemID] is the same entry as item. Setting the color
                        // restores a full white icon.
                        ItemsID[item.itemID].itemIcon.color = new Color(1f, 1f, 1f, 1f);
                        ItemsID[item.itemID].itemBox.SetActive(false);
                        if (ItemsID[item.itemID].plus) { SetCustomItem(item.itemID, 3); ItemsID[item.itemID].plus = false; }
                        else item.iD = -1;
                    }
                }

            }
        }
        //포스터가 잡히면
        if (ItemsID[0].itemType == IDs.type.getPoster || ItemsID[1].itemType == IDs.type.getPoster)
        {
            // Walks the list backwards and takes the first active non-coin poster; the item type is
            // cleared and the loop stops, so one item takes one poster.
            for (int i = GameManager.Inst.posters.Count - 1; i >= 0; i--)
            {
                // The PosterManager presence test comes first, so posters without that component
                // are skipped before coin is read.
                if (GameManager.Inst.posters[i].GetComponent<PosterManager>() && !GameManager.Inst.posters[i].GetComponent<PosterManager>().coin && GameManager.Inst.posters[i].activeSelf)
                {
                    StatisticsManager.Inst.ReTextSet(4);
                    GameManager.Inst.Log("item2UseLog");
                    GameManager.Inst.point++;
                    RouletteManager.Inst.poster.Play();
                    itemDesc.SetActive(false);
                    GameManager.Inst.posters[i].SetActive(false);
                    if (ItemsID[0].itemType == IDs.type.getPoster) { ItemsID[0].itemType = IDs.type.none; }
                    if (ItemsID[1].itemType == IDs.type.getPoster) { ItemsID[1].itemType = IDs.type.none; }

                    foreach (var item in ItemsID)
                    {
                        if (item.iD == 2)
                        {
                            // An upgraded poster grabber adds a second point on top of the one
                            // above.
                            if(item.plus) { GameManager.Inst.point += 1; }
                            ItemsID[item.itemID].itemIcon.color = new Color(1f, 1f, 1f, 1f);
                            ItemsID[item.itemID].itemBox.SetActive(false);
                            item.iD = -1;
                        }
                    }
                    GameManager.Inst.PlusHP();
                    break;
                }
            }
        }
        //뻥포스터가 잡히면
        if (ItemsID[0].itemType == IDs.type.doublePoster || ItemsID[1].itemType == IDs.type.doublePoster)
        {
            // curPoster is snapshotted in SetItem/SetCustomItem/UseItem when this item is placed,
            // so a rise in point after that triggers this once; a loss leaves the item held.
            if (curPoster < GameManager.Inst.point)
            {
                StatisticsManager.Inst.ReTextSet(4);
                GameManager.Inst.Log("item4UseLog");

                // i is the rise in point since the snapshot, and adding i*2-1 makes the total gain
                // 3i-1. Example: with curPoster 5, point 6 gives i 1 and point becomes 7, a gain
                // of 2; point 7 gives i 2 and point becomes 10.
                int i = GameManager.Inst.point - curPoster;
                GameManager.Inst.point += i * 2 - 1;
                GameManager.Inst.healBoxAudio.Play();
                itemDesc.SetActive(false);
                if (ItemsID[0].itemType == IDs.type.doublePoster) { ItemsID[0].itemType = IDs.type.none; }
                if (ItemsID[1].itemType == IDs.type.doublePoster) { ItemsID[1].itemType = IDs.type.none; }

                foreach (var item in ItemsID)
                {
                    if (item.iD == 4)
                    {
                        // Integer Random.Range excludes its top, so 0 to 100 gives 101 values and
                        // <= 50 hits 51 of them.
                        if (item.plus){ if (UnityEngine.Random.Range(0, 101) <= 50) { GameManager.Inst.point += 1; } }
                        ItemsID[item.itemID].itemIcon.color = new Color(1f, 1f, 1f, 1f);
                        ItemsID[item.itemID].itemBox.SetActive(false);
                        item.iD = -1;
                    }
                }
                GameManager.Inst.PlusHP();
            }
        }
        //방어막 소진되면 
        if (ItemsID[0].itemType == IDs.type.defense || ItemsID[1].itemType == IDs.type.defense)
        {
            // This runs before the baseline update below, so a drop is measured from the highest
            // HP seen since placement. Only one HP comes back, and only below 3: a fall from 3 to
            // 1 ends at 2.
            if (curHP > GameManager.Inst.HP)
            {
                StatisticsManager.Inst.ReTextSet(4);
                GameManager.Inst.Log("item5UseLog");
                if (GameManager.Inst.HP < 3)
                { GameManager.Inst.HP++; }
                GameManager.Inst.PlusHP();
                GameManager.Inst.healBoxAudio.Play();
                itemDesc.SetActive(false);
                if (ItemsID[0].itemType == IDs.type.defense) { ItemsID[0].itemType = IDs.type.none; }
                if (ItemsID[1].itemType == IDs.type.defense) { ItemsID[1].itemType = IDs.type.none; }

                foreach (var item in ItemsID)
                {
                    if (item.iD == 5)
                    {
                        ItemsID[item.itemID].itemIcon.color = new Color(1f, 1f, 1f, 1f);
                        ItemsID[item.itemID].itemBox.SetActive(false);
                        item.iD = -1;
                    }
                }
            }
        }

        //방어막 상시 체력 체크
        if (ItemsID[0].itemType == IDs.type.defense || ItemsID[1].itemType == IDs.type.defense)
        {
            // Heals while the shield is held raise the baseline, so a later drop from the healed
            // value still triggers the block above.
            if (curHP < GameManager.Inst.HP)
            {
                curHP = GameManager.Inst.HP;
            }
        }

        //뭉탱이 체인지-
        if (ItemsID[0].itemType == IDs.type.getHPPoster || ItemsID[1].itemType == IDs.type.getHPPoster)
        {
            // As with the double-poster check, only an increase in point triggers this, so losing
            // points while it is held never consumes it.
            if (curPoster < GameManager.Inst.point)
            {
                StatisticsManager.Inst.ReTextSet(4);
                GameManager.Inst.healBoxAudio.Play();
                // Selects by itemType rather than iD, and an upgraded HP poster also pays 10
                // coins. iD is set to -1 here, but the type stays until SetItem below resets it.
                foreach (var item in ItemsID)
                {
                    if (item.itemType == IDs.type.getHPPoster)
                    {
                        if(item.plus){ GameManager.Inst.coin += 10; RouletteManager.Inst.coinSFX.Play(); GameManager.Inst.PlusHP(); }
                        ItemsID[item.itemID].itemIcon.color = new Color(1f, 1f, 1f, 1f);
                        item.iD = -1;
                    }
                }
                itemDesc.SetActive(false);
                // The box is hidden first because SetItem only fills an inactive box. The slot
                // then rolls a new random item, which may be another HP poster with a fresh
                // curPoster snapshot.
                if (ItemsID[0].itemType == IDs.type.getHPPoster) { ItemsID[0].itemBox.SetActive(false); SetItem(0, false); }
                if (ItemsID[1].itemType == IDs.type.getHPPoster) { ItemsID[1].itemBox.SetActive(false); SetItem(1, false); }
            }
        }
        //좀되면 설명리셋, 프리즈방지
        if (itemDesc.activeSelf)
        {
            // When the displayed text equals LocalizationManager.missingTextString, p is set back
            // to 0 on both texts. This is the same reset ShowItemDesc and ShowDesc make after a
            // key change.
            if (itemNameText.text.text == LocalizationManager.missingTextString)
            { itemNameText.p = itemDescText.p = 0; }
        }
    }
    /// <summary>
    /// Fills slot i with a random item, or a fake when _Fake is true, and does nothing while the
    /// slot's box is visible. The type is reset to none first, so each passive check below passes
    /// and the slot is always tagged. The last line clears plus, because the assignment inside
    /// SetActive evaluates to false and hides the upgrade text.
    /// </summary>
    public void SetItem(int i, bool _Fake)
    {
        if (!ItemsID[i].itemBox.activeSelf)
        {
            if (!_Fake)
            {
                ItemsID[i].itemType = IDs.type.none;
                // The upper bound is exclusive, so any index from 0 to ItemIcons.Length-1 can come
                // out. Numbers other than 2, 3, 4, 5 and 14 leave the type none and act only
                // through UseItem.
                id[i] = UnityEngine.Random.Range(0, ItemIcons.Length);
                ItemsID[i].itemIcon.sprite = ItemIcons[id[i]];
                ItemsID[i].itemIcon.color = new Color(1f, 1f, 1f, 1f);
                if (id[i] == 2)
                {
                    GameManager.Inst.healBoxAudio.Play();
                    if (ItemsID[i].itemType == IDs.type.none)
                    {
                        ItemsID[i].itemID = i;
                        ItemsID[i].iD = id[i];
                        ItemsID[i].itemType = IDs.type.getPoster;
                    }
                }
                else if (id[i] == 3)
                {
                    GameManager.Inst.healBoxAudio.Play();
                    if (ItemsID[i].itemType != IDs.type.AbnormalRader)
                    {
                        ItemsID[i].itemID = i;
                        ItemsID[i].iD = id[i];
                        ItemsID[i].itemType = IDs.type.AbnormalRader;
                    }

                }
                else if (id[i] == 4)
                {
                    GameManager.Inst.healBoxAudio.Play();
                    if (ItemsID[i].itemType != IDs.type.doublePoster)
                    {
                        // Snapshot read by the double-poster check in Update; a later rise in
                        // point above it spends the item.
                        curPoster = GameManager.Inst.point;
                        ItemsID[i].itemID = i;
                        ItemsID[i].iD = id[i];
                        ItemsID[i].itemType = IDs.type.doublePoster;
                    }
                }
                else if (id[i] == 5)
                {
                    GameManager.Inst.healBoxAudio.Play();
                    if (ItemsID[i].itemType != IDs.type.defense)
                    {
                        // Baseline for the shield's drop check, which Update keeps raised as HP
                        // rises.
                        curHP = GameManager.Inst.HP;
                        ItemsID[i].itemID = i;
                        ItemsID[i].iD = id[i];
                        ItemsID[i].itemType = IDs.type.defense;
                    }
                }
                else if (id[i] == 14)
                {
                    GameManager.Inst.healBoxAudio.Play();
                    if (ItemsID[i].itemType != IDs.type.getHPPoster)
                    {
                        curPoster = GameManager.Inst.point;
                        ItemsID[i].itemID = i;
                        ItemsID[i].iD = id[i];
                        ItemsID[i].itemType = IDs.type.getHPPoster;
                    }
                }
            }
            else
            {
                ItemsID[i].itemType = IDs.type.none;
                // The fake shows a random real sprite tinted red. Only id becomes 66, which
                // UseItem and NoPlus treat specially; iD is left as it was.
                id[i] = 66;
                ItemsID[i].itemIcon.sprite = ItemIcons[UnityEngine.Random.Range(0, ItemIcons.Length)];
                ItemsID[i].itemIcon.color = new Color(1f, 0f, 0f, 1f);
            }
            ItemsID[i].itemBox.SetActive(true);
            ItemsID[i]._UpgradeText.SetActive(ItemsID[i].plus = false);
        }
    }
    /// <summary>
    /// Same placement as the non-fake path of SetItem, but with a given number and no visibility
    /// guard, so it overwrites a shown slot. ids must be a valid ItemIcons index, and Update uses
    /// this to re-arm an upgraded radar.
    /// </summary>
    public void SetCustomItem(int i, int ids)
    {
        ItemsID[i].itemType = IDs.type.none;
        id[i] = ids;
        ItemsID[i].itemIcon.sprite = ItemIcons[id[i]];
        ItemsID[i].itemIcon.color = new Color(1f, 1f, 1f, 1f);
        if (id[i] == 2)
        {
            GameManager.Inst.healBoxAudio.Play();
            if (ItemsID[i].itemType == IDs.type.none)
            {
                ItemsID[i].itemID = i;
                ItemsID[i].iD = id[i];
                ItemsID[i].itemType = IDs.type.getPoster;
            }
        }
        else if (id[i] == 3)
        {
            GameManager.Inst.healBoxAudio.Play();
            if (ItemsID[i].itemType != IDs.type.AbnormalRader)
            {
                ItemsID[i].itemID = i;
                ItemsID[i].iD = id[i];
                ItemsID[i].itemType = IDs.type.AbnormalRader;
            }

        }
        else if (id[i] == 4)
        {
            GameManager.Inst.healBoxAudio.Play();
            if (ItemsID[i].itemType != IDs.type.doublePoster)
            {
                curPoster = GameManager.Inst.point;
                ItemsID[i].itemID = i;
                ItemsID[i].iD = id[i];
                ItemsID[i].itemType = IDs.type.doublePoster;
            }
        }
        else if (id[i] == 5)
        {
            GameManager.Inst.healBoxAudio.Play();
            if (ItemsID[i].itemType != IDs.type.defense)
            {
                curHP = GameManager.Inst.HP;
                ItemsID[i].itemID = i;
                ItemsID[i].iD = id[i];
                ItemsID[i].itemType = IDs.type.defense;
            }
        }
        else if (id[i] == 14)
        {
            GameManager.Inst.healBoxAudio.Play();
            if (ItemsID[i].itemType != IDs.type.getHPPoster)
            {
                curPoster = GameManager.Inst.point;
                ItemsID[i].itemID = i;
                ItemsID[i].iD = id[i];
                ItemsID[i].itemType = IDs.type.getHPPoster;
            }
        }
        ItemsID[i].itemBox.SetActive(true);
        ItemsID[i]._UpgradeText.SetActive(ItemsID[i].plus = false);
    }

    /// <summary>
    /// Applies the active effect of the number in slot i, and most branches hide the box
    /// afterwards. Id 6 keeps the slot, and id 7 does nothing while another panel is open. A number
    /// with no branch, such as a passive one, only calls ReTextSet(4) and hides the description.
    /// </summary>
    public void UseItem(int i)
    {
        StatisticsManager.Inst.ReTextSet(4);
        itemDesc.SetActive(false);
        if (id[i] == 0)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Each heal step stops at 3: HP 1 with plus goes to 2 then 3, and HP 2 with plus stops
            // at 3. RecoveryType runs only for the first step.
            if (GameManager.Inst.HP < 3)
            {
                GameManager.Inst.HP += 1;
                GameManager.Inst.RecoveryType();
            }
            if (ItemsID[i].plus && GameManager.Inst.HP < 3) { GameManager.Inst.HP++; }
            GameManager.Inst.PlusHP();
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 1)
        {
            int num = 50;
            if (ItemsID[i].plus)
            {
                num = 80;
            }
            GameManager.Inst.healBoxAudio.Play();
            // Success covers 0 to num out of 0 to 100: 51 of 101 values normally, 81 of 101 when
            // upgraded.
            if (UnityEngine.Random.Range(0, 101) <= num)
            {
                GameManager.Inst.Log("item1UseLog");
                GameManager.Inst.pointMax--;
                GameManager.Inst.PlusHP();
            }
            else
            {
                GameManager.Inst.Log("item1NoUseLog");
            }
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 6)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Rerolls to any icon index except 6. Unlike SetItem, the type is not reset to none
            // here, so the checks below compare against whatever type the slot already has.
            id[i] = GetRandomNumber(0, ItemIcons.Length, 6);
            ItemsID[i].itemIcon.sprite = ItemIcons[id[i]];
            ItemsID[i].itemIcon.color = new Color(1f, 1f, 1f, 1f);
            if (id[i] == 2)
            {
                GameManager.Inst.healBoxAudio.Play();
                if (ItemsID[i].itemType != IDs.type.getPoster)
                {
                    ItemsID[i].itemID = i;
                    ItemsID[i].iD = id[i];
                    ItemsID[i].itemType = IDs.type.getPoster;
                }
            }
            else if (id[i] == 3)
            {
                GameManager.Inst.healBoxAudio.Play();
                if (ItemsID[i].itemType != IDs.type.AbnormalRader)
                {
                    ItemsID[i].itemID = i;
                    ItemsID[i].iD = id[i];
                    ItemsID[i].itemType = IDs.type.AbnormalRader;
                }
            }
            else if (id[i] == 4)
            {
                GameManager.Inst.healBoxAudio.Play();
                if (ItemsID[i].itemType != IDs.type.doublePoster)
                {
                    curPoster = GameManager.Inst.point;
                    ItemsID[i].itemID = i;
                    ItemsID[i].iD = id[i];
                    ItemsID[i].itemType = IDs.type.doublePoster;
                }
            }
            else if (id[i] == 5)
            {
                GameManager.Inst.healBoxAudio.Play();
                if (ItemsID[i].itemType != IDs.type.defense)
                {
                    curHP = GameManager.Inst.HP;
                    ItemsID[i].itemID = i;
                    ItemsID[i].iD = id[i];
                    ItemsID[i].itemType = IDs.type.defense;
                }
            }
            else if (id[i] == 14)
            {
                GameManager.Inst.healBoxAudio.Play();
                if (ItemsID[i].itemType != IDs.type.getHPPoster)
                {
                    curPoster = GameManager.Inst.point;
                    ItemsID[i].itemID = i;
                    ItemsID[i].iD = id[i];
                    ItemsID[i].itemType = IDs.type.getHPPoster;
                }
            }
            // An upgraded reroll pays 7 coins and uses up the upgrade, so the new item starts
            // without plus.
            if (ItemsID[i].plus) { RouletteManager.Inst.coinSFX.Play(); GameManager.Inst.coin += 7; GameManager.Inst.PlusHP(); ItemsID[i]._UpgradeText.SetActive(ItemsID[i].plus = false); }
        }
        else if (id[i] == 7)
        {
            // Opens the trader only when it, the card panel and the item card box are all closed;
            // otherwise the item stays. When upgraded, the box is hidden first so that SetItem's
            // guard passes and the slot is refilled.
            if (!RouletteManager.Inst.trader.activeSelf && !LVManager.Inst.playingCardMan.activeSelf && !RouletteManager.Inst.itemCardBox.activeSelf)
            {
                GameManager.Inst.healBoxAudio.Play();
                RouletteManager.Inst.trader.SetActive(true);
                ItemsID[i].itemBox.SetActive(false);
                if (ItemsID[i].plus) { SetItem(i, false); }
            }
        }
        else if (id[i] == 8)
        {
            GameManager.Inst.healBoxAudio.Play();
            RouletteManager.Inst.coinSFX.Play();
            // Integer Random.Range excludes its top, giving 10 to 15 coins when upgraded and 5 to
            // 10 otherwise.
            if (ItemsID[i].plus) { GameManager.Inst.coin += UnityEngine.Random.Range(10, 16); }
            else { GameManager.Inst.coin += UnityEngine.Random.Range(5, 11); }
            GameManager.Inst.PlusHP();
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 9)
        {
            GameManager.Inst.healBoxAudio.Play();
            RouletteManager.Inst.poster.Play();
            GameManager.Inst.point++;
            // deathMessage holds the first value only while DamageType(1) runs, and the second
            // value is left set afterwards.
            GameOverManager.deathMessage = "??";
            GameManager.Inst.DamageType(1);
            GameOverManager.deathMessage = "usedItem1ATK";
            if (ItemsID[i].plus) { GameManager.Inst.point++; };
            GameManager.Inst.PlusHP();
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 10)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Targets the other slot: 0 maps to 1, 1 maps to 0, and any other index stays itself.
            int num = i;
            if (i == 0) { num = 1; } else if (i == 1) { num = 0;}
            if (ItemsID[num].itemBox.activeSelf)
            {
                // If the other slot holds an upgradeable item, it gets plus and this slot is
                // spent. If not, or if the other slot is empty, this slot's box is hidden and
                // SetItem rerolls it.
                if(NoPlus(num))
                {
                    ItemsID[num]._UpgradeText.SetActive(ItemsID[num].plus = true);
                    itemDesc.SetActive(false);
                    ItemsID[i].itemBox.SetActive(false);
                }
                else { ItemsID[i].itemBox.SetActive(false); GameManager.Inst.Log("itemNoPlusLog"); SetItem(i, false); }
            }
            else { ItemsID[i].itemBox.SetActive(false); SetItem(i, false); }
        }
        else if (id[i] == 11)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Using this item pays only when upgraded, and selling it through RemoveItems pays
            // more.
            if(ItemsID[i].plus)
            {
                RouletteManager.Inst.coinSFX.Play();
                GameManager.Inst.coin += 10;
                GameManager.Inst.PlusHP();
            }
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 12)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Takes the extra bar if it is shown, otherwise one point of HPMax, and HP is forced
            // to 0 once HPMax is 0 or less. pointMax then falls by 2, plus a further 1 on 51 of
            // 101 rolls when upgraded.
            if(GameManager.Inst.soulHPBar.activeSelf) { GameManager.Inst.soulHPBar.SetActive(false); GameManager.Inst.HP--; }
            else { GameManager.Inst.HPMax--; }
            if(GameManager.Inst.HPMax <= 0) { GameManager.Inst.HP = 0; }
            GameManager.Inst.CustomAttackType(255, 0f, 0f);
            if (ItemsID[i].plus){ if (UnityEngine.Random.Range(0, 101) <= 50) { GameManager.Inst.pointMax--; } }

            GameManager.Inst.pointMax -= 2;
            GameManager.Inst.Log("item1UseLog");
            GameManager.Inst.Log("item12UseLog");
            GameManager.Inst.PlusHP();
            GameOverManager.deathMessage = "usedItem2ATK";
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 13)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Oxygen is added only when below 100 and then clamped: 90 gains 30 to reach 120,
            // which is cut to 100. When upgraded it gains 80, and the scanner's oxygen follows the
            // same rule.
            if (GameManager.Inst.oxygen < 100) { GameManager.Inst.oxygen += 30; if(ItemsID[i].plus) { GameManager.Inst.oxygen += 50; } }
            if (GameManager.Inst.oxygen > 100) { GameManager.Inst.oxygen = 100; }

            if (GameManager.Inst.scanner.oxygen < 100) { GameManager.Inst.scanner.oxygen += 30; if (ItemsID[i].plus) { GameManager.Inst.scanner.oxygen += 50; } }
            if (GameManager.Inst.scanner.oxygen > 100) { GameManager.Inst.scanner.oxygen = 100; }

            GameManager.Inst.PlusHP();
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 15)
        {
            GameManager.Inst.healBoxAudio.Play();
            // HPMax rises only below 3. The extra bar appears when HPMax and HP are both 3 before
            // the HP step, and then HP gains one whenever it is 3 or less.
            if(GameManager.Inst.HPMax < 3) { GameManager.Inst.HPMax++; GameManager.Inst.RecoveryType(); }
            if(GameManager.Inst.HPMax == 3 && GameManager.Inst.HP == 3) { GameManager.Inst.soulHPBar.SetActive(true); }
            if(GameManager.Inst.HP <= 3) { GameManager.Inst.HP += 1; GameManager.Inst.RecoveryType(); }

            GameManager.Inst.PlusHP();
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 16)
        {
            GameManager.Inst.healBoxAudio.Play();
            RouletteManager.Inst.coinSFX.Play();
            // Upgraded gives one point and 40 coins, otherwise 80 coins. Either way DamageType(1)
            // follows, under the same deathMessage swap as id 9.
            if(ItemsID[i].plus) { GameManager.Inst.point++;  GameManager.Inst.coin += 40; }
            else { GameManager.Inst.coin += 80; }
            GameOverManager.deathMessage = "??";
            GameManager.Inst.DamageType(1);
            GameOverManager.deathMessage = "usedItem3ATK";
            GameManager.Inst.PlusHP();
            ItemsID[i].itemBox.SetActive(false);
        }
        else if (id[i] == 17)
        {
            GameManager.Inst.healBoxAudio.Play();
            // The first use switches the scanner on, shows its UI, resets its rotation, sets its
            // oxygen to 50 and its name text, and starts the fade. Later uses while it is enabled
            // only add 50 oxygen.
            if(!GameManager.Inst.scanner.enabled)
            {
                GameManager.Inst.scanner.enabled = true;
                GameManager.Inst.scanner.commanderAllUI.SetActive(true);
                GameManager.Inst.scanner.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                GameManager.Inst.scanner.oxygen = 50;
                GameManager.Inst.scanner.nameText.text = "V.E.I.L.";
                GameManager.Inst.fade.fadeIn.gameObject.SetActive(true);
            }
            else { GameManager.Inst.scanner.oxygen += 50; }
            ItemsID[i].itemBox.SetActive(false);
        }

        //이건 오류상황에 발생하는 봉변용
        if (id[i] == 66)
        {
            GameManager.Inst.healBoxAudio.Play();
            // Reached by the fake id 66 and checked as a separate if after the chain.
            // Random.Range(0, 3) picks one of three outcomes with equal chance: damage, LVManager
            // creation timer set to 0, or one point lost.
            int foo = UnityEngine.Random.Range(0, 3);
            if (foo == 0) { GameOverManager.deathMessage = "I2"; GameManager.Inst.DamageType(0); }
            else if (foo == 1) { LVManager.Inst.creationTimer = 0f; }
            else if(foo == 2) { GameOverManager.deathMessage = "I2"; GameManager.Inst.point--; GameManager.Inst.PlusHP(); }
            ItemsID[i].itemBox.SetActive(false);
        }
    }

    //이미 사용된 숫자 제외
    public int GetRandomNumber(int _min, int _max, params int[] excludeInts)
    {
        // Candidates run from _min up to _max-1, minus the excluded values, each equally likely;
        // for example, 0, 18 and {6} leave 17 numbers. If every number is excluded, it logs an
        // error and returns _min. If _max is below _min, Enumerable.Range throws on the negative
        // count.
        HashSet<int> exclude = new HashSet<int>(excludeInts);
        List<int> range = Enumerable.Range(_min, _max - _min)
            .Where(i => !exclude.Contains(i)).ToList();

        if (range.Count == 0)
        {
            Debug.LogError("GetRandomNumber: 모든 숫자가 제외되어 선택할 수 없습니다.");
            return _min;
        }
        int randNum = UnityEngine.Random.Range(0, range.Count);
        return range[randNum];
    }

    /// <summary>
    /// Builds localization keys from the slot's number: id 8 gives item8name and item8, with plus
    /// appended to both when upgraded. p is reset to 0 on both texts after the key changes.
    /// </summary>
    public void ShowItemDesc(int i)
        {
        itemDesc.SetActive(true);
        itemNameText.key = "item" + id[i].ToString() + "name";
        itemDescText.key = "item" + id[i].ToString();
        if (ItemsID[i].plus)
        {
            itemNameText.key += "plus";
            itemDescText.key += "plus";
        }
        itemNameText.p = itemDescText.p = 0;
    }
    /// <summary>
    /// Same as ShowItemDesc, but keyed by the caller's number under the Desc prefix and never given
    /// a plus suffix.
    /// </summary>
    public void ShowDesc(int i)
    {
        itemDesc.SetActive(true);
        itemNameText.key = "Desc" + i.ToString() + "name";
        itemDescText.key = "Desc" + i.ToString();
        itemNameText.p = itemDescText.p = 0;
    }

    /// <summary>
    /// Sells slot i for 3 coins; id 11 adds 17 more (20 total), or 27 more when upgraded (30
    /// total). The slot is emptied (type none, plus false, iD -1), while id keeps the old number.
    /// </summary>
    public void RemoveItems(int i)
    {
        ItemRemoveBTN[0].SetActive(false); ItemRemoveBTN[1].SetActive(false);
        ItemsID[i].itemBox.SetActive(false);
        RouletteManager.Inst.coinSFX.Play();
        GameManager.Inst.coin += 3;
        if(id[i] == 11)
        {
            StatisticsManager.Inst.ReTextSet(4);
            if(!ItemsID[i].plus) { GameManager.Inst.coin += 17; }
            else if (ItemsID[i].plus) { GameManager.Inst.coin += 27; }
        }
        GameManager.Inst.PlusHP();
        ItemsID[i].itemType = IDs.type.none;
        ItemsID[i]._UpgradeText.SetActive(ItemsID[i].plus = false);
        ItemsID[i].iD = -1;
        itemDesc.SetActive(false);
    }
    /// <summary>
    /// Costs 3 coins and needs NoPlus to pass. With too few coins, a radio dialogue line is shown
    /// with a random variant 0 or 1. With an ineligible item, only a log entry is made and no coins
    /// are spent.
    /// </summary>
    public void UpgradeItems(int i)
    {
        ItemRemoveBTN[2].SetActive(false); ItemRemoveBTN[3].SetActive(false);
        if (3 <= GameManager.Inst.coin)
        {
            if(NoPlus(i))
            {
                ItemsID[i]._UpgradeText.SetActive(ItemsID[i].plus = true);
                itemDesc.SetActive(false);
                GameManager.Inst.coin -= 3;
                GameManager.Inst.PlusHP();
            }
            else { GameManager.Inst.Log("itemNoPlusLog"); }
        }
        else { RadiosManager.Inst.SeeCustDialogue("RnoCoin", UnityEngine.Random.Range(0, 2)); }
    }

    /// <summary>
    /// True only when the slot is not already upgraded and its number is none of 5, 10, 15, 17 or
    /// 66. Both UpgradeItems and item 10 in UseItem rely on it.
    /// </summary>
    public bool NoPlus(int i)
    {
        if (id[i] != 5 && id[i] != 10 && id[i] != 15 && id[i] != 17 && id[i] != 66 && !ItemsID[i].plus) { return true; }
        else return false;
    }
}

/// <summary>
/// Serializable, so each pair of a DoorManager and a Transform can be set in the Unity inspector;
/// nothing in ItemManager reads it.
/// </summary>
[Serializable]
public class DoorsPos
{
    public DoorManager door;          
    public Transform creationPos;     
}
