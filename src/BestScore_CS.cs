using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows "BEST n" and raises it live while the score climbs past the stored best.
/// </summary>
public class BestScore_CS : MonoBehaviour {
    private Text bestScoreText;
    private int bestScore;

    void Awake() {
        bestScoreText = GetComponent<Text>();
    }

    /// <summary>
    /// Subscribes in OnEnable and unsubscribes in OnDisable, so turning the object off and on again
    /// keeps one set of handlers.
    /// </summary>
    void OnEnable() {
        GameController_CS.Instance.OnScoreUpdate += UpdateBestScore;
        GameController_CS.Instance.OnDeath += SetBestScore;
        GameController_CS.Instance.OnRestart += SetBestScore;
    }

    // Use this for initialization
    void Start() {

        SetBestScore();
    }

    /// <summary>
    /// Reloads the stored best on death and restart, which drops any value raised live that was not
    /// saved.
    /// </summary>
    void SetBestScore() {
        bestScore = GameController_CS.Instance.GetBestScore();
        bestScoreText.text = "BEST " + bestScore;
    }

    void UpdateBestScore(int score) {
        if (score > bestScore) {
            bestScore = score;
            bestScoreText.text = "BEST " + bestScore;
        }
    }

    void OnDisable() {
        GameController_CS.Instance.OnScoreUpdate -= UpdateBestScore;
        GameController_CS.Instance.OnDeath -= SetBestScore;
        GameController_CS.Instance.OnRestart -= SetBestScore;
    }
}
