/*
 * Shows a smoothed frame rate: each frame the stored delta moves 10% toward the newest one, then
 * its inverse is rounded up, e.g. 0.0167 s gives "60".
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public Text fpsText;
    public float deltaTime;

    void Update()
    {
        // show fps
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        fpsText.text = Mathf.Ceil(fps).ToString();
    }
}
