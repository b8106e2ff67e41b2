using UnityEngine;

/// <summary>
/// Partner store settings of the client config; while the "dokan" partner is on, the game's own
/// special offers are not started.
/// </summary>
public class PartnerHandler : MonoBehaviour {

    public static bool DokanInit = false;

    public void Init(PartnerClass partner)
    {
        DokanInit = partner != null && partner.dokan != null && partner.dokan.st == 1;
    }
}
