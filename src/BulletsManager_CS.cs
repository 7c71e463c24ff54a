using UnityEngine;
using DG.Tweening;

public class BulletsManager_CS : MonoBehaviour {

    public float timeForScale = .2f;

    // Use this for initialization
    void Start () {

        // Bullets start at 30% size and grow to full size in timeForScale seconds.
        this.transform.localScale = new Vector3(.3f, .3f, 1f);
        transform.DOScale(new Vector3(1, 1, 1), timeForScale).SetEase(Ease.Linear);
        

    }

    // Update is called once per frame
    void Update () {
		
	}
}
