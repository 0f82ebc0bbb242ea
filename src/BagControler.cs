/*
 * Each frame, converts the mouse position to world space on the shared camera, flattens it to z 0
 * and turns this object toward it.
 */
using EduUtils.Common;
using UnityEngine;

public class BagControler : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        Vector3 mouseWorldPosition = EDUCam.Instance.attachedCamera.ScreenToWorldPoint(Input.mousePosition);
        mouseWorldPosition.z = 0;
        transform.LookAt2D(mouseWorldPosition);
    }
}
