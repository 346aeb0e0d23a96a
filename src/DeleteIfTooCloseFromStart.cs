/*
 * Destroys its game object at start when its world z position is below 150.
 */
using UnityEngine;

public class DeleteIfTooCloseFromStart : MonoBehaviour
{
    void Start()
    {
        if (transform.position.z < 150)
        {
            Destroy(gameObject);
        }
    }
}
