using UnityEngine;

// Marks the footer button of the leaderboards panel; it has no behaviour of its own on PC.
public class LeaderboardButton_CS : MonoBehaviour
{
}
