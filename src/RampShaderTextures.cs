/*
 * Bakes two Gradients into one-pixel-high ramp textures and assigns them to the material's _Ramp
 * and _RimRamp slots. Awake picks the material first, either the renderer's shared one or a
 * private copy, because Bake and ApplyRamps both write to that material. Because of
 * ExecuteInEditMode, this also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu ("TorveLio/FX/Ramp shader textures")]
public class RampShaderTextures : MonoBehaviour {
	public bool modifySharedMaterial;
	public bool bakeOnAwake = true;
	public int shadingRampWidth = 32;
	public int rimRampWidth = 32;
	
	[HideInInspector]
	public Texture2D shadingRampTex;
	[HideInInspector]
	public Texture2D rimRampTex;
	
	public Gradient shadingRamp;
	public Gradient rimRamp;

	private Material rampsMaterial;
	
	private void Awake() 
	{
		// A shared material carries the ramps to every renderer that uses it. Otherwise this
		// renderer alone gets a fresh copy.
		if (modifySharedMaterial)
			rampsMaterial = renderer.sharedMaterial;
		else {
			rampsMaterial = new Material(renderer.sharedMaterial);
			renderer.sharedMaterial = rampsMaterial;
		}
		if (bakeOnAwake) {
			// Baking runs only when a ramp texture is absent; textures kept on the component are
			// reused on the material.
			if (!shadingRampTex || !rimRampTex)
				Bake();
			else
				ApplyRamps();
		}
	}
	
	private void TextureFunc(Texture2D tex, params Gradient[] gradients)	
	{
		Color[] map = new Color[tex.width];
		for (int x = 0; x < map.Length; x++) {
			// u runs from 0 to 1 across the row. With a width of 32, x = 0 gives u = 0 and x = 31
			// gives u = 1.
			float u = (float)x / (tex.width - 1);
			map[x] = Color.white;
			for (int g = 0; g < gradients.Length; g++) {
				// Each pixel starts white, so one gradient passes through unchanged and further
				// gradients multiply in channel by channel.
				map[x] *= gradients[g].Evaluate(u);
			}
		}
		tex.SetPixels(map);
	}
	
	private Texture2D GenerateGradientTexture(int width, int height, Gradient gradient)
	{
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		TextureFunc(tex, gradient);
		tex.Apply();
		// Clamp makes any lookup outside 0..1 return the colour at that end of the ramp.
		tex.wrapMode = TextureWrapMode.Clamp;
		return tex;
	}
		
	private void GenerateRamps()
	{
		shadingRampTex = GenerateGradientTexture(shadingRampWidth, 1, shadingRamp);
		rimRampTex = GenerateGradientTexture(rimRampWidth, 1, rimRamp);
	}

	public void Bake()
	{
		GenerateRamps();
		ApplyRamps();
	}
	
	public void ApplyRamps()
	{
		// The shader must declare these property names. This needs rampsMaterial, which only Awake
		// assigns.
		rampsMaterial.SetTexture("_Ramp", shadingRampTex);
		rampsMaterial.SetTexture("_RimRamp", rimRampTex);
	}
}
