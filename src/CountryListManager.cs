/*
 * Shows a pop-up list with one cloned row per string and passes the clicked row's string to a
 * caller-supplied callback. A row's data index is its sibling index minus one. Closing removes the
 * rows and clears the cached array, so the next show rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryListManager : MonoBehaviour {
    public GameObject objref;
    public Transform contentParent;
    private string[] listData;
    private System.Action<string> callBack;
    private bool hideAfterSelection;

    static string CHILD_TAG = "code_child";

    // Start is called before the first frame update
    void Start() {
    }

    public void ShowSelectionList(string[] data,System.Action<string> callBack,bool hideAfterSelection) {
        
        // Compares array references, not contents, so passing the same array again reuses the
        // existing rows.
        if(listData != data) {
            listData = data;
            createList(data);
        }

        this.callBack = callBack;
        this.hideAfterSelection = hideAfterSelection;

        gameObject.SetActive(true);
    }

    void createList(string[] data) {
        for(int i = 0;i < data.Length;i++) {
            GameObject newItem = Instantiate(objref);
            newItem.SetActive(true);
            newItem.transform.parent = contentParent;
            newItem.transform.localScale = Vector3.one;
            // Offsetting by one leaves child 0 in place; data[0] becomes sibling 1, which
            // onItemClick maps back by subtracting one.
            newItem.transform.SetSiblingIndex(i + 1);
            newItem.GetComponentInChildren<Text>().text = data[i];
        }
    }

    public void onItemClick(Transform item) {
        Debug.Log("onItemClick " + item.GetSiblingIndex() + " " + listData[item.GetSiblingIndex() - 1]);
        if(callBack != null) {
            callBack(listData[item.GetSiblingIndex() - 1]);
        }
        if(hideAfterSelection) {
            onClose();
        }
    }

    public void onClose() {
        listData = null;
        // Stops before index 0, so the first child survives, matching the offset used in
        // createList.
        for(int i = contentParent.childCount - 1;i > 0;i--) {
            DestroyImmediate(contentParent.GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
    }
}
