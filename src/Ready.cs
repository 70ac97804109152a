/*
 * Grows this object's x and y scale each frame once x reaches 0.75, and schedules the object's
 * destruction 3.5 seconds out.
 */
using System;

[Serializable]
public class Ready : UnityEngine.MonoBehaviour
{
    public virtual void Update()
    {
        // Below 0.75 nothing grows; at 60 fps each axis gains about 0.013 per frame.
        if (!((transform.localScale.x < 0.75f)))
        {
            UnityEngine.Vector3 scaleX = transform.localScale;
            scaleX.x = (scaleX.x + ((0.8f * UnityEngine.Time.deltaTime)));
            transform.localScale = scaleX;
            UnityEngine.Vector3 scaleY = transform.localScale;
            scaleY.y = (scaleY.y + ((0.8f * UnityEngine.Time.deltaTime)));
            transform.localScale = scaleY;
        }

        UnityEngine.Object.Destroy(gameObject, 3.5f);
    }
}
