/*
 * Lists video cells for two tabs: the user's own recordings from DataManager and top videos
 * fetched from ServerConnector. onTabSelected swaps the tab sprites, loads the data and calls
 * CreateVideoItems. That method reuses the existing children of the scroll content first, then
 * clones the prefab for the rest, or shows a message when there is nothing to list. The closed
 * flag makes OnEnable reload the tab only when the panel reopens after a close. Cells call
 * ChildItemDeleted to reload after a delete.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class VideoPanelUI : MonoBehaviour {

	public GameObject videoToSharePrefab;
	
	private List<VideoData> videoData;
	
	public GameObject scrollViewContentRef;
	
	/// <summary>
	/// Passed as the count to GetMyVideos, starting from 0.
	/// </summary>
	public static int MAX_MY_VIDEOS = 10;
	
	public string selectedTab;
	
	public Button myVideoButton;
	
	public Button topVideoButton;
	
	public Text message;
	
	public Sprite mySelected;
	
	public Sprite topSelected;
	
	public Sprite myDefault; 

	public Sprite topDefault;

	
	void Awake()
	{
		if (scrollViewContentRef == null) {
			Debug.LogError("please set the scroll view content reference in this script");
		}
			
		if (videoToSharePrefab == null) {
			Debug.LogError("please set the prefab for video sharing element in this script");
		}
		counter = 0;

		// Makes the first OnEnable load the user's own videos.
		selectedTab = "my";
	}

	void Start()
	{
	}

	void HideAllItems()
	{
		foreach (Transform item in scrollViewContentRef.transform) {
			item.gameObject.SetActive(false);
		}
	}

	string shareLink;

	public void onTabSelected(string tab)
	{
		selectedTab = tab;
		myVideoButton.gameObject.GetComponent<Image>().sprite = myDefault;
		topVideoButton.gameObject.GetComponent<Image>().sprite = topDefault;
		HideAllItems();
		Debug.Log("onTabSelected " + tab);
		// Cleared so that for "top" the CreateVideoItems call below sees no data and shows the
		// empty message until the callback fills the list.
		videoData = null;
		switch (tab) {
		case "my" : 
			myVideoButton.gameObject.GetComponent<Image>().sprite = mySelected;
			videoData = DataManager.Instance.GetMyVideos (0, MAX_MY_VIDEOS);			
			break;
			
		case "top" :
			topVideoButton.gameObject.GetComponent<Image>().sprite = topSelected;
			UIManager.Instance.ShowLoader("Fetching videos");
			// The callback runs later and calls CreateVideoItems again with the fetched list; on
			// error, null data or another tab selected meanwhile the loader is only hidden.
			ServerConnector.Instance.GetTopVideos(delegate(List<CloudFileData> data) {
				// Drops the result if the user switched tabs while the request was pending.
				if (data != null && selectedTab.Equals("top")) {
					List<VideoData> topVideos = new List<VideoData>();
					for (int i = 0; i < data.Count; i ++) {
						VideoData video = new VideoData();
						video.title = data[i].name;
						video.cloudPath = data[i].videoUrl;
						shareLink = data[i].videoUrl;
						video.thumbPath = data[i].CloudPreviewUrl;
						video.sharelableLink	= data[i].sharableUrl;
						video.uid = data [i].videoId + "";
						video.uploadedOn = data[i].uploadedOn;
						video.audioName = data[i].audioName;
						video.isOnCloud = true;
						video.videoType = VideoData.VIDEO_TYPE_TOP_PICK;
						topVideos.Add(video);						
					}
			
					videoData = topVideos;
					CreateVideoItems();
				}
				UIManager.Instance.HideLoader();
			}, delegate(string err) {
				UIManager.Instance.HideLoader();
			});
			break;
		}
		// Runs for every tab. For "top" it runs before the fetch returns.
		CreateVideoItems();
	}

	void CreateVideoItems()
	{
		HideAllItems();
		if (videoData != null && videoData.Count > 0) {
			message.gameObject.SetActive(false);
			int itemIndex = 0;
			// Reuses children in order, up to the number of videos. With 4 children and 6 videos,
			// 4 children are reused and the loop below creates 2 new cells at sibling indices 5
			// and 6.
			foreach (Transform item in scrollViewContentRef.transform) {
				item.gameObject.SetActive(true);
				VideoSharingCell cell = item.gameObject.GetComponent<VideoSharingCell>();
				Debug.Log(shareLink);
				cell.gameObject.GetComponentInChildren<SharingVideo>().sharedLink = videoData[itemIndex].localPath;

				cell.initWithData(videoData[itemIndex]);
			
				itemIndex++;
				if (itemIndex >= videoData.Count) {
					break;
				}
			}
			for (int i = itemIndex; i<videoData.Count; ++i) {
			counter ++;
			CreateVideoItem(videoData[i], i);   
	
			}
		} else {
			message.gameObject.SetActive(true);
			if(selectedTab.Equals("my"))
				message.text = "No videos recorded yet.";
			else
				message.text = "No videos to show.";
		}
	}

	private void CreateVideoItem(VideoData data, int index)
	{
		if (data != null) {
			GameObject o = Object.Instantiate(videoToSharePrefab);
			VideoSharingCell cell = o.GetComponent<VideoSharingCell>();
			cell.initWithData(data);
			o.GetComponentInChildren<SharingVideo>().sharedLink = data.localPath;
			cell.myParent = this;
			o.transform.SetParent(scrollViewContentRef.transform, false);
			o.transform.localScale = Vector3.one;
			o.SetActive(true);
			// The index + 1 slot places the new cell after the cells already in the content.
			o.transform.SetSiblingIndex(index + 1);
		}
	}

	private void InitCellWithData(VideoSharingCell cell, VideoData data)
	{
	}

	public void OnButtonClick(string type)
	{
		switch (type) {
		case "close" :
			// Marks the panel closed so the next OnEnable reloads the tab.
			closed = true;
			this.gameObject.SetActive (false);
			UIManager.Instance.toggleMainUI (true, this.gameObject);
			UIManager.Instance.OnMainFocusChange(true);
			break;
			
		case "top" : 
			onTabSelected("top");
			break;
			
		case "mine" :
			onTabSelected("my");
			break;
		}
	}
	
	public void OnItemShareClick(int itemIndex, bool isTop)
	{
	}

	public GameObject text;

	int counter;
	/// <summary>
	/// Starts true so the first enable loads the list.
	/// </summary>
	private bool closed = true;

	void OnEnable()
	{
		if(closed)
			onTabSelected (selectedTab);

		closed = false;
	}
	public void ChildItemDeleted()
	{
		onTabSelected (selectedTab);

	}
}
