using DTA;
using UnityEngine;

public class CampaignHandler : MonoBehaviour {

    /// <summary>
    /// True only the first time a campaign id arrives; the campaign is then stored, so the same
    /// campaign's message is not queued again on later starts.
    /// </summary>
    public bool InitNewCamp(CampaignModel ca, double ts)
    {
        if (StorageManager.HasKey(StorageManager.CampPrefix + ca.id))
        {
            return false;
        }
        ProfileHelper.SaveCampaign(ca.id, new CampClass());
        return true;
    }
}
