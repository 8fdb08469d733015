/*
 * Plays the assigned particle system on request, doing nothing when none is set.
 */
using UnityEngine;

public class TriggerPFX : MonoBehaviour 
{

	public ParticleSystem PFXToTrigger;
	
	public void TriggerThisPFX()
	{
		if(PFXToTrigger != null)
			PFXToTrigger.Play();
	}
}
