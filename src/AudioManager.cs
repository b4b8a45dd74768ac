using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    [SerializeField] Slider volumeSlider;
    AudioPlayer audioPlayer;

    // Start is called before the first frame update
    void Start()
    {
        // Runs in Start, so the persistent AudioPlayer from an earlier scene has already won its
        // Awake check and is the one found.
        audioPlayer = FindObjectOfType<AudioPlayer>();
    }

    public void AdujstBGM()
    {
        audioPlayer.GetComponent<AudioSource>().volume = volumeSlider.value;
    }
}
