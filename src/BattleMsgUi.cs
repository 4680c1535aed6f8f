/*
 * Shows a message with a yellow effect color for "yellow" and red otherwise, and plays its letter
 * tween forward; the first OnFinishedTween plays it backward, the next calls Show's callback.
 */
using UnityEngine;
public class BattleMsgUi : MonoBehaviour
{
	public UILabel _contentLb;

	public TweenLetters _tweenLetters;

	private VoidCallback _finishCb;

	private bool _forward;

	public void Show(string color, string msg, VoidCallback finishCb)
	{
		if (color == "yellow")
		{
			_contentLb.effectColor = Color.yellow;
		}
		else
		{
			_contentLb.effectColor = Color.red;
		}
		_contentLb.text = msg;
		_tweenLetters.Play(true);
		_forward = true;
		_finishCb = finishCb;
	}

	public void OnFinishedTween()
	{
		if (_forward)
		{
			_tweenLetters.Play(false);
			_forward = false;
		}
		else
		{
			_finishCb();
		}
	}
}
