/*
 * Serializable container of boolean flags, string lists and per-shop ShopAdvData entries, with a
 * lookup of one shop's entry by its id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EtcData
{
	public bool _battleMsgUiOff = false;
	public bool _gradeUpDispOff = false;
	public bool _defeatDispOff = false;

	public List<string> _purchaseNonConsumeList;

	public List<ShopAdvData> _shopAdvDataList;

	public List<string> _playedTutorialList;

	public bool _bgmMute;

	public bool _seMute;

	public bool _explorePushOff;

	public bool _autoTouch;

	public bool _autoCloudSave;

	public ShopAdvData GetShopAdvData(int shopId)
	{
		if (_shopAdvDataList == null)
		{
			return null;
		}
		// Find yields null when no entry matches, or the first match when several share the same
		// shop id.
		ShopAdvData shopAdvData = _shopAdvDataList.Find((ShopAdvData inData) => inData._shopId == shopId);
		return shopAdvData;
	}
}
