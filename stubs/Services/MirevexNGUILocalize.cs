// Stand-in for the maker's MirevexNGUILocalize label component: writes the localised text of its key (plus a suffix) to the text on its object.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenmetor.DataManagement
{
    public class MirevexNGUILocalize : MonoBehaviour
    {
        const string DEBUG_LOG_PREFIX = "[MirevexNGUILocalize] ";

        public string key;

        #region Public_Methods

        public void AssignTextFromKey(string suffix)
        {
            string text = LocalisationFacade.Instance.GetString(key) + suffix;

            TMP_Text tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = text;
            }
            else
            {
                Text uiText = GetComponent<Text>();
                if (uiText == null)
                {
                    Debug.LogWarning(DEBUG_LOG_PREFIX + name + " has no text to show \"" + text + "\"");
                    return;
                }
                uiText.text = text;
            }

            Debug.Log(DEBUG_LOG_PREFIX + name + " shows \"" + text + "\"");
        }

        #endregion
    }
}
