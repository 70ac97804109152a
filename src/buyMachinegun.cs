/*
 * Acts as a scene-surviving buy button for the machine gun. The first instance is kept across
 * loads and later copies are destroyed, and once the buymachinegun flag exists the button sets
 * StoreControl.noads and removes itself. A click starts a store purchase and disables the _Buttons
 * group until purchaseSuccess reports back.
 */
using System;

[Serializable]
public class buyMachinegun : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public static bool busy;
    [NonSerialized]
    private static buyMachinegun instance;

    public virtual void Awake()
    {
        if (UnityEngine.PlayerPrefs.HasKey("buymachinegun"))
        {
            StoreControl.noads = true;
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            if (((instance == null) || (instance == this)))
            {
                instance = this;
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
            }
            else
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }

    public virtual void OnLevelWasLoaded(int lvl)
    {
        // Rerunning Awake after every load destroys the kept button once the flag has been saved,
        // for example after the reload in purchaseSuccess.
        Awake();
    }

    public virtual void OnMouseDown()
    {
        // buyShotgun also sets noads, so owning either weapon blocks this purchase.
        if (!(StoreControl.noads))
        {
            StoreControl.Purchase("MACHINEGUN", new System.Action<int>(purchaseSuccess));
            busy = true;
            UnityEngine.GameObject.Find("_Buttons").BroadcastMessage("DisableButtons", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void purchaseSuccess(int status)
    {
        if ((status == 1))
        {
            UnityEngine.PlayerPrefs.SetInt("buymachinegun", 1);
            UnityEngine.PlayerPrefs.SetInt("ARMA", 2);
            UnityEngine.PlayerPrefs.Save();
            busy = false;
            MoPubControl.Hide();
            UnityEngine.GameObject.Find("_Buttons").BroadcastMessage("EnableButtons", UnityEngine.SendMessageOptions.DontRequireReceiver);
            UnityEngine.Application.LoadLevel(0);
        }
        else
        {
            // Status 2 only unlocks the buttons; other values change nothing.
            if ((status == 2))
            {
                busy = false;
                UnityEngine.GameObject.Find("_Buttons").BroadcastMessage("EnableButtons", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
