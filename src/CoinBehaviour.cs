/*
 * Gives points and coins to the GameSession the first time the player touches the coin, plays a
 * pickup sound at the camera, and then removes the coin.
 */
using UnityEngine;

public class CoinBehaviour : MonoBehaviour
{
    [SerializeField] AudioClip coinPickUpSFX;
    [SerializeField] private int pointsWhenCoinPickedUp = 100;
    [SerializeField] private int coinValue = 1;
    
    bool wasCollected;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !wasCollected)
        {
            // Destroy is deferred, so this flag stops a second player collider in the same frame
            // from collecting the coin twice.
            wasCollected = true;
            AudioSource.PlayClipAtPoint(coinPickUpSFX, Camera.main.transform.position);
            FindObjectOfType<GameSession>().AddToScoreAndCoins(pointsWhenCoinPickedUp, coinValue);
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
