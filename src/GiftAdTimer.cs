/*
 * Shows a radial fill timer on a merge slot. StartTimer activates the object, then Update waits
 * out a drop delay, grows the timer in while filling it over the remaining time, and finally
 * shrinks it away and stops. Enabling the object also marks the parent slot as holding a gift.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftAdTimer : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX		= "[GiftAdTimer] ";

	private const string CANVAS_LAYER_NAME		= "UI Infront";

	[SerializeField]	private Canvas		_canvas;
	[SerializeField]	private RectTransform	_timerRect;
	[SerializeField]	private Image			_fill;

	private	float	_endTime;
	private	float	_timer;
	private	float	_dropTime;
	private	bool	_isRunning;

	private	MergeSlot	parent_slot;

	private GameObject	imgSlot;

	private void Awake()
	{
		if (_canvas != null)
		{
			_canvas.sortingLayerName = CANVAS_LAYER_NAME;
		}

		if (_timerRect != null)
		{
			_timerRect.localScale = Vector3.zero;
		}

		_endTime	= 0.0f;
		_timer		= 0.0f;

		// If the parent has no MergeSlot, parent_slot stays null and OnEnable skips the slot
		// update.
		parent_slot = base.transform.parent.GetComponent<MergeSlot> ();
	}

	private void OnEnable()
	{
		if (parent_slot) {
			parent_slot._state = MergeSlot.eMergeSlotState.GIFT;
			parent_slot.transform.Find ("ImgSlot").gameObject.SetActive (true);
			Debug.Log ("DEV:" + parent_slot.name);
		}
	}

	private void Update()
	{
		if (_isRunning == false)
		{
			return;
		}

		if (_dropTime > 0.0f)
		{
			_dropTime -= Time.deltaTime;

			return;
		}

		if(_timer < _endTime)
		{
			if (_timerRect != null)
			{
				_timerRect.localScale = Vector3.Lerp(_timerRect.localScale, Vector3.one, Time.deltaTime * 4.0f);
			}

			// During the timed-gift tutorial stage the fill is paused, though the timer still
			// grows in.
			if (ControllerFtue._pFtueStage != ControllerFtue.eFtueStage.TIMED_GIFT)
			{
				_timer += Time.deltaTime;

				// Update visuals
				_fill.fillAmount = _timer / _endTime;
			}
		}
		else
		{
			if (_timerRect != null)
			{
				_timerRect.localScale = Vector3.Lerp(_timerRect.localScale, Vector3.zero, Time.deltaTime * 4.0f);

				if (MathProject.Approximately(_timerRect.localScale.x, 0.0f) == true)
				{
					_isRunning = false;
				}
			}
		}
	}

	private void OnDisable()
	{
	}

	private void OnDestroy()
	{
	}

	public void StartTimer(float endTime, float dropTime)
	{
		this.gameObject.SetActive(true);

		_fill.fillAmount = 0.0f;

		_dropTime		= dropTime;

		_timer			= 0.0f;
		// The endTime passed in includes the drop delay. For example, endTime 10 with dropTime 2
		// waits 2 s and then fills over 8 s.
		_endTime		= endTime - dropTime;
	
		_isRunning		= true;
	}

	public void ForceEnd()
	{
		// If the timer is running, the next Update after the drop delay goes straight to the
		// shrink-out phase.
		_timer = _endTime;
	}
}
