using UnityEngine;
using UnityEngine.SceneManagement;

public class MainmenuManager : MonoBehaviour
{
    public void NextScene()
    {
        //Function to load next scene with a button press
        SceneManager.LoadScene("SampleScene");
    }

    public void ExitGame()
    {
        //Function to exit game from mainmenu scene
        Application.Quit();
    }
}
