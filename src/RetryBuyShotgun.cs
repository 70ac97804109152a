/*
 * Restores a shotgun purchase. When the buyshotgun flag is missing it requests a store restore,
 * and a non-empty restore result records ownership, sets ARMA to 3 and reloads scene 0. Awake
 * registers restoreSuccess as StoreControl's persistent callback before Start issues the restore
 * request.
 */
using Boo.Lang.Runtime;
using System;

[Serializable]
public class RetryBuyShotgun : UnityEngine.MonoBehaviour
{
    private bool busy;

    public virtual void Awake()
    {
        StoreControl.persistentCallback = new System.Action<StoreProduct[]>(restoreSuccess);
    }

    public virtual void Start()
    {
        if (UnityEngine.PlayerPrefs.HasKey("buyshotgun"))
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            StoreControl.RestorePurchases(new System.Action<StoreProduct[]>(restoreSuccess));
            busy = false;
        }
    }

    public virtual void restoreSuccess(StoreProduct[] products)
    {
        // Null or empty arrays leave the prefs untouched; products are not checked by id.
        if (!(RuntimeServices.EqualityOperator(products, null)))
        {
            if ((products.Length > 0))
            {
                purchaseSuccess(1);
            }
        }

        busy = false;
    }

    public virtual void purchaseSuccess(int status)
    {
        if (((status == 1)))
        {
            UnityEngine.PlayerPrefs.SetInt("buyshotgun", 1);
            UnityEngine.PlayerPrefs.SetInt("ARMA", 3);
            UnityEngine.PlayerPrefs.Save();
            MoPubControl.Hide();
            UnityEngine.Application.LoadLevel(0);
        }
    }
}
