/*
 * Plays one-shot sound effects for gunshots, spike impalement and slime hits, and each has its own
 * clip and a volume from 0 to 1 set in the inspector. Awake keeps one instance alive across scene
 * loads, and any later copy removes itself. Other scripts find it with FindObjectOfType and call
 * its Play methods.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    [Header("Shooting")] 
    [SerializeField] AudioClip gunShotSound;
    [Range(0, 1)] [SerializeField] float gunShotVolume = 1f;
    [Header("Touching Spikes")]
    [SerializeField] AudioClip ImpaledOnSpikeSound;
    [Range(0, 1)][SerializeField] float ImpaleVolume = 1f;
    [Header("SlimeHit")] 
    [SerializeField] AudioClip HitBySlimeSound;
    [Range(0, 1)][SerializeField] float SlimeHitVolume = 1f;

    static AudioPlayer instance;

    void Awake()
    {
        ManageSingleton();
    }

    void ManageSingleton()
    {
        if (instance != null)
        {
            // Destroy only takes effect at the end of the frame, so deactivating first stops
            // FindObjectOfType from returning this duplicate in the meantime.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void PlayGunShotSound()
    {
        playClip(gunShotSound, gunShotVolume);
    }

    public void PlayImpaledSound()
    {
        playClip(ImpaledOnSpikeSound, ImpaleVolume);
    }
    
    public void PlaySlimeHitSound()
    {
        playClip(HitBySlimeSound, SlimeHitVolume);
    }

    void playClip(AudioClip clip, float volume)
    {
        // A clip left unassigned is skipped, so nothing plays.
        if (clip != null)
        { 
            // PlayClipAtPoint creates a temporary source at this point, so the sound plays beside
            // the camera wherever the event happened.
            Vector3 audioCameraPos = Camera.main.transform.position;
            AudioSource.PlayClipAtPoint(clip, audioCameraPos, volume);
        }
    }
}
