/*
 * Applies one roulette result. The slot number picks one change to the multiplier, player speed,
 * score, max health, portal collider width or the portal's drop cooldown. It then sets the elf
 * image, the text and a sound. Nothing here undoes an earlier change, so results pile up across
 * spins.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PowerupPowerdownmanager : MonoBehaviour
{
    public GameController gameController;
    public PlayerMovement playerMovement;
    public PresentController presentController;
    public PortalController portalController;
    public GameObject portal;
    public TMP_Text powersTxt;
    public Animator textAnimator;

    public GameObject elfa;
    public Sprite[] spritesElfa;

    public AudioSource badSound;
    public AudioSource happySound;

    /// <summary>
    /// numeroCasilla is expected to be 0 to 14; any other value still fires the showTxt trigger and
    /// the log but changes nothing.
    /// </summary>
    public void CuandoCaigaEnCasilla(int numeroCasilla)
    {
        Image imagenElfa = elfa.GetComponent<Image>();

        textAnimator.SetTrigger("showTxt");
        Debug.Log($"Cayó en la casilla número: {numeroCasilla}");

        switch (numeroCasilla)
        {
            case 0:
                // Adds the extra score PresentController gives per caught present (100, 200 or 300
                // more for types 1, 2 and 3); it stays on from then on.
                presentController.multiplierActive = true;
                // spritesElfa index 1 goes with happySound and index 0 with badSound, so the array
                // needs at least two entries.
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Multiplicador de puntuacion";
                happySound.Play();
                break;

            case 1:
                // Speed changes stack: from 20, two +5 results and one -5 result give 25.
                playerMovement.playerSpeed += 5;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Mas velocidad del player";
                happySound.Play();
                break;

            case 2:
                // Nothing clamps the score, so it can drop below zero.
                gameController.score -= 1000;
                imagenElfa.sprite = spritesElfa[0];
                powersTxt.text = "Restar puntuacion";
                badSound.Play();
                break;

            case 3:
                // Each hit widens the portal's BoxCollider2D by 0.25, so a width of 1 becomes
                // 1.25, then 1.5.
                BoxCollider2D boxCollider = portal.GetComponent<BoxCollider2D>();
                Vector2 size = boxCollider.size;
                size.x += 0.25f;
                boxCollider.size = size;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Portal mas grande";
                happySound.Play();
                break;

            case 4:
                // PortalController resets dropCooldown to actualCooldown after each drop, so this
                // turns 1 s between presents into 1.5 s.
                portalController.actualCooldown += 0.5f;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Regalos caen mas lento";
                happySound.Play();
                break;

            case 5:
                // maxHealth only takes effect when ChangeToGameView refills currentHealth. At 0 or
                // below, the next round ends at once through GameController's health check.
                gameController.maxHealth -= 1;
                imagenElfa.sprite = spritesElfa[0];
                powersTxt.text = "Menos vida";
                badSound.Play();
                break;

            case 6:
                playerMovement.playerSpeed -= 5;
                imagenElfa.sprite = spritesElfa[0];
                powersTxt.text = "Menos velocidad";
                badSound.Play();
                break;

            case 7:
                gameController.maxHealth += 1;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Mas vida";
                happySound.Play();
                break;

            case 8:
                // Slots 8 to 14 repeat the effects of slots 1 to 7 in the same order.
                playerMovement.playerSpeed += 5;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Mas velocidad";
                happySound.Play();
                break;

            case 9:
                gameController.score -= 1000;
                imagenElfa.sprite = spritesElfa[0];
                powersTxt.text = "Menos puntuacion";
                badSound.Play();
                break;

            case 10:
                BoxCollider2D boxCollider2 = portal.GetComponent<BoxCollider2D>();
                Vector2 newSize = boxCollider2.size;
                newSize.x += 0.25f;
                boxCollider2.size = newSize;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Portal mas grande";
                happySound.Play();
                break;

            case 11:
                portalController.actualCooldown += 0.5f;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Regalos caen mas lento";
                happySound.Play();
                break;

            case 12:
                gameController.maxHealth -= 1;
                imagenElfa.sprite = spritesElfa[0];
                powersTxt.text = "Menos vida";
                badSound.Play();
                break;

            case 13:
                playerMovement.playerSpeed -= 5;
                imagenElfa.sprite = spritesElfa[0];
                powersTxt.text = "Menos velocidad";
                badSound.Play();
                break;

            case 14:
                gameController.maxHealth += 1;
                imagenElfa.sprite = spritesElfa[1];
                powersTxt.text = "Mas vida";
                happySound.Play();
                break;
        }
    }
}
