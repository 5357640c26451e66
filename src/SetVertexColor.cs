using UnityEngine;

// Paints every vertex of this object's mesh in DeffaultColor.
[RequireComponent(typeof(MeshFilter))]
public class SetVertexColor : MonoBehaviour {

	public Color DeffaultColor = Color.white;

	void Start()
	{
		SetColor();
	}

	public void SetColor()
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		Color[] colors = new Color[mesh.vertexCount];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = DeffaultColor;
		}
		mesh.colors = colors;
	}
}
