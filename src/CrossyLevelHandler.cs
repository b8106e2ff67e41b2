/*
 * A runtime flag, hidden from the Inspector, marking a level as crossy.
 */
using UnityEngine;

public class CrossyLevelHandler : MonoBehaviour
{
    [HideInInspector]
    public bool IsCrossy;
}
