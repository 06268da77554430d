using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Script to control credits scroller

/// <para>@class 	AutoScroller						  				</para>
/// <para>@brief 	Auto scroller								 		</para>
/// 
/// @class AutoScroller
///
/// @details Scrolls a view automatically from a start to a final position

public class AutoScroller : MonoBehaviour
{
    [Tooltip("The view to scroll.")]
    public ScrollRect creditScrollRect;

    [Range(0.0f,1.0f)]
    public float startScrollPosition;
    [Range(0.0f,1.0f)]
    public float finalScrollPosition;
    public float framesPerSecond;
    [Tooltip("How many seconds to spend scrolling the view.")]
    public float scrollTime;

    private void Start()
    {
		creditScrollRect.verticalNormalizedPosition = startScrollPosition;
        StartCoroutine(Scroll());
    }

    // Scrolls through view
    private IEnumerator Scroll()
    {
        // Step per frame: from 1 to 0 at 30 fps over 10 s gives a step of -1/300.
        float _step = (finalScrollPosition - startScrollPosition) / (framesPerSecond * scrollTime);

        // The loop only ends when moving downward, so the final position must be below the start
        // or it stops at once.
        while (creditScrollRect.verticalNormalizedPosition > finalScrollPosition)
        {
            // The last step can go past the final position, since nothing clamps the value.
            creditScrollRect.verticalNormalizedPosition += _step;
            yield return new WaitForEndOfFrame();
        }

    }
}
