/*
 * Serializable record pairing a shop id with the time string EtcInfo.ProcAdv stamps on it.
 */
using System;

[Serializable]
public class ShopAdvData
{
    public int _shopId;

    public string _receivedTime;

    public ShopAdvData()
    {
    }

    public void SetData(int shopId, string receivedTime)
    {
        _shopId = shopId;
        _receivedTime = receivedTime;
    }
}
