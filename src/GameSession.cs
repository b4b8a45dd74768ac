/*
 * Holds the score, coins and lives for a run and copies them into three HUD texts. One instance
 * survives scene loads, and later copies destroy themselves in Awake. Deaths arrive through
 * IfPlayerDies: it either takes a life and reloads the current scene after a real-time delay, or
 * on the last life sets lives to zero and opens Game Over UI, where zero marks a loss.
 * ResetToDefault restores 3 lives and zero score for a new run.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSession : MonoBehaviour
{
    [SerializeField] int playerScore = 0;
    [SerializeField] int coinsCollected = 0;
    
    [Header("Player Resources")]
    [SerializeField] int playerLives = 3;
    
    [Header("Level Reload Time")]
    [SerializeField] float reloadDelay = 1f;
    
    [Header("HUD")]
    [SerializeField] TextMeshProUGUI lifeTracker;
    [SerializeField] TextMeshProUGUI scoreBoard;
    [SerializeField] TextMeshProUGUI coinTracker;
    
    void Awake()
    {
        // The count includes this object, so a scene's own copy sees 2 when a session carried over
        // from an earlier scene and destroys itself.
        int sessionCount = FindObjectsOfType<GameSession>().Length;
        Debug.Log("no of sessions" + sessionCount);
        if (sessionCount > 1)
        {
            Debug.Log("destroygameobject");
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        lifeTracker.text = "Life - " + playerLives;
        scoreBoard.text = "Score - " + playerScore;
        coinTracker.text = coinsCollected.ToString();
    }

    public int GetPlayerScore()
    {
        return playerScore;
    }

    public int getPLayerLife()
    {
        return playerLives;
    }

    public int GetCoinsCollected()
    {
        return coinsCollected;
    }
    
    public void IfPlayerDies()
    {
        // Starting with 3 lives, deaths drop them to 2 and then 1 with reloads; a death at 1 ends
        // the game without decrementing first.
        if (playerLives > 1)
        {
            TakeLife();
        }
        else
        {
            ResetGameSession();
        }
    }

    /// <summary>
    /// The score and coin totals are added separately, so a coin can be worth a different number of
    /// points than coins.
    /// </summary>
    public void AddToScoreAndCoins(int pointsToBeAdded, int value)
    {
        playerScore += pointsToBeAdded;
        coinsCollected += value;
        scoreBoard.text = "Score - " + playerScore;
        coinTracker.text = coinsCollected.ToString();
    }

    public void ResetToDefault()
    {
        playerLives = 3;
        playerScore = 0;
        coinsCollected = 0;
        lifeTracker.text = "Life - " + playerLives;
        scoreBoard.text = "Score - " + playerScore;
        coinTracker.text = coinsCollected.ToString();
    }

    void ResetGameSession()
    {
        playerLives = 0;
        lifeTracker.text = "Life - " + playerLives;
        // Destroying ScenePersist here means Game Over UI and any later level start without the
        // old persistent object.
        FindObjectOfType<ScenePersist>().ResetScenePersist();
        SceneManager.LoadScene("Game Over UI");
    }

    void TakeLife()
    {
        playerLives--;
        // The index is read now so the same level is reloaded after the delay.
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        StartCoroutine(LoadingScene(currentSceneIndex));
        lifeTracker.text = "Life - " + playerLives;
    }

    IEnumerator LoadingScene(int sceneIndex)
    {
        yield return new WaitForSecondsRealtime(reloadDelay);
        SceneManager.LoadScene(sceneIndex);
    }
}
