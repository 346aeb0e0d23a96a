/*
 * A scene singleton whose virtual methods mirror analytics calls for events, user properties,
 * currency, purchases and resource lookups. Here each method only logs its arguments, Init does
 * nothing, and GetResource returns the given default. A subclass can override them with real calls
 * while callers keep using Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Swrve : MonoBehaviour
{
    //Singleton Component
    protected static Swrve instance;
    public static Swrve Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Each Awake overwrites the instance, so with several in a scene the last one awakened is
    /// returned; before any Awake, Instance is null.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    //Stub SDK Functions if platform does not support it.

    public virtual void Init(bool isSandbox)
    {
    }

    public virtual void SendEvent(string eventName, Dictionary<string, string> payload = null)
    {
        Debug.Log("Swrve.SendEvent(" + eventName + ", " + payload + ");");
    }

    public virtual void UpdateUserProperties(Dictionary<string, string> attributes)
    {
        Debug.Log("Swrve.UpdateUserProperties(" + attributes + ");");
    }

    public virtual void UpdateUserProperties(string attribute, DateTime time)
    {
        Debug.Log("Swrve.SendEvent(" + attribute + ", " + time + ");");
    }

    public virtual void PurchaseWithSoftCurrency(string item, string currency, int cost, int quantity)
    {
        Debug.Log("Swrve.PurchaseWithSoftCurrency(" + item + ", " + currency + ", " + cost + ", " + quantity + ");");
    }

    public virtual void GiveSoftCurrency(string currency, int quantity)
    {
        Debug.Log("Swrve.GiveSoftCurrency(" + currency + ", " + quantity + ");");
    }

    public virtual void IAP(string productId, double cost, string currency, string receipt, string signature)
    {
        Debug.Log("Swrve.IAP(" + productId + ", " + cost + ", " + currency + ", " + receipt + ", " + signature + ");");
    }

    public virtual void IAP(int quantity, string productId, double cost, string currency, string receipt, string transactionId)
    {
        Debug.Log("Swrve.IAP(" + quantity + ", " + productId + ", " + cost + ", " + currency + ", " + receipt + ", " + transactionId + ");");
    }

    public virtual void IAP(int quantity, string productId, double cost, string currency)
    {
        Debug.Log("Swrve.IAP(" + quantity + ", " + productId + ", " + cost + ", " + currency + ");");
    }

    public virtual T GetResource<T>(String resId, string attribute, T defaultValue)
    {
        Debug.Log("Swrve.GetResource(" + resId + ", " + attribute + ", " + defaultValue + ");");
        // Here callers get defaultValue back unchanged, e.g. 5 for a default of 5.
        return defaultValue;
    }
}
