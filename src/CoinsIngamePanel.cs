using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin label. The coins themselves live in the wallet and are changed through SoomlaAccess.
/// </summary>
public class CoinsIngamePanel : MonoBehaviour {

    public Text CoinLabel;

    private void Start()
    {
        if (GameManager.Profile != null)
        {
            CoinLabel.text = GameManager.Profile.Wallet.Coin.ToString();
        }
    }

    /// <summary>
    /// Called when the coin flight reaches the label: adds the coins and pulses the label.
    /// </summary>
    public void AddCoin(int coin)
    {
        QuicklyAdd(coin);
        transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void QuicklyAdd(int coin)
    {
        SoomlaAccess.SetCoin(coin, true);
        OnCoinValueChange(coin, GameManager.Profile.Wallet.Coin);
    }

    public void OnCoinValueChange(int delta, int newTotal)
    {
        CoinLabel.text = newTotal.ToString();
    }
}
