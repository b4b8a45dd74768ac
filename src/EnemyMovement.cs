/*
 * Walks a slime back and forth at a constant speed. It turns around and flips its sprite whenever
 * something leaves its box trigger. If the player hits it and the player's box collider touches
 * the slime's polygon body, the slime is stopped and destroyed.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    [SerializeField] float moveSpeed = 1f;
    [SerializeField] private BoxCollider2D playerFootCollider;
    
    bool isAlive = true;
    Rigidbody2D slimeBody;
    BoxCollider2D colliderForWallDetection;
    PolygonCollider2D slimeBodyCollider;
    Animator slimeAnime;
    Rigidbody2D playerRigidBody;
    
    void Awake()
    {
        slimeAnime = GetComponent<Animator>();
        slimeBody = GetComponent<Rigidbody2D>();
        colliderForWallDetection = GetComponent<BoxCollider2D>();
        slimeBodyCollider = GetComponent<PolygonCollider2D>();
    }

    void Update()
    {
        if (!isAlive)
        {
            return;
        }
        // The speed is reapplied every frame with y set to zero, and the early return above
        // freezes this once the slime is dead.
        slimeBody.velocity = new Vector2(moveSpeed, 0);
    }
    
    void OnTriggerExit2D(Collider2D other)
    {
        // Negating the speed and then flipping keeps the sprite facing the way it moves, for
        // example 1 becomes -1 and the x scale becomes -1.
        moveSpeed = -moveSpeed;
        FlipEnemySprite();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        Debug.Log("well the something touched a slime");
        if (other.gameObject.CompareTag("Player"))
        {
            Debug.Log("well the player touched a slime");
            // This overwrites the inspector value with the first box collider on the player, which
            // PlayerBehaviour uses as its feet.
            playerFootCollider = other.gameObject.GetComponent<BoxCollider2D>();
            playerRigidBody = other.gameObject.GetComponent<Rigidbody2D>();
            
            // Only feet on the polygon body kill the slime; other contact leaves it alive, and
            // PlayerBehaviour handles that side.
            if (playerFootCollider.IsTouching(slimeBodyCollider))
            {
                isAlive = false;
                gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                Destroy(gameObject);
            }
        }
    }

    void FlipEnemySprite()
    {
        transform.localScale = new Vector2(Mathf.Sign(moveSpeed), 1f);
    }
}
