/*
 * Plays the attached audio source whenever this object is clicked.
 */
using UnityEngine;

public class UIAudio : MonoBehaviour {

    public void OnMouseDown() {
        audio.Play();
    }
}
