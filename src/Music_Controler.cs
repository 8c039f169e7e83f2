/*
 * Loops a clip from audioClips whenever song_next_song differs from song_choice.
 */
using UnityEngine;

public class Music_Controler : MonoBehaviour
{
    public AudioClip[] audioClips;
    public AudioSource audioSource;
    public int song_choice = 0;
    public int song_next_song = 1;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (song_choice != song_next_song)
        {
            play_song();
            // With defaults 0 and 1, the first frame plays clip 0, then song_choice becomes 1.
            song_choice = song_next_song;
        }
    }
    private void play_song()
    {
        audioSource.clip = audioClips[song_choice];
        audioSource.loop = true;
        audioSource.Play();
    }
}
