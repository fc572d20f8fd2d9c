// Stand-in for 2D Toolkit's tk2dFontData (the plug-in can't be had here): a font known by its name only.
using UnityEngine;

public class tk2dFontData : Object {
}
