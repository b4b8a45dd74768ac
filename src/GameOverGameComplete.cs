/*
 * Fills the end screen every frame from the surviving GameSession. It shows Victory when at least
 * one life remains and Game Over otherwise, with the score shown in both cases.
 */
using TMPro;
using UnityEngine;

public class GameOverGameComplete : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI gameEndScreenTitle;
    [SerializeField] TextMeshProUGUI gameEndScreenMessage;
    [SerializeField] TextMeshProUGUI endScoreText;
    [SerializeField] GameSession gameSession;
    
    void Start()
    {
        gameSession = FindObjectOfType<GameSession>();
    }

    void Update()
    {
        // GameSession sets lives to 0 before loading this scene after a loss, while finishing
        // through the exit leaves at least one life.
        if (gameSession.getPLayerLife() >= 1)
        {
            gameEndScreenTitle.text = "Victory";
            gameEndScreenMessage.text = "you did it!";
            endScoreText.text = gameSession.GetPlayerScore().ToString();
        }
        else
        {
            gameEndScreenTitle.text = "Game Over";
            gameEndScreenMessage.text = "It remains a mystery";
            endScoreText.text = gameSession.GetPlayerScore().ToString();
        }
    }
}
