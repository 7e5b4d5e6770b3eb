/*
 * Points the object along the main camera's forward direction on Start.
 */
using UnityEngine;

public class Sprite2D : MonoBehaviour
{

    void Start()
    {
        LookToCamera();
    }

    [ContextMenu("朝向摄像机")]
    public void LookToCamera()
    {
        transform.forward = Camera.main.transform.forward;
    }

}
