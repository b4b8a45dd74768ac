/*
 * Moves a fired bullet sideways at a constant speed in the direction the player faces. On entering
 * any trigger it removes itself, and it also removes the other object if that object is tagged
 * Enemy.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    [Header("Bullet Movement")]
    [SerializeField] float bulletSpeed = 20f;
    
    GameObject idiotPlayerObject;
    Rigidbody2D rb2d;
    float xSpeed;
    
    [Header("Animation")]
    Animator bulletAnime;
    float GunXDirection;

    void Start()
    {
        bulletAnime = GetComponent<Animator>();
        rb2d = GetComponent<Rigidbody2D>();
        idiotPlayerObject = GameObject.FindWithTag("Player");
        // The player's x scale is +1 or -1 depending on facing, so with speed 20 a left-facing
        // player gives xSpeed -20.
        GunXDirection = idiotPlayerObject.transform.localScale.x;
        xSpeed = GunXDirection * bulletSpeed;
    }

    void Update()
    {
        // The velocity is reassigned every frame, so the vertical speed stays at zero.
        rb2d.velocity = new Vector2(xSpeed, 0);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        bulletAnime.SetTrigger("hasHitSomething");
        
        if (other.tag == "Enemy")
        {
            Destroy(other.gameObject);
        }
        Destroy(gameObject);
    }
}
