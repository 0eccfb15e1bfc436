using TMPro;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the round state: health reaching zero ends the round and turns the camera to the roulette,
/// and ChangeToGameView starts the next round.
/// </summary>
public class GameController : MonoBehaviour
{
    public TMP_Text scoreTxt;
    public int score = 0;

    public TMP_Text healthTxt;
    public int maxHealth;
    public int currentHealth;

    public Camera cam;
    public Animator camAnimator;

    public bool gameIsRunning;

    public bool rouletteViewIsRunning;

    public GameObject[] presentsList;

    public List<int> presentsCollectedDuringGame;

    public Canvas pauseCanvas;
    public bool isGamePaused;

    public PortalController portalController;

    public TMP_Text moneyTxt;
    public int money;

    public AudioSource gameEndedSound;

    private void Start()
    {
        gameIsRunning = true;
        // The camera starts facing the play area; the roulette view uses a 180° yaw.
        cam.transform.eulerAngles = new Vector3(0, 0, 0);
        currentHealth = maxHealth;
    }

    private void Update()
    {
        //always update the money counter text
        moneyTxt.text = "Money: " + money.ToString();

        if (gameIsRunning)
        {
            scoreTxt.text = "Score: " + score.ToString(); //update the score to be the same value always
            healthTxt.text = "Health: " + currentHealth.ToString(); //update the current health to be the same value always
        }

        // The gameIsRunning check makes GameEnded run once per round, even though health can stay
        // at or below zero for several frames.
        if(currentHealth <= 0 && gameIsRunning)
        {
            GameEnded(); //when the player loses all his health then execute the GameEnded function
        }

        PauseGame(); //always check if the pause key is pressed
    }

    private void GameEnded()
    {
        gameIsRunning = false; //set the game as non running
        ChangeToRouletteView(); //change the camera view to the roulette
    }

    public void ChangeToRouletteView()
    {
        rouletteViewIsRunning = true; //set this bool to true so the presents logic won't apply
        camAnimator.SetBool("goToRoulette", true); //use a bool to transition animation between gameView and rouletteView
        camAnimator.SetBool("toGame", false); //set this bool as false so the animation to the gameView doesn't work
        cam.transform.eulerAngles = new Vector3(0, 180, 0); //set the euler angles as 0,180,0 so the cam is rotated and is facing the screen
        gameEndedSound.Play(); //play the game ended sound
    }

    public void ChangeToGameView()
    {
        rouletteViewIsRunning = false; //set this as false so the normal game logic can be applied
        gameIsRunning = true; //set this as true so the game is running and player can get hit
        // maxHealth may have been changed by a roulette result, so the new round uses the adjusted
        // value.
        currentHealth = maxHealth; //at the end of the game reset the health with the the lenght set on maxHealth

        //when the game is played each try clear the list
        presentsCollectedDuringGame.Clear();

        //when the spin is ready go back to the gameView again
        camAnimator.SetBool("toGame", true); //set this bool as true to make the transition to the game view with an animation
        camAnimator.SetBool("goToRoulette", false); //set this bool as false so the animation to the roulette view doesn't work
        cam.transform.eulerAngles = new Vector3(0, 0, 0); //set the euler angles to 0,0,0 so the cam is rotated back to the normal position facing the player

        //after finish the game reset the cooldown time so the presents doesn't fell imediatly
        portalController.targetTime = 2;
    }

    public void PauseGame()
    {
        //when the game is paused check to unpause the game and disable the canvas
        if(isGamePaused == true && Input.GetKeyDown(KeyCode.Escape))
        {
            pauseCanvas.gameObject.SetActive(false);
            Time.timeScale = 1;
            isGamePaused = false;
            return;
        }

        //when the game is not paused check to pause the game and enable the canvas
        if (isGamePaused == false && Input.GetKeyDown(KeyCode.Escape))
        {
            pauseCanvas.gameObject.SetActive(true);
            // A timeScale of zero freezes deltaTime-based movement and coroutine waits; Update
            // still runs, so Escape is still read.
            Time.timeScale = 0;
            isGamePaused = true;
            return;
        }
    }

    //if the player wants to resume the game just click on the resume button
    public void ResumeGame()
    {
        pauseCanvas.gameObject.SetActive(false);
        Time.timeScale = 1;
        isGamePaused = false;
    }

    public void ExitGame()
    {
        Application.Quit(); //exit the game
    }
}
