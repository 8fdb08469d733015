using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One square of the merge board. It holds nothing, one nommie of a level, or a gift (a GiftAdTimer
/// under it marks it so). The "ImgSlot" child shows what the slot holds; ShinePulse makes that image
/// swell and settle once, as the merge reminder asks.
/// </summary>
public class MergeSlot : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[MergeSlot] ";

	private const string IMG_SLOT_NAME = "ImgSlot";

	/// <summary>
	/// Seconds one shine pulse lasts, and how far the slot image swells at its peak.
	/// </summary>
	private const float SHINE_PULSE_TIME = 0.5f;
	private const float SHINE_PULSE_SCALE = 0.2f;

	public enum eMergeSlotState
	{
		EMPTY,
		OCCUPIED,
		GIFT,
	}

	public eMergeSlotState _state = eMergeSlotState.EMPTY;

	/// <summary>
	/// The nommie level held, -1 when the slot holds no nommie.
	/// </summary>
	private int _level = -1;
	public int _pLevel
	{
		get { return _level; }
	}

	private float _shinePulseTime = -1.0f;

	private Transform _imgSlotTransform;
	private Image _imgSlot;

	#region MonoBehaviour

	private void Awake()
	{
		FindImgSlot();

		// A gift timer may already have marked the slot and shown its image.
		if (_state == eMergeSlotState.EMPTY && _imgSlotTransform != null)
		{
			_imgSlotTransform.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (_shinePulseTime < 0.0f)
		{
			return;
		}

		_shinePulseTime += Time.deltaTime;
		float scale = 1.0f;
		if (_shinePulseTime >= SHINE_PULSE_TIME)
		{
			_shinePulseTime = -1.0f;
		}
		else
		{
			// Swells to the peak half way through and back to rest at the end.
			scale += Mathf.Sin(Mathf.PI * (_shinePulseTime / SHINE_PULSE_TIME)) * SHINE_PULSE_SCALE;
		}

		if (_imgSlotTransform != null)
		{
			_imgSlotTransform.localScale = new Vector3(scale, scale, 1.0f);
		}
	}

	#endregion

	#region Public_Methods

	/// <summary>
	/// Puts a nommie of this level in the slot and shows its icon.
	/// </summary>
	public void SetNommie(int level)
	{
		FindImgSlot();

		_level = level;
		_state = eMergeSlotState.OCCUPIED;

		if (_imgSlotTransform != null)
		{
			_imgSlotTransform.gameObject.SetActive(true);
		}
		if (_imgSlot != null && GameData._pInstance != null)
		{
			_imgSlot.sprite = GameData._pInstance.GetMonsterIconSprite(level);
		}

		Debug.Log(DEBUG_LOG_PREFIX + name + " now holds nommie level " + level);
	}

	/// <summary>
	/// Empties the slot and hides its icon.
	/// </summary>
	public void Clear()
	{
		_level = -1;
		_state = eMergeSlotState.EMPTY;

		if (_imgSlotTransform != null)
		{
			_imgSlotTransform.gameObject.SetActive(false);
		}

		Debug.Log(DEBUG_LOG_PREFIX + name + " is empty");
	}

	/// <summary>
	/// One swell of the slot image, restarting if a pulse is already running.
	/// </summary>
	public void ShinePulse()
	{
		_shinePulseTime = 0.0f;

		Debug.Log(DEBUG_LOG_PREFIX + name + " shine pulse (nommie level " + _level + ")");
	}

	#endregion

	#region Private_Methods

	private void FindImgSlot()
	{
		if (_imgSlotTransform != null)
		{
			return;
		}

		_imgSlotTransform = transform.Find(IMG_SLOT_NAME);
		if (_imgSlotTransform != null)
		{
			_imgSlot = _imgSlotTransform.GetComponent<Image>();
		}
	}

	#endregion
}
