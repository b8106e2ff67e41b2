using UnityEngine;

/// <summary>
/// The achievements panel of the daily-challenge calendar.
/// </summary>
public class DCAchivement : MonoBehaviour
{
    public void Active()
    {
        gameObject.SetActive(true);
    }
}
