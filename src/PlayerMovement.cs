using UnityEngine;

/// <summary>
/// Moves the player horizontally inside [minX, maxX], and only while a round is running and the
/// game is not paused.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    public GameController gameController;
    public float playerSpeed = 20f;
    public Animator animator;

    [Header("Limits")]
    public float minX;
    public float maxX;

    // Update is called once per frame
    void Update()
    {
        InputMovement();
    }

    public void InputMovement()
    {
        //when the game == end check if is active to pause and disable the inputs
        if (gameController.isGamePaused == true)
        {
            return; //pause the input check all together when the game is paused
        }

        if (gameController.gameIsRunning == false) //when the game ends just disable movement
        {
            return; //disable input from player when the game is not running
        }

        //flip the sprite when the key is down to rotate
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            transform.eulerAngles = new Vector3(0, 180, 0); //flip the player model when is moving to that direction
        }

        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            transform.eulerAngles = new Vector3(0, 0, 0); //flip the player model when is moving to that direction
        }

        //check for animations when the key is pressed and play animations
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
        {
            animator.SetBool("isWalking", true); //play the walk animation when the player is in movement
            animator.SetBool("isStopped", false); //to have the booleans exclusive for one animation status
        }

        //when any key is deppressed the player is set to stop and animation for stop is played
        else
        {
            animator.SetBool("isStopped", true); //play the stopping animation when the player is not moving at all
            animator.SetBool("isWalking", false); //to have the booleans exclusive for one animation status
        }

        // GetAxis is smoothed, so the player eases in and out instead of stopping at once on
        // release.
        float moveInput = Input.GetAxis("Horizontal"); //uses either A/D or Arrow Left/Right to move
        Vector3 newPosition = transform.position;

        newPosition.x += moveInput * playerSpeed * Time.deltaTime; //apply the speed variable to the position of the player
        // Clamping after the move keeps even a large step, from high speed or a long frame, inside
        // the limits.
        newPosition.x = Mathf.Clamp(newPosition.x, minX, maxX); //clamp the player position with a min and max value

        transform.position = newPosition;
    }
}
