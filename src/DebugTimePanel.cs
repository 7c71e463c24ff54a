/*
 * Debug panel that moves the server date by stored day, hour and minute offsets. Each change is
 * saved to prefs under its own key and then calls DeprecateDate. The panel starts hidden, opens
 * with the Menu key, and shows the current server time every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTimePanel : MonoBehaviour {
	private CanvasGroup _canvas;

    [SerializeField] private Text todayText;

    private GetServerDate_CS ServerDate { get { return GameController_CS.Instance.serverDate; } }

	private void Awake() {
		_canvas = GetComponent<CanvasGroup>();
		_canvas.DeactivateCanvas();		
	}

	private void Start() {

	}

	public void ShowDebug() {
		_canvas.ActivateCanvas();
	}

	public void HideDebug() {
		_canvas.DeactivateCanvas();
	}

	public void AddDay() {
		ServerDate.debugDays++;
		MyPlayerPrefs_CS.SetInt("DebugDay", ServerDate.debugDays);
		// Called after each change, so the date reflects the new offsets.
		ServerDate.DeprecateDate();
	}

	public void AddHours() {
		ServerDate.debugHours++;
		MyPlayerPrefs_CS.SetInt("DebugHours", ServerDate.debugHours);
		ServerDate.DeprecateDate();
	}

	public void AddMinutes() {
		ServerDate.debugMinutes++;
		MyPlayerPrefs_CS.SetInt("DebugMinutes", ServerDate.debugMinutes);
		ServerDate.DeprecateDate();
	}

	public void Add18Minutes() {
		ServerDate.debugMinutes += 18;
		MyPlayerPrefs_CS.SetInt("DebugMinutes", ServerDate.debugMinutes);
		ServerDate.DeprecateDate();
	}

	/// <summary>
	/// Resets all three offsets and deletes their prefs keys, going back to the plain server date.
	/// </summary>
	public void Clear() {
		ServerDate.debugDays = 0;
		ServerDate.debugHours = 0;
		ServerDate.debugMinutes = 0;
		MyPlayerPrefs_CS.DeleteKey("DebugDay");
		MyPlayerPrefs_CS.DeleteKey("DebugHours");
		MyPlayerPrefs_CS.DeleteKey("DebugMinutes");
		ServerDate.DeprecateDate();
	}

	private void Update() {
        if (Input.GetKeyDown(KeyCode.Menu))
            _canvas.ActivateCanvas();

        UpdateDate();
    }

    void UpdateDate()
    {
        todayText.text = ServerDate.TodayUTC.ToString();
    }

    void OnDestroy() {
	}
}
