using UnityEngine;

/// <summary>
/// The slow-motion bullet. It flies along Direction and, on reaching the camera effect's hit point,
/// hands the shot back to the effect once.
/// </summary>
public class SlomoBullet : MonoBehaviour
{
    public float speed = 300f;
    public Transform[] followPoint;
    public Transform StartSetupPoint;
    public Vector3 Direction;
    public SlowMotionEffect CameraEffect;
    bool hit;

    public float getSpeed()
    {
        return speed;
    }

    void Update()
    {
        if (hit)
        {
            return;
        }
        float step = speed * Time.deltaTime;
        if (Vector3.Distance(transform.position, CameraEffect.hitPOs) <= step)
        {
            transform.position = CameraEffect.hitPOs;
            hit = true;
            CameraEffect.afterCollision();
        }
        else
        {
            transform.position = transform.position + Direction.normalized * step;
        }
    }
}
