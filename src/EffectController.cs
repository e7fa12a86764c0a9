/*
 * Keeps at most one of a fixed set of effect scripts enabled, chosen by index, and starts with all
 * of them off.
 */
using UnityEngine;

public class EffectController : MonoBehaviour {
	
	public MonoBehaviour[] effectComponent;// script of effects

	void Awake(){
		DisableAllEffects ();
	}
	// Use this for initialization
	void Start () {
		
	}

	void OnEnable(){
	}

	/// <summary>
	/// Always clears the current effect first; an index past the array leaves everything off and
	/// logs a warning.
	/// </summary>
	public void SetFilterEffect( int filterIndex){
		DisableAllEffects ();
		if (effectComponent.Length > filterIndex) {
			if (effectComponent [filterIndex] != null) {
				effectComponent [filterIndex].enabled = true;
			}
		} else {
			Debug.LogWarning ("no image effects available for this filter index " + filterIndex);
		}
		
	}

	void DisableAllEffects(){
		for(int i=0;i< effectComponent.Length;i++){
			if (effectComponent [i] != null) {
				effectComponent [i].enabled = false;
			}
		}
	}
}
