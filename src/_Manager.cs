/*
 * Stores this scene's inspector-set level number under NIVEL in PlayerPrefs on Awake, saved
 * immediately.
 */
using System;

[Serializable]
public class _Manager : UnityEngine.MonoBehaviour
{
    public int nivel;

    public virtual void Awake()
    {
        UnityEngine.PlayerPrefs.SetInt("NIVEL", nivel);
        UnityEngine.PlayerPrefs.Save();
    }
}
