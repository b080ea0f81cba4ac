/*
 * Keeps its combat target registered with the battle system while enabled and restores its health
 * on each enable. A crash signs the target off and fires the looping's exit with the player car's
 * first collider.
 */
using UnityEngine;

public class LoopLever : MonoBehaviour {

	public CombatTarget combatTarget;
	public Looping looping;

	void Start () {
		combatTarget.OnCrashEvent += (source) =>
		{
			Game.battleSystem.SignoffTarget(combatTarget);
			looping.ExitTriggered(Game.singleton.playerCar.colliders[0]);
		};
	}

	void OnEnable()
	{
		combatTarget.RestoreHealth();
		Game.battleSystem.RegisterTarget(combatTarget);
	}

	void OnDisable()
	{
		Game.battleSystem.SignoffTarget(combatTarget);
	}

}
