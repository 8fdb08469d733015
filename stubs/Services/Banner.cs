// Stand-in for the ZBMS banner service: logs the banner it is asked to show and closes it after its display time of game time.
using System;
using UnityEngine;

namespace ZBMS
{
    public static class Banner
    {
        const string DEBUG_LOG_PREFIX = "[ZBMS.Banner] ";

        /// <summary>
        /// What a banner is about.
        /// </summary>
        public enum Type
        {
            NEWS,
            SALE
        }

        #region Public_Methods

        /// <summary>
        /// Shows the banner on canvas; onClosed runs when it closes, displaySeconds later.
        /// </summary>
        public static void Show(Type type, Canvas canvas, Action onClosed, float displaySeconds = 3f)
        {
            string canvasName = canvas != null ? canvas.name : "(no canvas)";
            Debug.Log(DEBUG_LOG_PREFIX + "Showing banner " + type + " on " + canvasName + " for " + displaySeconds + "s");

            StandInTimer.After(displaySeconds, delegate ()
            {
                Debug.Log(DEBUG_LOG_PREFIX + "Banner " + type + " closed");
                if (onClosed != null)
                    onClosed();
            });
        }

        #endregion
    }
}
