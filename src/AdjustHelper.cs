/*
 * Base for the store-specific Adjust starters; the subclasses override Init, which does nothing
 * here.
 */
using UnityEngine;

public class AdjustHelper : MonoBehaviour
{
    protected static AdjustHelper instance;
    public static AdjustHelper Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// The static reference points at whichever helper woke last.
    /// </summary>
    void Awake ()
    {
        instance = this;
    }

    public virtual void Init (bool isSandbox)
    {
    }
}
