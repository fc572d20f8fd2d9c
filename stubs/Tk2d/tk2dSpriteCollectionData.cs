// Stand-in for 2D Toolkit's tk2dSpriteCollectionData (the plug-in can't be had here): a list of sprite names, ids are their indices.
using UnityEngine;

public class tk2dSpriteCollectionData : Object {
	public string[] spriteNames = new string[0];

	// The name of sprite id, or "#id" when the collection has no such sprite.
	public static string NameOf(tk2dSpriteCollectionData collection, int id) {
		if (collection != null && collection.spriteNames != null && id >= 0 && id < collection.spriteNames.Length)
			return collection.spriteNames[id];
		return "#" + id;
	}
}
