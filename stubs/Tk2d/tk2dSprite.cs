// Stand-in for 2D Toolkit's tk2dSprite (the plug-in can't be had here): keeps the sprite name that would be drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dSprite : MonoBehaviour, IDrawable {
	public tk2dSpriteCollectionData Collection;
	public string spriteName = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool FlipX;
	public int SortingOrder;

	// A playing animator on the object shows its clip instead.
	public string Shows {
		get {
			tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
			return animator != null && animator.Shows != null ? null : spriteName;
		}
	}

	public void SetSprite(string name) {
		spriteName = name;
	}

	public void SetSprite(int id) {
		spriteName = tk2dSpriteCollectionData.NameOf(Collection, id);
	}

	public void SetSprite(tk2dSpriteCollectionData collection, int id) {
		Collection = collection;
		SetSprite(id);
	}
}
