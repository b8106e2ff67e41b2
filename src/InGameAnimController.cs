using UnityEngine;

public class InGameAnimController : MonoBehaviour
{
    /// <summary>
    /// The number of the level being played, as its map button shows it.
    /// </summary>
    [HideInInspector]
    public string ThisLevelAmount;
}
