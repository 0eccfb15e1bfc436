using UnityEngine;

/// <summary>
/// Score per catch is base 50/100/150 by present tier; with the multiplier on, an extra 100/200/300
/// is added, tripling it (e.g. tier 2 gives 300).
/// </summary>
public class PresentController : MonoBehaviour
{
    public GameController gameController;
    public bool multiplierActive;
    public AudioSource collectPresentSound;

    private void Start()
    {
        multiplierActive = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Present1"))
        {
            // The stored number is the tier 1–3, and the drop portal later subtracts one from it
            // to index presentsList, so it must match that array's order.
            gameController.presentsCollectedDuringGame.Add(1); //save the presents collected in a list
            gameController.money += 1; //add money to counter
            // The bonus is added on top of the base amount below, not in place of it.
            if (multiplierActive)
            {
                gameController.score += 100; //add 100 to score when caught a present 1 with multiplier turned on
            }
            gameController.score += 50; //add 50 to score when caught a present 1
            // The sound comes from this object, not from the present, so it keeps playing after
            // the present is destroyed.
            Destroy(other.gameObject); //destroy the present when is catched by the player
            collectPresentSound.Play();
        }

        if (other.CompareTag("Present2"))
        {
            gameController.presentsCollectedDuringGame.Add(2); //save the presents collected in a list
            gameController.money += 1; //add money to counter
            if (multiplierActive)
            {
                gameController.score += 200; //add 200 to score when caught a present 2 with multiplier turned on
            }
            gameController.score += 100; //add 100 to score when caught a present 2
            Destroy(other.gameObject); //destroy the present when is catched by the player
            collectPresentSound.Play();
        }

        if (other.CompareTag("Present3"))
        {
            gameController.presentsCollectedDuringGame.Add(3); //save the presents collected in a list
            gameController.money += 1; //add money to counter
            if (multiplierActive)
            {
                gameController.score += 300; //add 300 to score when caught a present 3 with multiplier turned on
            }
            gameController.score += 150; //add 150 to score when caught a present 3
            Destroy(other.gameObject); //destroy the present when is catched by the player
            collectPresentSound.Play();
        }
    }
}
