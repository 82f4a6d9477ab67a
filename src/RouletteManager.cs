/*
 * Spawns pickups behind random doors on two timers: one makes a poster or an item box, the other
 * one of two coin prefabs. Both timers run only while all of doors 0 to 4 are closed and
 * GameManager is not ending. creation arms a single poster spawn and is cleared after it, or once
 * points reach the maximum while blocked. The coin timer is switched on the first frame creation
 * is true and then stays on. Each frame also shows the item-get UI while CursorManager.itemGet is
 * set.
 */
using UnityEngine;

public class RouletteManager : MonoBehaviour {
    public static RouletteManager Inst { get; private set; }
    int day;

    [Header("Items & ItemBoxs")]
    public PosterManager items;
    [SerializeField] ItemBoxManager itemBoxs;
    /// <summary>
    /// Seconds until the next poster or item box, counted down in Update.
    /// </summary>
    public float creationTimer;
    public bool creation;
    public AudioSource poster;
    /// <summary>
    /// Door index chosen by each createPoster call.
    /// </summary>
    int i;

    [Header("Coin")]
    [SerializeField] PosterManager coin;
    [SerializeField] PosterManager coin2;
    public float creationTimer2;
    public bool creation2;
    public AudioSource coinSFX;

    [Header("이벤트")]
    public GameObject itemCardBox;
    public GameObject trader;

    GameObject itemGetUI;

    void Awake() {
        Inst = this;
    }

    void Start() {
        day = MainManuManager.Inst.statData._Day;
        itemGetUI = CursorManager.Inst.itemGetUI;

        // Int Random.Range excludes its maximum: peaceful gives 9 to 13 seconds and always 5 for
        // coins, hard gives 10 to 15 and 8 to 10. Other modes keep the values the fields already
        // hold.
        if(GameManager.Inst.gameModes == GameManager.mode.peacefull) {
            creationTimer = Random.Range(9, 14);
            creationTimer2 = Random.Range(5, 6);
        } else if(GameManager.Inst.gameModes == GameManager.mode.hard) {
            creationTimer = Random.Range(10, 16);
            creationTimer2 = Random.Range(8, 11);
        }
    }

    void Update() {
        itemGetUI.SetActive(CursorManager.itemGet);
        // Any key dismisses the item-get UI by clearing the shared flag it mirrors.
        if (itemGetUI.activeSelf && Input.anyKeyDown) {
            CursorManager.itemGet = false;
        }

        // Holding the left mouse button also pauses the poster countdown.
        if (creation && !LVManager.Inst.doorsPos[0].door.doorIsOpen && !LVManager.Inst.doorsPos[1].door.doorIsOpen && !LVManager.Inst.doorsPos[2].door.doorIsOpen && !LVManager.Inst.doorsPos[3].door.doorIsOpen && !LVManager.Inst.doorsPos[4].door.doorIsOpen && !Input.GetMouseButton(0) && !GameManager.Inst.ending) {
            creationTimer -= 1 * Time.deltaTime;
            // Holding the right button adds 5 per second while the timer is at least 1, so a
            // 10-second timer drains at about 6 per second down to 1 and then at the normal rate.
            if (creation && Input.GetMouseButton(1)) {
                if (creationTimer >= 1) {
                    creationTimer -= 5 * Time.deltaTime;
                }
            }
            if (creationTimer <= 0) {
                // The tutorial always spawns posters; later days give an item box when a roll of 0
                // to 100 is at most 30, 31 chances in 101.
                if (day <= 0) {
                    createPoster(false, false);
                } else {
                    createPoster((Random.Range(0, 101) <= 30), false);
                }

                // Later days reset to shorter delays: 7 to 12 seconds up to day 2, 6 to 11 on day
                // 3 and 5 to 10 after that.
                if (day <= 2) {
                    creationTimer = Random.Range(7, 13);
                } else if (day == 3) {
                    creationTimer = Random.Range(6, 12);
                } else if (day > 3) {
                    creationTimer = Random.Range(5, 11);
                }
                // One spawn per arming; the timer waits until something sets creation again.
                creation = false;
            }
        } else if (GameManager.Inst.point >= GameManager.Inst.pointMax && creation) {
            creation = false;
        }

        if (creation2 && !LVManager.Inst.doorsPos[0].door.doorIsOpen && !LVManager.Inst.doorsPos[1].door.doorIsOpen && !LVManager.Inst.doorsPos[2].door.doorIsOpen && !LVManager.Inst.doorsPos[3].door.doorIsOpen && !LVManager.Inst.doorsPos[4].door.doorIsOpen && !GameManager.Inst.ending) {
            creationTimer2 -= 1 * Time.deltaTime;
            if (creationTimer2 <= 0) {
                // coin2 is chosen when a roll of 0 to 100 is at most 40, 41 chances in 101.
                createPoster((Random.Range(0, 101) <= 40), true);

                // Coin delays grow with the day: 4 to 6, then 5 to 7, then 6 to 8 seconds.
                if (day <= 2) {
                    creationTimer2 = Random.Range(4, 7);
                } else if (day == 3) {
                    creationTimer2 = Random.Range(5, 8);
                } else if (day > 3) {
                    creationTimer2 = Random.Range(6, 9);
                }
            }
        }

        // After this, the coin timer keeps running even when creation is later cleared.
        if (!creation2 && creation) {
            creation2 = true;
        }
    }


