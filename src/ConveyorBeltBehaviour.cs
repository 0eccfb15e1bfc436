/*
 * Takes over objects tagged SpawnedPresent while they overlap this trigger: entering switches off
 * their gravity and stops them, staying drives them along direction at beltSpeed, and leaving
 * destroys them.
 */
using UnityEngine;

public class ConveyorBeltBehaviour : MonoBehaviour
{
    [SerializeField] private float beltSpeed = 4f;
    [SerializeField] private Vector2 direction = Vector2.right; // Right or Left

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("SpawnedPresent"))
            return; // Ignore anything that's not a present

        Rigidbody2D rb = collision.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // Gravity is switched off here because the later steps only set velocity along the
            // belt.
            rb.gravityScale = 0;
            rb.linearVelocity = Vector2.zero; // Cancel the falling movement
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!collision.CompareTag("SpawnedPresent"))
            return;

        Rigidbody2D rb = collision.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            // Override movement with belt direction
            rb.linearVelocity = direction.normalized * beltSpeed;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("SpawnedPresent"))
            return;

        // Destroy Present
        Destroy(collision.gameObject);
    }
}
