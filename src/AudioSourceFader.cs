/*
 * Fades the assigned AudioSource's volume with a LeanTween value tween and then removes this
 * component, so SetSource must be called before Fade.
 */
using UnityEngine;

public class AudioSourceFader : MonoBehaviour {

	
    AudioSource _audio;

    public AudioSourceFader()
    {
    }

    public void SetSource(AudioSource in_source)
    {
        _audio = in_source;
    }

    public void Fade(bool in_mute, float in_startVolume, float in_endVolume, float in_duration)
    {
        MuteController.SetVolumeForSource(_audio, in_endVolume);

        // Muting skips the tween: the volume drops to zero at once and the component is removed
        // straight away.
        if (in_mute == true)
        {
            _audio.volume = 0.0f;
            Destroy(this);
        }
        else
        {
            _audio.volume = in_startVolume;
            LeanTween.value(gameObject, TweenAudioSourceVolume, in_startVolume, in_endVolume, in_duration);
        }
    }

    void TweenAudioSourceVolume(float in_value, float in_ratio)
    {
        _audio.volume = in_value;

        // A ratio of 1 or more marks the tween's end, so the component removes itself after
        // setting the last volume.
        if (in_ratio >= 1)
        {
            Destroy(this);
        }
    }
}
