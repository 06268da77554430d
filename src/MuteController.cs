using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global mute. Sources keep their normal volume here so unmuting can restore it.
/// </summary>
public class MuteController : MonoBehaviour
{
    //Caches audio sources along with their default volumes to prevent needing to look them up.
    private static readonly Dictionary<AudioSource, float> VOLUMES_BY_SOURCE = new Dictionary<AudioSource, float>();
    private static readonly List<AudioSource> SOUNDS = new List<AudioSource>();

    /*****************
     * I/O Functions *
     *****************/

    // Use this for initialization
    void Start()
    {
        UpdateSources();
    }

    /// <summary>
    /// Register a sound source with the mute controller.
    /// </summary>
    public void AddSoundSource(AudioSource in_source)
    {
        if (!SOUNDS.Contains(in_source))
        {
            SOUNDS.Add(in_source);
            // The volume at registration time is taken as the source's normal volume, so register
            // before muting.
            VOLUMES_BY_SOURCE.Add(in_source, in_source.volume);
        }
    }

    /// <summary>
    /// Unregsiter a sound source from the mute controller.
    /// </summary>
    public void RemoveSoundSource(AudioSource in_source)
    {
        SOUNDS.Remove(in_source);
        VOLUMES_BY_SOURCE.Remove(in_source);
    }

    /// <summary>
    /// Set the normal volume for an audio source.
    /// </summary>
    public static void SetVolumeForSource(AudioSource in_source, float in_volume)
    {
        if (SOUNDS.Contains(in_source))
        {
            // Unregistered sources are ignored, so call AddSoundSource first.
            VOLUMES_BY_SOURCE[in_source] = in_volume;
        }
    }

    /// <summary>
    /// Update an audio source with whether it needs to be muted.
    /// </summary>
    public static void UpdateSources()
    {
        foreach (AudioSource source in SOUNDS)
        {
            // Destroyed sources stay in the list and are skipped here. Only RemoveSoundSource
            // prunes them.
            if (!source)
            {
                continue;
            }
            source.volume = AppSettings.Mute ? 0 : VOLUMES_BY_SOURCE[source];
        }
    }
}
