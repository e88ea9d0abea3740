/*
 * Turns the object's yaw and the main camera's pitch from summed mouse movement; pitch is clamped
 * to ±15 before scaling by lookSpeed, so ±45 degrees at 3.
 */
using UnityEngine;

public class CameraLook : MonoBehaviour
{
    public float lookSpeed = 3f;
    private Vector2 rotation = Vector2.zero;

    // Update is called once per frame
    void Update()
    {
        rotation.y += Input.GetAxis("Mouse X");
        rotation.x += -Input.GetAxis("Mouse Y");
        rotation.x = Mathf.Clamp(rotation.x, -15, 15);
        transform.eulerAngles = new Vector2(0, rotation.y) * lookSpeed;
        Camera.main.transform.localRotation = Quaternion.Euler(rotation.x * lookSpeed, 0, 0);
    }
}
