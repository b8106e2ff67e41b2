/*
 * Destroys itself on Awake, leaving only the static IsSDKInit flag, which nothing here sets.
 */
using UnityEngine;

public class IrancellSDKmanager : MonoBehaviour, IVasProvider
{
    public static bool IsSDKInit;

    void Awake()
    {
        Destroy(this);
    }

    public void StartRegisterToSub()
    {
    }
}
