// Stand-in for NGUI's TweenLetters: animates a label letter by letter; nothing is drawn, so it only
// plays for its duration.
public class TweenLetters : UITweener
{
	protected override void OnUpdate(float factor, bool isFinished)
	{
	}
}
