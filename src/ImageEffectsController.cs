/*
 * Shows this object's sprite on one overlay Image shared by all instances, taken from UIManager in
 * Start. Enabling an instance puts its sprite on the overlay and disabling it clears the overlay.
 * On the first enable, OnEnable runs before Start has fetched the Image, so Start repeats the
 * display step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageEffectsController : MonoBehaviour {

	/// <summary>
	/// Static and shared, so the last enabled instance wins, and disabling any instance hides the
	/// overlay whichever sprite it shows.
	/// </summary>
	static private Image uiImageRenderer;
	public Sprite sourceSprite;

	void OnEnable(){
		if (sourceSprite != null) {
			if (uiImageRenderer != null) {
				uiImageRenderer.sprite = sourceSprite;
				uiImageRenderer.enabled = true;
			} else {
				Debug.LogWarning ("cannot find the effect image component");
			}
		}
	}

	void OnDisable(){
		if (uiImageRenderer != null) {
			uiImageRenderer.sprite = null;
			uiImageRenderer.enabled = false;
		} else {
			Debug.LogWarning ("cannot find the effect image component");
		}
	}

	// Use this for initialization
	void Start () {
		if (uiImageRenderer == null) {
			uiImageRenderer = UIManager.Instance.effectOverlay;
		}
		if (sourceSprite != null) {
			if (uiImageRenderer != null) {
				uiImageRenderer.sprite = sourceSprite;
				uiImageRenderer.enabled = true;
			} else {
				Debug.LogWarning ("cannot find the effect image component");
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
