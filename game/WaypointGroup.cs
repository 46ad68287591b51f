/*
 * Returns this Transform and every active child Transform beneath it, itself included.
 */
using UnityEngine;

public class WaypointGroup : MonoBehaviour {

    public Transform[] GetPositions()
    {
       return transform.GetComponentsInChildren<Transform>();
    }
}
