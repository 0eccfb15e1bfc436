using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Replays the presents caught this round onto the belt, one every spawnCooldown seconds, when the
/// roulette view opens.
/// </summary>
public class DropPresentsCollectedPortal : MonoBehaviour
{
    public GameController gameController;

    public float spawnCooldown = 0.5f;

    public bool presentsAlreadyDroped;

    public Animator dropPresentsAnimator;

    void Start()
    {
    }

    void Update()
    {
        //when the player needs to spin the game then start dropping the presents the player got during the game
        if (gameController.rouletteViewIsRunning == true && presentsAlreadyDroped == false)
        {
            StartCoroutine(DropCollectedPresents());
            // The flag keeps one coroutine per roulette visit and is cleared when the game view
            // returns.
            presentsAlreadyDroped = true; //set this enabled so I don't start multiple coroutines
        }

        //when back in the game view reset the flag so the presents can drop again next time
        if(gameController.rouletteViewIsRunning == false && presentsAlreadyDroped == true)
        {
            presentsAlreadyDroped = false;
        }
    }

    public IEnumerator DropCollectedPresents()
    {
        

        // This is the same list GameController clears, not a copy, so clearing it while this runs
        // ends the loop early.
        List<int> presentsToDrop = gameController.presentsCollectedDuringGame; //list with all the IDs from the presents that player collected

        for (int i = 0; i < presentsToDrop.Count; i++) //loop trough all the ID presents saved in the list
        {
            // Spawn the present
            GameObject spawned = Instantiate(
                gameController.presentsList[presentsToDrop[i] - 1],
                this.transform.position,
                Quaternion.identity
            );

            dropPresentsAnimator.SetTrigger("dropPresent"); //activate the animation whenever a present is dropped

            // Tag the present so the conveyor belt moves it
            spawned.tag = "SpawnedPresent";

            // Wait
            yield return new WaitForSeconds(spawnCooldown);
        }
    }
}
