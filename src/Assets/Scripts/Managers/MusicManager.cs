/*
 * Awake stores the latest instance in a static, and PlaySFX plays a clip once through that
 * instance's AudioSource at a random pitch between minPitch and maxPitch, so an Awake must have
 * run first.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    private static MusicManager instance;
    [SerializeField] private AudioSource audioSource;

    private void Awake()
    {
        instance = this;
    }

    public static void PlaySFX(AudioClip clip, float minPitch, float maxPitch)
    {
        instance.audioSource.pitch = Random.Range(minPitch, maxPitch);
        instance.audioSource.PlayOneShot(clip);
    }
}
