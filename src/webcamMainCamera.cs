/*
 * Destroys its own game object as soon as the scene starts.
 */
using UnityEngine;

public class webcamMainCamera : MonoBehaviour
{

    void Start()
    {
        Destroy(gameObject);
    }
}
