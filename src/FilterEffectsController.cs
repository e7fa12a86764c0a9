/*
 * Spawns particles while the filter object moves and enables its cloth and decorative children
 * only while the filter is shown. Every repeatDelay seconds Update compares the position with the
 * last sample, and Motion starts a particle routine when the object has moved at least
 * triggerDisplacement. Each routine parents a random prefab to this object and destroys it after
 * particleAliveDuration, and currentParticleCount caps how many live at once. Every frame the
 * filter counts as visible only when it is away from DEFAULT_FILTER_LOCATION and its scale is
 * exactly one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilterEffectsController : MonoBehaviour {
	/// <summary>
	/// Local position at which a filter is parked off-screen and treated as hidden.
	/// </summary>
	public static Vector3 DEFAULT_FILTER_LOCATION = new Vector3 (-10000,0,0);
	public static Vector3 FILTER_INVISIBILE_SCALE = new Vector3 (0.001f,0.001f,0.001f);
	public static Vector3 FILTER_DEFAULT_SCALE = new Vector3 (1f,1f,1f);//use a temporary quick fix because some filter scaling happens due to bounceUi animation which uses scal approach
	public GameObject[] randomMotionTriggeredParticles;
	public GameObject[] filterVisibleObjects;
	public int maxConcurrentCount = 5;
	public float particleAliveDuration = 5;
	public float repeatDelay = 0.5f;
	public float triggerDisplacement = 0.02f;
	int currentParticleCount = 0;
	WaitForSeconds instruction;
	Vector3 previousPos;
	public Cloth[] cloths; //if its an animation disable motion if its a background filter enable motion

	float counter = 0;
	// Use this for initialization
	void Start () {
		ChangeAllCloths (false);//disable cloths evaluating
		ChangeAllFilterVisibleObjects(false);
	}
	void Awake(){
		// Built once and reused by every routine, so later changes to particleAliveDuration have
		// no effect.
		instruction = new WaitForSeconds(particleAliveDuration);
		// The false argument skips inactive children.
		cloths = GetComponentsInChildren<Cloth> (false);
	}

	void ChangeAllCloths(bool enable){
		if (cloths == null) {
			return;
		}
		for (int i = 0; i < cloths.Length; i++) {
			cloths [i].enabled = enable;
		}
	}

	void ChangeAllFilterVisibleObjects(bool enable){
		for(int i=0;i<filterVisibleObjects.Length;i++){
			if (filterVisibleObjects [i] != null) {
				filterVisibleObjects [i].SetActive (enable);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		counter += Time.deltaTime;
		if (counter >= repeatDelay) {
			counter = 0;
			// The first sample is measured against a zero vector.
			Motion (transform.position - previousPos);
			previousPos = transform.position;
		}

		// Vector3.Equals compares exactly, so a scale of 0.999 during an animation counts as
		// hidden.
		bool filterVisible = !transform.localPosition.Equals (FilterEffectsController.DEFAULT_FILTER_LOCATION ) && transform.localScale.Equals(FILTER_DEFAULT_SCALE);
		ChangeAllCloths (filterVisible);
		ChangeAllFilterVisibleObjects(filterVisible);
	}

	public void Motion(Vector3 displacement){
		// For example, moving 0.03 with 4 particles alive and the default settings spawns one,
		// because 0.03 ≥ 0.02 and 4 < 5.
		if (randomMotionTriggeredParticles.Length > 0 &&  displacement.magnitude >= triggerDisplacement && currentParticleCount < maxConcurrentCount) {
			int index = Random.Range (0, randomMotionTriggeredParticles.Length);
			StartCoroutine (ParticleRoutine (randomMotionTriggeredParticles [index]));
		}
	}


	IEnumerator ParticleRoutine(GameObject particle){
		// Counted before naming, so the third concurrent particle is named "effect3".
		currentParticleCount++;
		GameObject particleInstance = Instantiate (particle);
		particleInstance.transform.parent = transform;

		particleInstance.transform.localPosition = Vector3.zero;
		particleInstance.name = "effect"+currentParticleCount;
		yield return instruction;
		DestroyImmediate(particleInstance);
		currentParticleCount--;
	}
}
