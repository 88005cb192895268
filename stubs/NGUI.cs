// Stand-in for the NGUI widget kit: plain components holding the values that the scripts set and read.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UITexture : MonoBehaviour
{
	public float alpha = 1;
}

public static class NGUITools
{
	public static float soundVolume = 1;
}
