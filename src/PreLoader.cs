/*
 * While enabled, it cycles the image through the sprite frames, wrapping back to the first frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PreLoader : MonoBehaviour
{
    public Image image;
    public Sprite[] frames;
    public float frameRate;
    private int currentFrame;
    
    private void OnEnable()
    {
        StartCoroutine("Animate");
    }

    private IEnumerator Animate()
    {
        while(true)
        {
            // frameRate is the number of seconds between frames, and the first change comes only
            // after one wait.
            yield return new WaitForSeconds(frameRate);
            // With 4 frames, index 3 wraps to 0. The index is kept when the component is
            // re-enabled.
            currentFrame = currentFrame + 1 < frames.Length ? currentFrame + 1 : 0; 
            image.sprite = frames[currentFrame];
        }
    }
}
