/*
 * Each frame copies a WheelCollider's world rotation onto this transform and, when changePosition
 * is set, its height plus correction.y, leaving x and z alone.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{

    public WheelCollider wCollider;
    public Vector3 correction;
    public bool changePosition;

    // Update is called once per frame
    void Update()
    {
        Vector3 pos;
        Quaternion rot;
        wCollider.GetWorldPose(out pos, out rot);
        if (changePosition)
        {
            Vector3 nos = transform.position;
            nos.y = pos.y + correction.y;
            transform.position = nos;
        }
        transform.rotation = rot;
    }
}
