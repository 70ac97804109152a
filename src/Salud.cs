/*
 * Shows a health image picked by the static counter nSalud and plays a death sequence when it
 * reaches zero. Awake resets nSalud to 22, sizes the GUITexture to the screen and picks a camera
 * animator by the CALIDAD setting. Update redraws health each frame and starts Muerte, which waits
 * 3 seconds and loads the menu scene.
 */
using System;
using System.Collections;

[Serializable]
public class Salud : UnityEngine.MonoBehaviour
{
    public UnityEngine.Texture[] ImagenSalud;
    public UnityEngine.GameObject MechanicsGO;
    [NonSerialized]
    public static int nSalud = 22;
    private UnityEngine.Animator animCamara;
    public UnityEngine.Animator animCamaraHIGH;
    public UnityEngine.Animator animCamaraMED;
    public UnityEngine.Animator animCamaraLOW;
    public UnityEngine.AudioClip sonidoMuerte;

    public virtual void Awake()
    {
        nSalud = 22;
        transform.position = UnityEngine.Vector3.zero;
        UnityEngine.Rect inset = guiTexture.pixelInset;
        inset.x = (UnityEngine.Screen.width - inset.width);
        guiTexture.pixelInset = inset;
        transform.localScale = UnityEngine.Vector3.zero;
        guiTexture.pixelInset = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
        // CALIDAD must be 1, 2 or 3, or animCamara stays unset before SetBool.
        if (((UnityEngine.PlayerPrefs.GetInt("CALIDAD") == 1)))
        {
            animCamara = animCamaraLOW;
        }
        else
        {
            if (((UnityEngine.PlayerPrefs.GetInt("CALIDAD") == 2)))
            {
                animCamara = animCamaraMED;
            }
            else
            {
                if (((UnityEngine.PlayerPrefs.GetInt("CALIDAD") == 3)))
                {
                    animCamara = animCamaraHIGH;
                }
            }
        }

        animCamara.SetBool("muerte", false);
    }

    public virtual void Update()
    {
        if ((nSalud > 0))
        {
            guiTexture.texture = ImagenSalud[(nSalud - 1)];
        }
        else if (!animCamara.GetBool("muerte"))
        {
            StartCoroutine_Auto(Muerte());
        }
    }

    public virtual IEnumerator Muerte()
    {
        animCamara.SetBool("muerte", true);
        MechanicsGO.SetActive(false);
        audio.PlayOneShot(sonidoMuerte);
        yield return new UnityEngine.WaitForSeconds(3f);
        MechanicsGO.SetActive(true);
        UnityEngine.Application.LoadLevel("menu");
    }
}
