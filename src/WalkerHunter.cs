/*
 * Runs an event in which a hand reaches through a door after a delay. FixedUpdate waits 2 seconds,
 * opens the door, brings the hand to the UI layer and then follows the cursor for 3 seconds before
 * closing the door and leaving. OnCursor kills when called during that reach. Breath panning
 * follows the door, and any poster is hidden at the start.
 */
using UnityEngine;

public class WalkerHunter : MonoBehaviour
{
    UnitManager unit;
    public Vector2 target;
    public float speed;
    public bool inDoor;
    /// <summary>
    /// Counts 2 seconds before the reach and then 3 seconds during it; this is separate from
    /// UnitManager.inDoorCount.
    /// </summary>
    float inDoorCount;
    AudioSource breath;
    public SpriteRenderer hand;

    void Start()
    {
        inDoor = false;
        inDoorCount = 2f;
        unit = GetComponent<UnitManager>();
        breath = GetComponent<AudioSource>();

        if(unit.door == LVManager.Inst.doorsPos[0].door)
        {
            breath.panStereo = 0f;
        }
        else if(unit.door == LVManager.Inst.doorsPos[1].door)
        {
            breath.panStereo = -1f;
        }
        else if(unit.door == LVManager.Inst.doorsPos[2].door)
        {
            breath.panStereo = 1f;
        }

        PosterManager posterManager = FindObjectOfType<PosterManager>();
        if(posterManager != null) posterManager.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if(!inDoor)
        {
            if(inDoorCount > 0f)
            {
                inDoorCount -= 1f * Time.deltaTime;
            }
            else if(inDoorCount <= 0f)
            {
                // The assignment both sets inDoor and opens the door with true.
                unit.door.Door(inDoor = true);
                inDoorCount = 3f;
                hand.sortingLayerName = "UI";
                hand.sortingOrder = 15;
                hand.transform.localScale = new Vector3(1, 1, 1);
                // noDoor mirrors inDoor, so it is true for the whole reach.
                unit.door.noDoor = inDoor;
            }
        }
        else if(inDoor)
        {
            if (inDoorCount > 0f)
            {
                inDoorCount -= 1f * Time.deltaTime;
            }
            else if(inDoorCount <= 0f)
            {
                unit.door.Door(false);
                // The assignment clears noDoor and passes false, so the object is deactivated.
                gameObject.SetActive(unit.door.noDoor = false);
            }

            Vector3 direction = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)hand.transform.position;
            // LookRotation with forward as the view axis turns the hand so its up axis points at
            // the cursor.
            Quaternion rotationHand = Quaternion.LookRotation(Vector3.forward, direction);
            hand.transform.rotation = rotationHand;

            target = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Each step closes the fraction speed times the step length of the gap; for example,
            // speed 5 with a 0.02 step covers 10 percent.
            hand.transform.position = new Vector3(Mathf.Lerp(hand.transform.position.x, target.x, speed * Time.deltaTime), Mathf.Lerp(hand.transform.position.y, target.y, speed * Time.deltaTime), hand.transform.position.z);
        }
    }

    public void OnCursor()
    {
        // Only reacts while the hand is out; before the reach, calls do nothing.
        if(inDoor)
        {
            GameOverManager.deathMessage = "D5";
            GameManager.Inst.DamageType(0);
            unit.door.Door(false);
            gameObject.SetActive(unit.door.noDoor = false);
        }
    }
}
