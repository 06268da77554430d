/*
 * Plays the assigned clip through the shared sfx source whenever this object's Button is clicked,
 * skipping disabled or inactive buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaySFXOnClick : MonoBehaviour
{
    [Header("Configuration")]
    public AudioClip sfx;
    private Button _button;

    void Start ()
    {
        _button = GetComponent <Button> ();
        _button.onClick.AddListener (PlaySFX);
    }

    private void PlaySFX ()
    {
        if (_button.enabled == false || _button.IsActive () == false) 
        {
            return;
        }
        
        AppGlobal.instance.sfx.PlayOneShot (sfx);
    }
}
