using UnityEngine;

/// <summary>
/// Two timers: targetTime is a start delay and dropCooldown is the spacing between drops, refilled
/// from actualCooldown.
/// </summary>
public class PortalController : MonoBehaviour
{
    public GameController gameController;

    public GameObject[] spawnPoints;
    public Animator[] animations;

    public float dropCooldown = 3f;
    public float targetTime = 2f;
    public float actualCooldown = 1f;

    void Start()
    {
    }

    void Update()
    {
        // targetTime keeps counting below zero, and once negative it leaves the gate open until
        // GameController sets it back to 2.
        targetTime -= Time.deltaTime; //decrease targetTime by the delta time value

        //when the time passes 0 instantiate a present
        if (gameController.gameIsRunning == true && targetTime <= 0)
        {
            CreatePresent();
        }
    }

    private void CreatePresent()
    {
        // dropCooldown only runs down while drops are allowed, so its leftover carries over into
        // the next round.
        dropCooldown -= Time.deltaTime; //decrease dropCooldown by the delta time value

        //when the drop cooldown passes 0 then instantiate a present
        if (dropCooldown <= 0f)
        {
            // The upper bound is exclusive, so spawnPoints and animations need at least 5 entries
            // and presentsList at least 3.
            int spawnPointsRNG = Random.Range(0, 5); //spawn list
            int presentsRNG = Random.Range(0, 3); //present types list


            Instantiate(gameController.presentsList[presentsRNG], spawnPoints[spawnPointsRNG].transform.position, Quaternion.identity); //spawn the presents depending on the order of the roll
            animations[spawnPointsRNG].SetTrigger("drop"); //trigger the animations for a random spawn point selected
            dropCooldown = actualCooldown; //reset the cooldown when the present is instantiated
        }
    }
}
