/*
 * Keeps this object height units above go and turned toward the main camera. The extra 180° yaw
 * then turns its back to the camera.
 */
using UnityEngine;

public class hpbar : MonoBehaviour
{
    public GameObject go;
    public float height;

    private void Update()
    {
        transform.position = go.transform.position + new Vector3(0, height, 0);
        transform.LookAt(Camera.main.transform);
        transform.Rotate(0, 180, 0);
    }
}
