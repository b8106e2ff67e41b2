using UnityEngine;

/// <summary>
/// The cloud between the main menu and the map or the plus menu: MapEnter or PlusEnter says which
/// one opens when the cloud closes.
/// </summary>
public class CloudHandler : MonoBehaviour
{
    [HideInInspector]
    public bool MapEnter;
    [HideInInspector]
    public bool PlusEnter;

    public void CloseCloud()
    {
        if (MapEnter)
        {
            MapEnter = false;
            MapHandler.Show();
        }
        else if (PlusEnter)
        {
            PlusEnter = false;
            AmirzaPlusMainMenu.Show();
        }
    }
}
