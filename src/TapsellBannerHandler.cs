using UnityEngine;

/// <summary>
/// Native banner settings of the ads config (the navbn stages) and the server time they came with.
/// </summary>
public class TapsellBannerHandler : MonoBehaviour {

    [HideInInspector]
    public AdsInfoClass Ads;
    [HideInInspector]
    public double Ts;

    public void Init(AdsInfoClass ads, double ts)
    {
        Ads = ads;
        Ts = ts;
    }
}
