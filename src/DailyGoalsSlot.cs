/*
 * Shows one goal of the level-complete screen, read from either the daily missions controller or
 * the achievements controller, depending on _isDaily. Setting _pIndex or _pIsDaily each calls
 * Refresh at once, so when both are set, the Refresh run by the last setter is the one that shows
 * the intended goal. Refresh reads the goal's text key, target, count and claim state, then writes
 * whichever UI parts are assigned. OnClaimBtn asks the same controller to claim and then
 * refreshes, so the claim button hides once the claim succeeds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One goal line of the level-complete screen: a daily mission (by type index) or an achievement
/// (by index). Shows the goal's text, its progress as "count/target" and a fill, and a claim button
/// once the goal is complete and unclaimed.
/// </summary>
public class DailyGoalsSlot : MonoBehaviour
{
    private const string DEBUG_LOG_PREFIX = "[DailyGoalsSlot] ";
    private const string COUNT_MARKER = "(X)";

    [SerializeField] private TMP_Text _goalText;
    [SerializeField] private TMP_Text _progressText;
    [SerializeField] private Image _progressFill;
    [SerializeField] private GameObject _claimButtonObj;

    private int _index;
    private bool _isDaily;

    #region Properties

    public int _pIndex
    {
        get { return _index; }
        set
        {
            _index = value;
            Refresh();
        }
    }

    public bool _pIsDaily
    {
        get { return _isDaily; }
        set
        {
            _isDaily = value;
            Refresh();
        }
    }

    #endregion

    #region Public_Methods

    /// <summary>
    /// Writes the goal's text and progress from the controllers.
    /// </summary>
    public void Refresh()
    {
        string textKey = null;
        int target = 0;
        int count = 0;
        bool complete = false;
        bool claimed = false;

        if (_isDaily)
        {
            ControllerDailyMissions controller = ControllerDailyMissions._pInstance;
            // For a daily mission the index is the mission type itself.
            ControllerDailyMissions.eDmType type = (ControllerDailyMissions.eDmType)_index;
            DailyMission mission = controller != null ? controller.GetMission(type) : null;
            if (mission == null)
            {
                // With no controller or no mission, the slot keeps whatever it showed before.
                return;
            }

            textKey = mission._pTextKey;
            target = mission._pTarget;
            // Only the daily count is capped at the target, so 7 of 5 shows as 5/5; the
            // achievement count below is shown as the controller returns it.
            count = Mathf.Min(controller.GetMissionCount(type), target);
            complete = controller.GetMissionComplete(type);
            claimed = controller.GetMissionClaimed(type);
        }
        else
        {
            ControllerAchievements controller = ControllerAchievements._pInstance;
            Achievement achievement = controller != null ? controller.GetAchievement(_index) : null;
            if (achievement == null)
            {
                return;
            }

            textKey = achievement._pTextKey;
            target = achievement._pTarget;
            count = controller.GetAchievementCount(_index);
            complete = controller.GetAchievementComplete(_index);
            claimed = controller.GetAchievementClaimed(_index);
        }

        if (_goalText != null)
        {
            // Without a localisation facade the raw key is shown, and a null text becomes empty
            // before the marker is replaced.
            string text = LocalisationFacade.Instance != null ? LocalisationFacade.Instance.GetString(textKey) : textKey;
            // For example, a text of "Merge (X) nommies" with target 5 becomes "Merge 5 nommies".
            _goalText.text = (text ?? string.Empty).Replace(COUNT_MARKER, target.ToString());
        }

        if (_progressText != null)
        {
            _progressText.text = count + "/" + target;
        }

        if (_progressFill != null)
        {
            // The float cast keeps 3/5 at 0.6 instead of integer division giving 0.
            _progressFill.fillAmount = (float)count / target;
        }

        if (_claimButtonObj != null)
        {
            _claimButtonObj.SetActive(complete && !claimed);
        }
    }

    /// <summary>
    /// Claim button: pays the goal's coins once it is complete.
    /// </summary>
    public void OnClaimBtn()
    {
        bool claimed;
        if (_isDaily)
        {
            // A missing controller counts as nothing claimed.
            claimed = ControllerDailyMissions._pInstance != null && ControllerDailyMissions._pInstance.ClaimMission((ControllerDailyMissions.eDmType)_index);
        }
        else
        {
            claimed = ControllerAchievements._pInstance != null && ControllerAchievements._pInstance.ClaimAchievement(_index);
        }

        if (!claimed)
        {
            Debug.Log(DEBUG_LOG_PREFIX + "Nothing to claim for " + (_isDaily ? "mission " : "achievement ") + _index);
        }

        Refresh();
    }

    #endregion
}
