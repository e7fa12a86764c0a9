/*
 * One row in VideoPanelUI's list. It shows the title, buttons and thumbnail for a VideoData and
 * offers preview, share, upload and delete. initWithData may run before or after Start; isStarted
 * makes refreshData run either immediately or at Start, and the NetworkTransferIndicator's
 * completion callback runs it again. Thumbnails load from disk right away or from a URL in a
 * coroutine, and are skipped when a reused cell gets data with the same thumbnail path. A missing
 * local file leads to an offer to delete the entry through the same confirmation path as the
 * delete button.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class VideoSharingCell : MonoBehaviour
{
	public Text title;
	
	public Text videoName;
	
	public GameObject shareButton;
	
	public GameObject deleteButton;
	
	public GameObject uploadButton;
	
	public RawImage thumbnail;
	
	public VideoData myData;
	
	public Image bgColor;
	
	public VideoPanelUI myParent;
	
	private bool isStarted;

	public string videoLink; 
	
	private bool reloadThumbnail = true;

	void Start()
	{
		isStarted = true;
		refreshData();
	}
	
	void Awake()
	{
		// Overwrites any inspector value with the Image on this object.
		bgColor = gameObject.GetComponent<Image>();
	}
	
	public void onShareBtnClick()
	{
		UIManager.Instance.showVideoSharingScreen(myData);
	}
	
	public void onDeleteBtnClick()
	{
		UIManager.Instance.ShowConfirmPopUp("Are you sure you want to delete this video?", string.Empty, DeleteConfirm);
	}
	
	/// <summary>
	/// Acts only on the YES answer. On success the cell is destroyed immediately and the parent
	/// reloads the tab, which rebuilds the cells.
	/// </summary>
	void DeleteConfirm(string ans)
	{
		if (ans.Equals(PopupUI.YES_CALL_BACK)) {
			bool success = DataManager.Instance.deleteVideo(myData);
			if (success) {
				DestroyImmediate(gameObject);
			} else {
				Debug.LogError("unable to delete " + myData);
			}
			if(success && myParent != null){
				myParent.ChildItemDeleted();
			}
		}
	}
	
	public void onUploadClick()
	{
		if (checkFileExistence()) {
			DataManager.Instance.uploadVideo(myData);
		}
	}
	
	public void onCellClick()
	{
		startVideoPreview();
	}
	
	public bool initWithData(VideoData data)
	{
	
		reloadThumbnail = true;
		// When the previous data has the same thumbnail path, the current texture is kept and not
		// loaded again.
		if (myData != null && myData.ThumbNailAbsolutePath.Equals(data.ThumbNailAbsolutePath)) {
			reloadThumbnail = false;
		}
		
		myData = data;
		
		// Uses the indicator on the same GameObject, so that a finished transfer refreshes this
		// cell.
		myData.Indicator = GetComponent<NetworkTransferIndicator>();
		myData.Indicator.completeCallBack = refreshData;

		if (reloadThumbnail) {
			// Cleared so the old picture does not stay visible while the new one loads.
			thumbnail.texture = null;
		}
		if (isStarted) {
			refreshData();
		}
		return true;
	}
	
	private void refreshData()
	{

		if(myData != null){
		
			if (title != null) {
				title.text = myData.title;
			}
			
			if (videoName != null) {
				videoName.text = myData.title;
			}
			
			// Only the user's own videos show the share and delete buttons; every other type hides
			// both.
			if(myData.videoType == VideoData.VIDEO_TYPE_MY){
				if (shareButton != null) {
					shareButton.SetActive(true);
				}
				else if (uploadButton != null) {
				}
				if (deleteButton != null) {
					deleteButton.SetActive(true);
				}
			}else{
				if(shareButton != null){
					shareButton.SetActive(false);
				}
				if(deleteButton != null){
					deleteButton.SetActive(false);
				}
			}

			if (bgColor != null) {
				bgColor.color = VideoData.getColorBasedOnVideoType(myData.videoType);
			}
			
			if (reloadThumbnail) {
				if (thumbnail != null && !string.IsNullOrEmpty(myData.ThumbNailAbsolutePath)) {
					// A return of 1 means a download coroutine was started. The coroutine yields
					// before it sets the texture, so this null assignment happens first.
					if (loadThumbnailAsync(myData.ThumbNailAbsolutePath, null, thumbnail) == 1) {
						thumbnail.texture = null;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns 0 on failure, 1 when a URL download has started, and 2 when the image loaded from
	/// disk. Any path containing "http" is treated as a URL.
	/// </summary>
	private int loadThumbnailAsync(string path, Image dest, RawImage destI)
	{
		Debug.Log("loadThumbnailAsync " + path);
	
		if (path.Contains("http")) {

			downloadImageFromUrl(destI, path);

		} else {
			if (!File.Exists(path)) {
				Debug.LogError("thumbnail file could not be found at " + path);
				return 0;
			}

			Texture2D texture = new Texture2D(2, 2);
			Texture2D loadedTexture = IMG2Sprite.LoadTexture(path, texture);

			if (loadedTexture == null) {
				Debug.LogError("error loading texture from " + path);
				return 0;
			}

			destI.texture = loadedTexture;

			if (null == destI.mainTexture) {
				Debug.LogError("error loading texture from " + path);
				return 0;
			}
			Debug.Log("successfully loaded thumbnaiil from " + path);
			return 2;
		}
	
		return 1;
	}
	public void downloadImageFromUrl(RawImage image, string url)
	{
		StartCoroutine(downloadImage(image,url));
	}
	YieldInstruction waitOne = new WaitForSeconds(0f);
	/// <summary>
	/// Waits one yield, then waits for the request to finish. On error the texture is left
	/// unchanged.
	/// </summary>
	IEnumerator downloadImage(RawImage image, string url){
		yield return waitOne;
		WWW www = new WWW(url);
		yield return www;		
		if(string.IsNullOrEmpty(www.error))
			image.texture = www.texture;
		www.Dispose();
	}
	
	/// <summary>
	/// Builds a texture of the size given in specs and a sprite that covers all of it.
	/// </summary>
	IEnumerator loadThumbnail(string path, Image dest, Vector2 specs)
	{
		WWW www = new WWW(path);
		while (!www.isDone) {
			yield return www;
		}
		Texture2D imgText = new Texture2D((int) specs.x, (int) specs.y);
		www.LoadImageIntoTexture(imgText);
		dest.sprite = Sprite.Create(imgText, new Rect(0, 0, specs.x, specs.y), Vector2.zero);
	}
	
	private void startVideoPreview()
	{
		if (myData != null) {
			// A local path plays the file with the audio clip found by its name id. Without one,
			// the video streams from cloudPath.
			if (!string.IsNullOrEmpty(myData.localPath)) { 
				if (checkFileExistence()) {
					VideoManager.Instance.PlayVideo(myData.localPath, StaticDataManager.Instance.GetClipByNameId(myData.audioName), false,myData.uid);
				}
			} else {
				VideoManager.Instance.PlayVideo(myData.cloudPath, null, true,null);
			}
		} else {
			Debug.LogError("video path is not specified");
		}
	}
	
	/// <summary>
	/// Returns false when there is no data or no local path, or when the file is missing. A missing
	/// file also prompts the user to remove the entry.
	/// </summary>
	private bool checkFileExistence()
	{
		//return true if file exists.
		if (myData != null) {
			if (!string.IsNullOrEmpty(myData.localPath)) {
				if (!File.Exists(myData.localPath)) {
					Debug.LogError("video file could not be found at " + myData.localPath);
					UIManager.Instance.ShowConfirmPopUp("This video have been removed from your device. You want to remove from my videos?", string.Empty, DeleteConfirm);
				} else {
					return true;
				}
			}
		}
		return false;
	}
}
