using System;

[Serializable]
public class Ready : UnityEngine.MonoBehaviour
{
    public virtual void Update()
    {
        if (!((transform.localScale.x < 0.75f)))
        {
            float newX = (transform.localScale.x + ((0.8f * UnityEngine.Time.deltaTime)));
            UnityEngine.Vector3 scaleX = transform.localScale;
            scaleX.x = newX;
            transform.localScale = scaleX;
            float newY = (transform.localScale.y + ((0.8f * UnityEngine.Time.deltaTime)));
            UnityEngine.Vector3 scaleY = transform.localScale;
            scaleY.y = newY;
            transform.localScale = scaleY;
        }

        UnityEngine.Object.Destroy(gameObject, 3.5f);
    }
}
