/*
 * An IVasProvider component that destroys itself in Awake; StartRegisterToSub does nothing.
 */
using UnityEngine;

public class HamrahAvalManager : MonoBehaviour, IVasProvider
{
    void Awake()
    {
        Destroy(this);
    }

    public void StartRegisterToSub()
    {
    }
}
