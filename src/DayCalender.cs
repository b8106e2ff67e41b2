using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the calendar grid: the day's number and its star, if any.
/// </summary>
public class DayCalender : MonoBehaviour
{
    public Text DayNumber;
    public Image Star;

    public void Init(string dayNumber, Sprite star)
    {
        DayNumber.enabled = true;
        DayNumber.text = dayNumber;
        Star.sprite = star;
        Star.enabled = star != null;
    }

    /// <summary>
    /// A cell outside the month stays in the grid, empty.
    /// </summary>
    public void Disable()
    {
        DayNumber.enabled = false;
        Star.enabled = false;
    }
}
