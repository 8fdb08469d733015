using System;
using UnityEngine;

/// <summary>
/// One tutorial module, run by ControllerFtue: it loads its saved progress once at start, is asked
/// every frame whether it should start (UpdateShouldStart, _pShouldStart), is started and updated
/// while it runs (OnStartMod, Update) and finished when _pModFinished holds (OnFinishMod). _stage is
/// the tutorial stage it runs, from the data.
/// </summary>
[Serializable]
public abstract class FtueModBase
{
	[SerializeField] private ControllerFtue.eFtueStage _stage = ControllerFtue.eFtueStage.NONE;

	/// <summary>
	/// True from OnStartMod until OnFinishMod.
	/// </summary>
	protected bool _active;

	public ControllerFtue.eFtueStage _pStage
	{
		get { return _stage; }
	}

	#region Properties

	public abstract bool _pModFinished { get; }

	public abstract bool _pShouldStart { get; }

	#endregion

	#region Module_Management

	/// <summary>
	/// Called once by the controller at start, before any other call.
	/// </summary>
	public void Initialise()
	{
		_active = false;
		LoadProgress();
	}

	public virtual void OnStartMod()
	{
		_active = true;
	}

	public virtual void OnFinishMod()
	{
		_active = false;
	}

	public abstract void ForceComplete();

	public abstract void UpdateShouldStart();

	/// <summary>
	/// The running module's frame; the base has nothing of its own to do each frame.
	/// </summary>
	public virtual void Update()
	{
	}

	#endregion

	#region Save_And_Load

	public abstract void SaveProgress(bool savePrefs = false);

	protected abstract void LoadProgress();

	protected abstract void DeleteProgress();

	#endregion

	#region Helpers

	/// <summary>
	/// The HUD element the tutorial points at for a hook, null when there is none.
	/// </summary>
	protected RectTransform LookUpHook(ControllerFtue.eScreenHook hook)
	{
		if (ControllerFtue._pInstance == null)
		{
			return null;
		}
		return ControllerFtue._pInstance.LookUpScreenHook(hook);
	}

	#endregion
}