    /// <summary>
    /// a chooses between an item box and a poster when setCoin is false, and between coin2 and coin
    /// when it is true. Each spawn is parented and placed at the chosen door's creationPos, bound
    /// to that door, and recorded in the door's list and GameManager.posters. Item boxes go into
    /// itemBoxInDoor as GameObjects; posters and coins go into itemInDoor.
    /// </summary>
    public void createPoster(bool a, bool setCoin) {
        // The int overload excludes Length, so any valid door index can be picked.
        i = Random.Range(0, LVManager.Inst.doorsPos.Length);
        if (!setCoin) {
            if (a) {
                ItemBoxManager createItemBox = Instantiate(itemBoxs);
                createItemBox.transform.SetParent(LVManager.Inst.doorsPos[i].creationPos);
                createItemBox.transform.position =
                LVManager.Inst.doorsPos[i].creationPos.position;
                createItemBox.door = LVManager.Inst.doorsPos[i].door;
                if (MainManuManager.Inst.statData._Day > 0) {
                    // After the tutorial, an item box becomes a trader when a float roll from 0 to
                    // 100 is at most 27, about 27 percent.
                    createItemBox.trader = Random.Range(0f, 100f) <= 27; // 트레이더 확률
                }
                LVManager.Inst.doorsPos[i].door.itemBoxInDoor.Add(createItemBox.gameObject);
                GameManager.Inst.posters.Add(createItemBox.gameObject);
            } else {
                PosterManager create = Instantiate(items);
                create.transform.SetParent(LVManager.Inst.doorsPos[i].creationPos);
                create.transform.position =
                LVManager.Inst.doorsPos[i].creationPos.position;
                create.door = LVManager.Inst.doorsPos[i].door;
                LVManager.Inst.doorsPos[i].door.itemInDoor.Add(create);
                GameManager.Inst.posters.Add(create.gameObject);
            }
        } else {
            if (setCoin) {
                if (!a) {
                    PosterManager createCoin = Instantiate(coin);
                    createCoin.transform.SetParent(LVManager.Inst.doorsPos[i].creationPos);
                    createCoin.transform.position =
                    LVManager.Inst.doorsPos[i].creationPos.position;
                    createCoin.door = LVManager.Inst.doorsPos[i].door;
                    LVManager.Inst.doorsPos[i].door.itemInDoor.Add(createCoin);
                    GameManager.Inst.posters.Add(createCoin.gameObject);
                } else {
                    PosterManager createCoin = Instantiate(coin2);
                    createCoin.transform.SetParent(LVManager.Inst.doorsPos[i].creationPos);
                    createCoin.transform.position =
                    LVManager.Inst.doorsPos[i].creationPos.position;
                    createCoin.door = LVManager.Inst.doorsPos[i].door;
                    LVManager.Inst.doorsPos[i].door.itemInDoor.Add(createCoin);
                    GameManager.Inst.posters.Add(createCoin.gameObject);
                }
            }
        }
    }
}
