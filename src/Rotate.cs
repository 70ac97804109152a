/*
 * Spins the object about its z axis at 1000 degrees per second.
 */
using System;

[Serializable]
public class Rotate : UnityEngine.MonoBehaviour
{
    public virtual void Update()
    {
        transform.Rotate(0f, 0f, (UnityEngine.Time.deltaTime * 1000));
    }
}
