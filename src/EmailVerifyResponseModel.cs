/*
 * Serializable server reply shapes: coins granted, a gift message, and an empty status reply.
 */
using System;

[Serializable]
public class EmailVerifyResponseModel
{
    public int coin;
}

[Serializable]
public class GiftTokenResponseModel
{
    public string message;
    public int coin;
}

[Serializable]
public class CheckStatusResponseModel
{
}
