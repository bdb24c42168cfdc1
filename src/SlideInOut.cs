/*
 * Slides SlideObject between the In and Out positions, with MoveSlideObject toggling the target.
 */
using UnityEngine;

public class SlideInOut : MonoBehaviour
{
    public GameObject SlideObject;
    public Transform In;
    public Transform Out;
    public bool ShowSlide;

    void Update()
    {
        MoveWindow();
    }

    public void MoveSlideObject()
    {
        ShowSlide = !ShowSlide;
    }

    void MoveWindow()
    {
        if (ShowSlide)
        {
            // Each frame covers a share of the remaining distance, so the slide starts fast and
            // eases out near the target.
            SlideObject.transform.localPosition = Vector2.Lerp(SlideObject.transform.localPosition, In.localPosition, 3 * Time.deltaTime);
        }
        else
        {
            SlideObject.transform.localPosition = Vector2.Lerp(SlideObject.transform.localPosition, Out.localPosition, 3 * Time.deltaTime);
        }          
    }
}
