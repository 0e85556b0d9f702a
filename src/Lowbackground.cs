/*
 * Places the object 45 units above the camera's bottom edge on wake.
 */
using UnityEngine;

public class Lowbackground : MonoBehaviour
{
    void Awake()
    {
        // refResolutionY is an int, so 360 gives -180+45 = -135.
        transform.position = new Vector3(transform.position.x, -Camera.main.GetComponent<UnityEngine.U2D.PixelPerfectCamera>().refResolutionY/2+45, transform.position.z);
    }
}
