// Billing stand-in for the in-app store plugin (StoreControl, StoreProduct): there is no store here, so it always
// answers unpaid. It answers on a later frame, as a store does, through an object of its own in the scene.
using System;

public class StoreControl : UnityEngine.MonoBehaviour
{
    public static Action<StoreProduct[]> persistentCallback;
    public static bool noads;
    private Action answer;

    public static void Purchase(string productId, Action<int> callback) => Answer(() => callback(2));

    public static void RestorePurchases(Action<StoreProduct[]> callback) => Answer(() => callback(new StoreProduct[0]));

    private static void Answer(Action answer)
    {
        UnityEngine.GameObject go = new UnityEngine.GameObject("StoreControl");
        go.AddComponent<StoreControl>().answer = answer;
        UnityEngine.Scene.Add(go);
    }

    public virtual void Update()
    {
        UnityEngine.Object.Destroy(gameObject);
        answer();
    }
}

public class StoreProduct
{
}
