/*
 * Eases a book object toward an open or a closed pose each frame, and OnRead flips which pose is
 * the target. RayIdentifier calls OnRead when E is pressed on a Book.
 */
using UnityEngine;

public class Book : MonoBehaviour
{
    public bool Read;
    public GameObject MyBook;
    public Transform open;
    public Transform close;

    private void Update()
    {
        if (Read)
        {
            // Each frame covers a share of the remaining gap, so the book slows as it nears the
            // pose. At 60 fps that share is about 1/60.
            MyBook.transform.position = Vector3.Lerp(MyBook.transform.position, open.position, 1f * Time.deltaTime);
            MyBook.transform.rotation = Quaternion.Lerp(MyBook.transform.rotation, open.rotation, 1f * Time.deltaTime);
 
        }
        else
        {

           MyBook.transform.position = Vector3.Lerp(MyBook.transform.position, close.position, 1f * Time.deltaTime);
           MyBook.transform.rotation = Quaternion.Lerp(MyBook.transform.rotation, close.rotation, 1f * Time.deltaTime);
        }
    }
    public void OnRead()
    {
        Read = !Read;
    }
}
