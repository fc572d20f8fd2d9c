// Stand-in for 2D Toolkit's tk2dTextMesh (the plug-in can't be had here): keeps the text that would be drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour, IDrawable {
	public string text = "";
	public Color color = Color.white;
	public tk2dFontData font;
	public Vector3 scale = Vector3.one;

	public string Shows { get { return text; } }
}
