using UnityEngine;

/// <summary>
/// The crossy mode unlocks after the level at UnlockSeason, UnlockLevel.
/// </summary>
public class CrossyHandler : MonoBehaviour
{
    public int UnlockSeason;
    public int UnlockLevel;
}
