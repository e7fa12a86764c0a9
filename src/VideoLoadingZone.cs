/*
 * Shared store for the mask and song items that VideoLoadingManager builds.
 */
using UnityEngine;
using System.Collections.Generic;

public class VideoLoadingZone : MonoBehaviour {

	public List<VideoAddons> maskList;

	public List<VideoAddons> songList;
}
