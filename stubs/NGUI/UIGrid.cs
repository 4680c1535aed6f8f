// Stand-in for NGUI's UIGrid: a container whose children NGUI lays out; keeps its arrangement.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
}
