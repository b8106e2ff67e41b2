using System;

/// <summary>
/// Ads settings of the init and client-config replies: the stage options and the metrics flag.
/// </summary>
[Serializable]
public class AdsInfoClass
{
    public AdsStageClass stg;
    public int tp;
}

/// <summary>
/// A campaign sent with the init reply; its message joins the server messages when it is new.
/// </summary>
[Serializable]
public class CampaignModel
{
    public string id;
    public MsgClass msg;
}
