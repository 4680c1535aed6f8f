// Stand-in for NGUI's UISlider: a progress bar that could be dragged; keeps its value.
public class UISlider : UIProgressBar
{
}
