/*
 * Immediate-mode overlay over a playing video. An invisible, screen-sized button toggles playback
 * through VideoManager. A "Playing" or "Paused" label then fades out over three seconds after each
 * tap.
 */
using UnityEngine;

public class VideoPreviewUI : MonoBehaviour
{
	public GUIStyle style;
	private bool lastPlay = false;
	
	public Texture play;
	public Texture pause;
	float px = .1f;
	float py = .659f;

	/// <summary>
	/// Holds the seconds since the last tap. Starting at 3 means no label appears before the first
	/// tap.
	/// </summary>
	float counter = 3;
	private Color white = new Color(1, 1, 1, 1);
	private Color clearWhite = new Color(1, 1, 1, 0);
	GUIContent content = new GUIContent();

	void Start()
	{
		style.contentOffset = new Vector2(Screen.width * 0.15f, Screen.height * 0.75f);
		style.normal.textColor = white;
	}

	void OnGUI()
	{
		// OnGUI runs for several events a frame; time is counted once, at the repaint.
		if (Event.current.type == EventType.Repaint)
			counter += Time.deltaTime;
		GUIStyle myButtonStyle = new GUIStyle();
		style.fontSize = 90;
		// An empty style draws nothing, but the 2500 by 2500 rect still catches taps.
		if (UnityEngine.GUI.Button(new Rect(0, 0, 2500, 2500), string.Empty, myButtonStyle)) {
			OnTap();
		}
		if (counter > 3)
			return;
		// At counter 1.5 the label alpha is 0.5, and at 3 it is fully clear.
		UnityEngine.GUI.color = Color.Lerp(white, clearWhite, counter / 3);
		content.text = VideoManager.Instance.myMediaPlayer.IsPlaying ? "Playing" : "Paused";
		content.image = VideoManager.Instance.myMediaPlayer.IsPlaying ? play : pause;
		UnityEngine.GUI.skin.label = style;
		UnityEngine.GUILayout.Label(content);
	}
	
	public void OnCloseClick()
	{
		System.GC.Collect();
		gameObject.SetActive(false);
		UIManager.Instance.VideoPreview(false);
	}

	public void OnTap()
	{
		VideoManager.Instance.ToggleCurrentVideo();
		counter = 0;
		style.normal.textColor = white;
	}
}
