using UnityEngine;


/// <summary>
/// Holds only Inspector settings for idle timing; it adds no behaviour.
/// </summary>
public class EnemyAI_EX : Enemy {

////////////////////////////////////////////////////////////////////////////////////////////////////////////

	[HeaderAttribute("[ Idle ]")]
	public float MinDelayBeforeIdle = 3;	// Минимальное время перед сном (секунды)
	public float MaxDelayBeforeIdle = 9;	// Максимальное время перед сном (в секундах)
	public float MinIdleDuration = 2f;		// Минимальное время сна
	public float MaxIdleDuration = 4f;		// Максимальное время сна
}
