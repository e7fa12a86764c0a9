/*
 * Builds the mask and song scroll lists from StaticDataManager button data by cloning template
 * objects, and stores the clones in the VideoLoadingZone lists. It keeps one selected item per
 * list. Selection comes from two sources: button clicks pass the item's index and also scroll the
 * list to it, while scroll events pass -1 and only select. Start creates the items before it
 * selects the defaults and subscribes to scrolling, because both of those index into the filled
 * lists.
 */
using UnityEngine;
using MineTo;
using UnityEngine.UI;

public class VideoLoadingManager : MonoBehaviour
{
	private VideoLoadingZone _vZone;

	public GameObject maskRef;
	
	public ScrollRectExtension maskScroll;
	
	public GameObject songRef;
	
	public ScrollRectExtension songScroll;
	
	public Text songSelectedText;
	#region panel ui
	
	public Text filterSelectedText;
	
	public Text songSelectableText;
	
	public Text filterSelectableText;
	
	/// <summary>
	/// Scroll pages are list positions plus this offset: for songs, page 4 maps to songList[1].
	/// </summary>
	private readonly int songIndexOffset = 3;
	
	/// <summary>
	/// For masks, page 2 maps to maskList[1].
	/// </summary>
	private readonly int maskIndexOffset = 1;
	
	#endregion
	
	/// <summary>
	/// Looks up the VideoLoadingZone on the same GameObject on first use and caches it.
	/// </summary>
	public VideoLoadingZone vZone {
		get {
			if (_vZone == null) {
				this._vZone = GetComponent<VideoLoadingZone>();
			}
			return _vZone;
		}
	}
	
	void Start()
	{
		createMaskItems(13);
		createSongItems(7);
		// The defaults are the mask at position 1 and the song at position 0, so at least two
		// shown masks and one song must exist.
		onSelectingMask(vZone.maskList[1], 1);
		onSelectingSong(vZone.songList[0], 0);
	
		songScroll.onItemScrolled += onSongItemChanged;
		maskScroll.onItemScrolled += onFilterItemChanged;
	}
	
	private void onSongItemChanged(int songIndex)
	{
		// Converts the scroll page back to a list index and passes -1 so that the list is not
		// scrolled again.
		onSelectingSong(vZone.songList[songIndex - songIndexOffset],-1);
	}
	
	private void onFilterItemChanged(int index)
	{
		onSelectingMask(vZone.maskList[index - maskIndexOffset], -1);
	}

	public void onMainMenuBtnClick()
	{
	}
	
	public void onLoadVideoBtnClick()
	{
	}
	
	public void onRecordBtnClick()
	{
		Debug.Log("onRecordBtnClick ");
		RecordManager.Instance.StartRecording();
	}
	
	public void onSwapCameraBtnClick()
	{
		Tracker.Instance.ToggleSourceCam();
	}

	
	public void setNewVideoCount() 
	{
	}

	public void createMaskItems(int count)
	{
		int index = 0;
		// i stays the index into the full button data, while index counts only the shown items
		// and drives sibling order and selectIndex.
		for (int i = 0; i<StaticDataManager.Instance.uiVideoButtonData.Length; ++i) {
			//show flag to show or dont show the mask.
			if (StaticDataManager.Instance.uiVideoButtonData[i].show) {
				// Each clone is placed among its siblings directly after the template and earlier
				// clones: template index + index + 1.
				GameObject maskObj = Object.Instantiate(maskRef);
				maskObj.transform.SetParent(maskRef.transform.parent, false);

				maskObj.transform.localScale = Vector3.one;
				maskObj.SetActive(true);
				maskObj.transform.SetSiblingIndex(maskRef.transform.GetSiblingIndex() + index + 1);
				Debug.Log(StaticDataManager.Instance.uiVideoButtonData[i].isMeshType);
				VideoAddons video = maskObj.GetComponent<VideoAddons>();
				video.isMaskType = true;
				video.gameObject.name = StaticDataManager.Instance.uiVideoButtonData[i].displayName;
				video.isMeshMask = StaticDataManager.Instance.uiVideoButtonData[i].isMeshType;
				video.SetDisplayImage(StaticDataManager.Instance.uiVideoButtonData[i].displayImg);
				video.displayName = StaticDataManager.Instance.uiVideoButtonData[i].displayName;
				video.SetMaskModelIndex(i);
				video.SetSelectIndex(index);
				// The lambda captures this iteration's video, so each button selects its own item.
				video.addOnBtn.onClick.AddListener(() => {
					onSelectingMask(video, video.selectIndex);
				});
				vZone.maskList.Add(video);
				index++;
			}
		}
		
		// A second pass numbers the mesh masks in list order. If masks 0 and 2 are mesh masks,
		// they get meshTextureIndex 0 and 1.
		int meshIndex = 0;
		for (int i = 0; i < vZone.maskList.Count; i++) {
			if (vZone.maskList [i].isMeshMask) {
				vZone.maskList [i].SetMeshModelIndex (meshIndex++);
			}
		}
		
		// The scroll is refreshed only after all items are added.
		maskScroll.UpdateElements();
	}
	
