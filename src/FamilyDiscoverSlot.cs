using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One member of a nommie family in the discovery screen's family tree: its icon and level, shown
/// as a dark silhouette with a question mark while undiscovered, and with a "new" tag for the
/// nommie just discovered.
/// </summary>
public class FamilyDiscoverSlot : MonoBehaviour
{
	private const string DEBUG_LOG_PREFIX = "[FamilyDiscoverSlot] ";

	public enum eFamilyMemberState
	{
		UNDISCOVERED,
		DISCOVERED,
		NEW_DISCOVERY,
	}

	private static readonly Color COLOUR_UNDISCOVERED = new Color(0.0f, 0.0f, 0.0f, 0.6f);

	[SerializeField] private Image _imgIcon = null;
	[SerializeField] private TextMeshProUGUI _txtLevel = null;
	[SerializeField] private GameObject _questionMark = null;
	[SerializeField] private GameObject _newTag = null;

	#region Public_Methods

	public void Initialise(int level, eFamilyMemberState state)
	{
		bool undiscovered = (state == eFamilyMemberState.UNDISCOVERED);

		if (_imgIcon != null)
		{
			if (GameData._pInstance != null)
			{
				_imgIcon.sprite = GameData._pInstance.GetMonsterIconSprite(level);
			}
			_imgIcon.color = undiscovered ? COLOUR_UNDISCOVERED : Color.white;
		}
		if (_txtLevel != null)
		{
			// Levels count from 0 and show from 1.
			_txtLevel.text = (level + 1).ToString();
		}
		if (_questionMark != null)
		{
			_questionMark.SetActive(undiscovered);
		}
		if (_newTag != null)
		{
			_newTag.SetActive(state == eFamilyMemberState.NEW_DISCOVERY);
		}

		Debug.Log(DEBUG_LOG_PREFIX + "Family member level " + (level + 1) + ": " + state);
	}

	#endregion
}
