using UnityEngine;

public class RotateAround : MonoBehaviour
{
    public float Speed = 15.0f;

    // Update is called once per frame
    void Update()
    {
        // Turns by Speed degrees every frame with no deltaTime, so the speed depends on frame
        // rate.
        transform.Rotate(-Vector3.forward, Speed);
    }
}
