/*
 * A selectable UI item that stands for either a face mask or a song. VideoLoadingManager clones
 * it, fills in its indices and calls ToggleSelected. When a mask item is selected it passes its
 * index to Tracker. When a song item is selected it plays its clip through MusicManager. Every
 * instance takes its background colour from one shared, rotating palette.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class VideoAddons : MonoBehaviour
{
	
	public VideoAddons()
	{
	}

	/// <summary>
	/// Static, so it is shared by every instance. Each Awake takes the next colour: with five
	/// colours the sixth item wraps back to the first (5 % 5 = 0).
	/// </summary>
	public static int lastColorIndex = 0;
	public static readonly Color32[] COLOR_LIST = {
		new Color32(154,89,181,255),
		new Color32(255,123,152,255),
		new Color32(14,203,245,255),
		new Color32(255,187,89,255),
		new Color32(170,242,79,255),
	};
	
	public MyButton addOnBtn;
	
	public Image Bg;
	
	public bool isSelected;
	
	public bool isMaskType;
	
	public bool isMeshMask;
	
	private Vector3 defaultScale;
	
	private Vector3 scaleUp = new Vector3(1.2f, 1.2f, 1.2f);
	
	public int maskIndex;
	
	public int selectIndex;
	
	public int meshTextureIndex;
	
	/// <summary>
	/// The Obsolete attribute has error set to true, so any code that refers to these members fails
	/// to compile.
	/// </summary>
	[System.Obsolete("Use songClip instead", true)]
	private string songName;
	[System.Obsolete("Use songClip instead", true)]
	public string SongName {
		get {
			return songName;
		}
		set {
			songName = value;
			songPath = "songs/" + songName;
		}
	}
	
	[System.Obsolete("Use songClip instead", true)]
	private string songPath;
	
	private AudioClip songClip;
	
	public string displayName;
	
	public string nameId;

	void Awake()
	{
		defaultScale = transform.localScale;
		
		// Post-increment gives the first item COLOR_LIST[0] and the next item index 1, cycling
		// through the list.
		GetComponent<Image>().color = COLOR_LIST[lastColorIndex++ % COLOR_LIST.Length];
	}

	void Start()
	{
		addOnBtn.enableScale = false;
	}
	
	/// <summary>
	/// A null sprite keeps whatever sprite Bg already shows.
	/// </summary>
	public void SetDisplayImage(Sprite img)
	{
		if (img != null) {
			Bg.sprite = img;
		} else {
		}
	}
	
	[System.Obsolete("Use SetDisplayImage(Sprite img) instead", true)]
	public void SetDisplayImage(string imgPath)
	{
		Sprite img = Resources.Load<Sprite>(imgPath);
		if (img != null) {
			Bg.sprite = img;
		} else {
			Debug.LogError("asset not found " + imgPath);
		}
	}
	
	public void SetMaskModelIndex(int index)
	{
		maskIndex = index;
	}
	
	public void SetSelectIndex(int index)
	{
		selectIndex = index;
	}

	public void SetMeshModelIndex(int index)
	{
		meshTextureIndex = index;
	}
	
	/// <summary>
	/// Deselecting only clears the flag; nothing is called on Tracker or MusicManager.
	/// </summary>
	public void ToggleSelected(bool selected)
	{
		this.isSelected = selected;
		if (selected) {
			if (isMaskType) {
				// Mesh masks pass their position among mesh masks only, which is meshTextureIndex.
				// Other masks pass their position in the full button data, which is maskIndex.
				Tracker.Instance.SetActiveMask(isMeshMask ? meshTextureIndex : maskIndex, isMeshMask, this);
			} else {
				// For song items, maskIndex holds the song's position in the list, as set by
				// createSongItems.
				MusicManager.Instance.musicID = maskIndex;
				Debug.Log(maskIndex);
				MusicManager.Instance.play(songClip,this.nameId, 0.5f, 0.5f);
				
			}
		} else {
		}
	}
	
	public override string ToString()
	{
		// Reads Bg.sprite.name, so Bg needs a sprite assigned.
		return string.Format("[VideoAddons: isSelected={0}, isMaskType={1}, maskIndex={2}, sprite={3} , meshMask={4} , textureMaskIndex={5}]", 
		                     this.isSelected , isMaskType , maskIndex, Bg.sprite.name, isMeshMask , meshTextureIndex);
	}
	
	public void SetSong(AudioClip clip)
	{
		this.songClip = clip;
	}
	
}
