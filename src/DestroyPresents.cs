using UnityEngine;

public class DestroyPresents : MonoBehaviour
{
    public GameController gameController;

    private void OnCollisionEnter2D(Collision2D collision) 
    {
        // Only these three tags cost health; presents retagged "SpawnedPresent" for the roulette
        // drop never reach this branch.
        if(collision.collider.CompareTag("Present1") || collision.collider.CompareTag("Present2") || collision.collider.CompareTag("Present3"))
        {
            gameController.currentHealth--; //lose health when player fails to catch a present

            // The present must have a ParticleSystem in its children and an AudioSource on itself,
            // or these lines throw.
            collision.collider.GetComponentInChildren<ParticleSystem>().Play(); //play the present destroyed particle before destroying the present
            Camera.main.GetComponent<CameraShake>().Shake(); //play the camera shake whenever a present is destroyed
            collision.gameObject.GetComponent<AudioSource>().Play(); //play the destroyed present sound
            // The half-second delay lets the particles and sound play before the object goes away.
            Destroy(collision.gameObject, 0.5f); //wait 0.5 seconds after when the player fails to catch a present so the particle can play and then destroy the present
        }
    }
}
