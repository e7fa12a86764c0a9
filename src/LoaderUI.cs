/*
 * Loading overlay: ShowLoader sets its message and shows it, while Update spins the image.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoaderUI : MonoBehaviour {

    public Text text;
    public float rotationsPerMinute = 60.0f;
    public Image loaderImg;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Multiplying by 6 turns rotations per minute into degrees per second, since 360 / 60 = 6;
        // 60 rpm is 360 degrees per second.
        loaderImg.transform.Rotate(Vector3.forward, 6.0f * rotationsPerMinute * Time.deltaTime);
	}
    public void ShowLoader(string text)
    {
        this.text.text = text;
        gameObject.SetActive(true);
    }
}