	public void createSongItems(int count)
	{
		// The first five song entries are skipped; list position is i - 5, e.g. entry 5 becomes
		// song 0.
		for (int i = 5; i<StaticDataManager.Instance.uiSongButtonData.Length; ++i) {
			GameObject songObj = Object.Instantiate(songRef);
			songObj.transform.SetParent(songRef.transform.parent, false);
			
			songObj.transform.localScale = Vector3.one;
			songObj.SetActive(true);
			// The sibling offset uses i, which starts at 5, and not the position in the list.
			songObj.transform.SetSiblingIndex(songRef.transform.GetSiblingIndex() + i + 1);
			
			VideoAddons video = songObj.GetComponent<VideoAddons>();
			video.isMaskType = false;
			video.SetDisplayImage(StaticDataManager.Instance.uiSongButtonData[i].displayImg);	
			video.SetSong(StaticDataManager.Instance.uiSongButtonData[i].songItem);
			video.displayName = StaticDataManager.Instance.uiSongButtonData[i].displayName;
			video.nameId = StaticDataManager.Instance.uiSongButtonData[i].nameId;
			// Entry 5 becomes song 0. A click later passes this value as the index that drives
			// MoveToPage.
			video.SetMaskModelIndex(i - 5);
			video.addOnBtn.onClick.AddListener(() => {
				onSelectingSong(video, video.maskIndex);
			});

			vZone.songList.Add(video);
		}
		
		songScroll.UpdateElements();
	}

	public void onSelectingMask(VideoAddons obj, int index)
	{
		Debug.Log("onSelectingMask "+ index);
		// Deselects every other item first, so at most one stays selected.
		for (int i = 0; i<vZone.maskList.Count; ++i) {
			if (vZone.maskList[i] != obj) {
				vZone.maskList[i].ToggleSelected(false);
			}
		}
		
		// A scroll onto an item that is already selected does not call ToggleSelected again, so a
		// song is not replayed. A click (index >= 0) always calls it.
		if ((index < 0 && obj.isSelected == false) || index >= 0) {
			obj.ToggleSelected(true);
		}
		
		filterSelectedText.text = obj.displayName;
		
		if (index >= 0) {
			Debug.Log((index + maskIndexOffset));
			// Adds the offset back to turn the list index into the scroll page.
			maskScroll.MoveToPage(index + maskIndexOffset);
		}
		Debug.Log("onSelectingMask "+ obj);
		
	}
	
	public void onSelectingSong(VideoAddons obj, int index)
	{
		Debug.Log("onSelectingSong "+ index);
		for (int i = 0; i<vZone.songList.Count; ++i) {
			if (vZone.songList[i] != obj) {
				vZone.songList[i].ToggleSelected(false);
			}
		}
		if ((index < 0 && obj.isSelected == false) || index >= 0) {
			obj.ToggleSelected(true);
		}
		
		songSelectedText.text = obj.displayName;
		
		if (index >= 0) {
			songScroll.MoveToPage(index + songIndexOffset);
		}
	}
}
