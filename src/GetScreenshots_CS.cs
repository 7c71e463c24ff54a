/*
 * A MonoBehaviour with two private integer fields and empty Start and Update methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GetScreenshots_CS : MonoBehaviour {

	private int counter = 0;
	private int size = 10;

	void Start() {
	}

	void Update() {

	}
}
