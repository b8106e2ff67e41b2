/*
 * Holds a scene reference to the AbandonInGame object for other components.
 */
using UnityEngine;

public class AnimationAndUiHandler : MonoBehaviour
{
    public AbandonInGame abandon;
}
