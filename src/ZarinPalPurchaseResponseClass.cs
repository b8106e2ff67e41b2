/*
 * Serializable shape of a ZarinPal purchase reply: coin amount and status code.
 */
using System;

[Serializable]
public class ZarinPalPurchaseResponseClass
{
    public int coin;
    public int status;
}
