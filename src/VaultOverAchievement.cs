/*
 * Every 2D trigger entry unlocks the vault-over-checkpoint achievement through the game service
 * manager.
 */
using SA.Common.Pattern;
using UnityEngine;

public class VaultOverAchievement : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		Singleton<UM_GameServiceManager>.Instance.UnlockAchievement(Achievements.VAULT_OVER_CHECKPOINT);
	}
}
