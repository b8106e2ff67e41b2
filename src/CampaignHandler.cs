using DTA;
using UnityEngine;

public class CampaignHandler : MonoBehaviour {

    /// <summary>
    /// True only the first time a campaign id arrives; the campaign is then stored, so the same
    /// campaign's message is not queued again on later starts.
    /// </summary>
    public bool InitNewCamp(CampaignModel campaign, double ts)
    {
        if (StorageManager.HasKey(StorageManager.CampPrefix + campaign.id))
        {
            return false;
        }
        ProfileHelper.SaveCampaign(campaign.id, new CampClass());
        return true;
    }
}
