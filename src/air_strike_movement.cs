using UnityEngine;

/// <summary>
/// An air strike: starts startOffset away from its target, flies to it and removes itself on arrival.
/// </summary>
public class air_strike_movement : MonoBehaviour
{
    public float speed = 40f;
    public Vector3 startOffset;
    Transform target;

    public void StartAirStrike(Transform target)
    {
        this.target = target;
        transform.position = target.position + startOffset;
    }

    void Update()
    {
        if (target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, target.position) == 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
