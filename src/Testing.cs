using UnityEngine;

public class Testing : MonoBehaviour
{
	string url = "http://203.0.113.2:8000/upload";

    // Use this for initialization
    void Start() {

        // This is an absolute local path, so the file exists only on a machine with this folder
        // layout.
        string filePath = "E:\\unity_workspace\\InYourFace\\Assets\\_UI\\Textures\\MyVideos_Screen\\delete_btn.png";

        UploadFile(filePath);
	
	}

    private void UploadFile(string fullPath)
    {
        

    }
    

	void UploadResponse(string data){

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
