/*
 * One leaderboard row with its rank, name and time fields.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
	public TextMeshProUGUI rankSTM;
	public Text nameSTM;
	public TextMeshProUGUI timeSTM;
}
