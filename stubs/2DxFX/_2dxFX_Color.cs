// Stand-in for the 2DxFX colour effect (_2dxFX_Color): tints its object's SpriteRenderer with _Color; no shader.
using UnityEngine;

public class _2dxFX_Color : MonoBehaviour
{
	public Color _Color = new Color(1, 1, 1, 1);

	public void CallUpdate()
	{
		SpriteRenderer r = GetComponent<SpriteRenderer>();
		if (r != null)
			r.color = new Color(_Color.r, _Color.g, _Color.b, _Color.a * r.color.a);
	}
}
