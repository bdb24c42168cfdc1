/*
 * Keeps the follow camera from clipping into walls and can hand the camera over to a fixed
 * viewpoint. LateUpdate runs after the rig has moved. It either casts a ray from this pivot toward
 * the camera's rest position and pulls the camera in front of any hit, or, while LookAtPoint has
 * set IsLooking, glides the camera to LookPoint and hides the character until ReleaseLookAtPoint.
 */
using UnityEngine;

public class CameraAvoidance : MonoBehaviour
{
    public float RaycastLengh = 3.8f; 
    public float SubPosition = 0.8f;
    public RayIdentifier rayIdentifier;
    public Transform MainCamera;
    public GameObject Player;
    public GameObject CamRig;
    public GameObject Character;
    public Transform MainCamOriginal;
    public Camera MainCam;
    public string IHitObject;
    public bool IsLooking;
    [System.NonSerialized]
    public Transform LookPoint;

    void LateUpdate()
    {

        if (!IsLooking)
        {
            // Clears any rotation left from a look-at, so the camera faces along the rig again
            // once released.
            MainCamera.localRotation = Quaternion.identity;
            AvoidWall();
        }
     else
     {
            MoveToLook();
     } 
    }
    
    public void LookAtPoint(Transform point)
    {
        LookPoint = point;
        IsLooking = true;
    }
    public void ReleaseLookAtPoint()
    {
        IsLooking = false;
    }
    void MoveToLook()
    {
        if (LookPoint != null)
        {
            // Each frame covers 4 times the frame time of the remaining gap, so the glide eases
            // out.
            MainCamera.position = Vector3.Lerp(MainCamera.position, LookPoint.position, 4f * Time.deltaTime);
            MainCamera.rotation = Quaternion.Lerp(MainCamera.rotation, LookPoint.rotation, 4f * Time.deltaTime);
            Player.transform.position = Player.transform.position;
            Character.SetActive(false);
        }
    }
    void AvoidWall()
    {
        MainCam.nearClipPlane = 0.01f;
        Character.SetActive(true);
        RaycastHit hit = new RaycastHit();
        Vector3 RayDir = transform.position - MainCamOriginal.position;
        Ray ray = new Ray(transform.position, -RayDir);
        Debug.DrawRay(transform.position, -RayDir, Color.blue);
        // RayDir points from the rest position to the pivot, so its negation aims from the pivot
        // toward the camera. Hits on the player or the rig are ignored.
        if (Physics.Raycast(ray, out hit, RaycastLengh, 9) && hit.collider.gameObject != Player && hit.collider.gameObject != CamRig) 
        {
                    IHitObject = hit.collider.gameObject.name;
                    // A wall closer than 1.2 units leaves no room behind the player, so the camera
                    // sits at the pivot and the character is hidden.
                    if (hit.distance < 1.2f && hit.distance > 0)
                    {
                        MainCamera.position = transform.position;
                        Character.SetActive(false);
                    }

                    else
                    {
                        // Ray directions are unit length, so for a hit 2.5 units out the camera
                        // lands 2.5 - 0.8 = 1.7 units from the pivot.
                        MainCamera.position = hit.point - (ray.direction * SubPosition);
                        Character.SetActive(true);
                    }
        }
		else 
		{
			Character.SetActive(true);
			LowAngles();

		}
    }
    
    void LowAngles()
    {
        if (CamRig.transform.localEulerAngles.x > 55 & CamRig.transform.localEulerAngles.x < 180)
        {
            MainCamera.localPosition = Vector3.Lerp(MainCamera.localPosition, MainCamOriginal.localPosition, 2f * Time.deltaTime);
        }
        else if (CamRig.transform.localEulerAngles.x > 180 & CamRig.transform.localEulerAngles.x < 350)
        {
            // Subtracting (0, 0, -2) adds 2 to local z. For example, a pitch reading of 300 lands
            // here and eases the camera 2 units along local z from its rest spot.
            MainCamera.localPosition = Vector3.Lerp(MainCamera.localPosition, MainCamOriginal.localPosition - new Vector3(0, 0, -2), 2f * Time.deltaTime);
        }
        else
        {
            MainCamera.localPosition = Vector3.Lerp(MainCamera.localPosition, MainCamOriginal.localPosition, 2f * Time.deltaTime);
        }

    }
}
