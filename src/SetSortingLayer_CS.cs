using UnityEngine;

[ExecuteInEditMode]
public class SetSortingLayer_CS : MonoBehaviour {

	public int sortOrder;
	public bool refresh;
	public string sortingLayerName = "Default";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Acts once per tick of the Inspector toggle, then resets it.
		if (refresh) {

			refresh = false;
            this.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            this.GetComponent<Renderer>().sortingOrder = sortOrder;
		}
	}
	
}
