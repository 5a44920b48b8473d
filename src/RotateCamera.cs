/*
 * Rotates this object about the z-axis around a pivot point by the given angle in degrees.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour
{
    public void Rotate(float angle, Vector3 pivot)
    {
        this.transform.RotateAround(pivot, Vector3.forward, angle);
    }
}
