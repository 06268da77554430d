using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message/image sent/received in the phone app display.
/// </summary>
public class PhoneMessage : MonoBehaviour
{
    /// <summary>
    /// Holds the localized text for text bubbles and the file name for image bubbles.
    /// </summary>
    public string messageContents;  // testing we're not sending the same message twice 

    public RawImage senderImage;
}
