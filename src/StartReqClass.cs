/*
 * Data shape of the start reply, which NetworkManager reads field by field.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StartReqClass
{
    public ExpireMsgClass exp;
    public DiscountClass di;
    public List<MsgClass> msg;
    public UserInfoResponseModel ui;
    /// <summary>
    /// Starts as an empty list, so a new instance has no special offers rather than null.
    /// </summary>
    public List<SpecialOfferClass> so = new List<SpecialOfferClass>();
    public double ts;
    public CampaignModel ca;
    public AdsInfoClass ads;
    public PartnerClass partner;
    public int iapStatus;
}

[Serializable]
public class PartnerClass
{
    public AdsStageOption dokan;
}

[Serializable]
public class AdsStageClass
{
    public VideoStageClass vid;
    public NativeBannerStageClass navbn;
}


[Serializable]
public class NativeBannerStageClass
{
    public AdsStageOption ba;
    public AdsStageOption mg;
    public AdsStageOption gm;
    public AdsStageOption el;
    public AdsStageOption es;
    public AdsStageOption sh;
    public AdsStageOption ma;
    public AdsBillboardStageOption bi;
    public AdsStageOption st_el;
    public AdsStageOption st_gm;
    public AdsStageOption st_es;
    public AdsStageOption st_sh;
    public AdsStageOption elc;
    public AdsStageOption st_elc;
    public AdsStageOption inlvlc;
    public AdsStageOption cmnu;
}

[Serializable]
public class VideoStageClass
{
    public AdsStageOption gm; 
    public AdsStageOption el;
    public AdsStageOption dr;
    public AdsStageOption elc;
}

[Serializable]
public class AdsStageOption
{
    public int st;
    public int cnt;
    public int tf;
    public string id;
}

/// <summary>
/// Billboard stage options add et to the common fields.
/// </summary>
[Serializable]
public class AdsBillboardStageOption : AdsStageOption
{
    public double et;
}


[Serializable]
public class SpecialOfferClass
{
    public string oid;
    public string sku;
    public string id;
    public double et;
    public string cc;
    public string pr;
    public int ty;
    public int[] ln;
    public int ot;
}

[Serializable]
public class ExpireInfoClass
{
    public int IsForce;
    public string Definition;
    /// <summary>
    /// True only when IsForce equals 1, so 0, 2 or any other value is treated as not forced.
    /// </summary>
    public bool Force { get { return IsForce == 1; } }
}

[Serializable]
public class ExpireMsgClass
{
    public bool exp;
    
    public ExpireInfoClass inf;
}

[Serializable]
public class DiscountItemClass
{
    public int id;
    public int np;
    public int op;
}

[Serializable]
public class DiscountClass
{
    public double et;
    /// <summary>
    /// Starts empty, and NetworkManager forwards discounts only when this list has items.
    /// </summary>
    public List<DiscountItemClass> of = new List<DiscountItemClass>();

    public List<string> vers = new List<string>();
}
