using UnityEngine;

public class TreasureChestAnimEvents : MonoBehaviour
{
	/// <summary>
	/// Animation events can only call methods on a component attached to the animated object, so
	/// this forwards to the static controller.
	/// </summary>
	void OnDroppedToGround()
	{
		// auto-called by anim event
		TreasureChestController.OnDroppedToGround();
	}
}
