using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuUI : MonoBehaviour
{
    private AudioPlayer audioPlayer;
    private GameSession gameSessionInfoRelayer;
    
    void Start()
    {
        // The end screen finds the session that persisted from the levels, so its values are the
        // ones reset.
        gameSessionInfoRelayer = FindObjectOfType<GameSession>();
        audioPlayer = FindObjectOfType<AudioPlayer>();
    }
    
    public void StartLoadGame()
    {
        SceneManager.LoadScene("Level 1");
    }

    public void ExitGame()
    {
        Debug.Log("Quitting!");
        Application.Quit();
    }

    public void LoadMainMenu()
    {
        // Resets before the load so the next level starts with 3 lives and no score.
        gameSessionInfoRelayer.ResetToDefault();
        SceneManager.LoadScene("Main Menu UI");
    }

    public void TryAgain()
    {
        gameSessionInfoRelayer.ResetToDefault();
        SceneManager.LoadScene("Level 1");
    }
}
