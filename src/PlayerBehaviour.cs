using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerBehaviour : MonoBehaviour
{
    [Header("Player Parameters")]
    [SerializeField] float jumpHeight = 20f;
    [SerializeField] float deathScareHeight = 20f;
    [SerializeField] float climbSpeed = 5f;
    [SerializeField] float runSpeed = 7f;

    [Header("Player Status")]    
    [SerializeField] bool isAlive = true;
    
    float playerGravityScaleAtStart;
    /// <summary>
    /// This is set when the player pushes up or down while the body touches a Ladder, and cleared
    /// once it no longer does.
    /// </summary>
    [SerializeField] bool idiotActuallyManagedToGrabLadder;
    
    Vector2 moveInput;
    
    [Header("RigidBody and Colliders")] 
    Rigidbody2D rb2d;
    CapsuleCollider2D playerBodyCollider;
    BoxCollider2D playerFootCollider;
    
    [Header("Animation and Audio")]
    Animator playerAnime;
    AudioPlayer audioPlayer;
    
    [Header("SHOOTING")]
    [SerializeField] GameObject bullet;
    [SerializeField] Transform gun;

    void Awake()
    {
        audioPlayer = FindObjectOfType<AudioPlayer>();
    }
    
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        playerAnime = GetComponent<Animator>();
    
        playerFootCollider = GetComponent<BoxCollider2D>();
        playerBodyCollider = GetComponent<CapsuleCollider2D>();

        // The starting gravity is stored so it can be restored after climbing sets gravity to 0.
        playerGravityScaleAtStart = rb2d.gravityScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAlive)
        {
            // Only x is cleared, so the death bounce or water sink keeps its vertical motion.
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
            return;
        }
        Run();
        FlipSprite();
        // The grab is checked before climbing so that a grab made this frame starts climbing in
        // the same frame.
        IdiotTriedToGrabLader();
        ClimbingLadder();
        Die();
    }
    
    void OnMove(InputValue value)
    {
        if (!isAlive)
        {
            return;
        }
        moveInput = value.Get<Vector2>();
        Debug.Log(moveInput);
    }
    
    void IdiotTriedToGrabLader()
    {
        // Any nonzero vertical input counts as an attempt to climb.
        bool isClimb = Mathf.Abs(moveInput.y) > Mathf.Epsilon;
        if (playerBodyCollider.IsTouchingLayers(LayerMask.GetMask("Ladder")) & isClimb)
        {
            idiotActuallyManagedToGrabLadder = true;
        }
    }
    
    void OnJump(InputValue value)
    {
        if (!isAlive)
        {
            return;
        }
        bool CanJump = playerFootCollider.IsTouchingLayers(LayerMask.GetMask("Ground"));
        // Both sides are evaluated, but the result matches a logical AND: the jump needs a press
        // and ground contact.
        if (value.isPressed & CanJump)
        {
            // The jump adds to the current speed, so a y velocity of -2 becomes 18 with a jump
            // height of 20.
            rb2d.velocity += new Vector2(0, jumpHeight);
        }
    }

    void OnFire(InputValue value)
    {
        if (!isAlive)
        {
            return;
        }

        if (value.isPressed)
        {
            audioPlayer.PlayGunShotSound();
            // The bullet reads this object's x scale in its own Start, so it flies the way the
            // player currently faces.
            Instantiate(bullet, gun.position, transform.rotation);
        }
    }
    
    void Run()
    {
        // The y velocity is kept so that gravity, jumps and climbing are not overridden here.
        rb2d.velocity = new Vector2(moveInput.x * runSpeed, rb2d.velocity.y);

        bool playerHasHorizontalSpeed = Mathf.Abs(rb2d.velocity.x) > Mathf.Epsilon;
        playerAnime.SetBool("isRunning", playerHasHorizontalSpeed);
    }

    void ClimbingLadder()
    {
        Debug.Log("calling Ladder");
        // Leaving the ladder restores gravity, drops the grab and stops the climbing animation.
        if (!playerBodyCollider.IsTouchingLayers(LayerMask.GetMask("Ladder"))) 
        {
            Debug.Log("I am NOT TOUCHING IT");
            rb2d.gravityScale = playerGravityScaleAtStart;
            idiotActuallyManagedToGrabLadder = false;
            playerAnime.SetBool("isClimbing", false);
        }
        
        if (idiotActuallyManagedToGrabLadder)
        {
            if (Keyboard.current.zKey.isPressed)
            {
                // Holding Z on a ladder sets the upward speed to half the jump height, for example
                // 10, without changing gravity.
                rb2d.velocity = new Vector2(rb2d.velocity.x, jumpHeight / 2);
            }
            else
            {
                // With gravity off and no vertical input, the speed becomes 0 and the player hangs
                // on the ladder.
                rb2d.gravityScale = 0;
                rb2d.velocity = new Vector2(rb2d.velocity.x, moveInput.y * climbSpeed);
                bool playerHasVerticalSpeed = Mathf.Abs(rb2d.velocity.y) > Mathf.Epsilon;
                playerAnime.SetBool("isClimbing", playerHasVerticalSpeed);
            }
        }
    }
    
    void FlipSprite()
    {
        // The facing is left unchanged when stopped, so the sprite keeps its last direction.
        if (Mathf.Abs(rb2d.velocity.x) > Mathf.Epsilon)
        {
            transform.localScale = new Vector2(Mathf.Sign(rb2d.velocity.x), 1f);
        }
    }
    
    void Die()
    {
        bool idiotWalkedIntoSpike = playerBodyCollider.IsTouchingLayers(LayerMask.GetMask("Hazards")) || 
                                 playerFootCollider.IsTouchingLayers(LayerMask.GetMask("Hazards"));
        bool idiotHasBeenAttackedBySlime = playerBodyCollider.IsTouchingLayers(LayerMask.GetMask("Enemy"));
        bool idiotFellInWater = playerBodyCollider.IsTouchingLayers(LayerMask.GetMask("Water"));
        
        // Enemy contact takes priority over spikes when choosing the sound, and both get the
        // upward death bounce.
        if (idiotHasBeenAttackedBySlime | idiotWalkedIntoSpike)
        {
            isAlive = false;
            if (playerBodyCollider.IsTouchingLayers(LayerMask.GetMask("Enemy")))
            {
                audioPlayer.PlaySlimeHitSound();
            }
            else if (idiotWalkedIntoSpike)
            {
                audioPlayer.PlayImpaledSound();
            }
            rb2d.velocity = new Vector2(0, deathScareHeight);
            playerAnime.SetTrigger("isDead");
            // This runs only once: the water branch is skipped, and isAlive is false afterwards so
            // Update returns early.
            FindObjectOfType<GameSession>().IfPlayerDies();
        }
        else if (idiotFellInWater)
        {
            isAlive = false;
            // With gravity off and a small fixed downward speed, the player sinks slowly instead
            // of falling.
            rb2d.gravityScale = 0;
            rb2d.velocity = new Vector2(0, -0.25f);
            playerAnime.SetTrigger("isDead");
            FindObjectOfType<GameSession>().IfPlayerDies();
        }
    }
}
