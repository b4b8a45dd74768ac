/*
 * After the player enters the exit trigger, waits a real-time delay and then loads the next scene
 * in build order. After the last scene it instead stores a new high score in PlayerPrefs and opens
 * the Game Over UI scene. The score is read from GameSession every frame so it is ready when the
 * load happens. Both branches first destroy the ScenePersist object so the next scene keeps its
 * own copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitBehaviour : MonoBehaviour
{
    [SerializeField] float levelLoadDelay = 1f;
    [SerializeField] private int playerscoreBeforeExit;
    bool isExiting;

    private void Update()
    {
        playerscoreBeforeExit = FindObjectOfType<GameSession>().GetPlayerScore();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the player exits, and only once, though both of its colliders enter.
        if (other.tag == "Player" && !isExiting)
        {
            isExiting = true;
            StartCoroutine(LoadNextLevel());
        }
    }

    IEnumerator LoadNextLevel()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the delay holds even when time is
        // slowed or paused.
        yield return new WaitForSecondsRealtime(levelLoadDelay);
        
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        int nextSceneIndex = currentSceneIndex + 1;

        // With 4 scenes in the build, leaving index 3 gives 4, which equals the count, so the game
        // ends here.
        if (nextSceneIndex == SceneManager.sceneCountInBuildSettings)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so the first positive score is
            // always saved.
            if (playerscoreBeforeExit > PlayerPrefs.GetInt("highScore"))
            {
                PlayerPrefs.SetInt("highScore", playerscoreBeforeExit);
            }
            FindObjectOfType<ScenePersist>().ResetScenePersist();
            SceneManager.LoadScene("Game Over UI");
        }
        else
        {
            FindObjectOfType<ScenePersist>().ResetScenePersist();
            SceneManager.LoadScene(nextSceneIndex);
        }
    }
}
