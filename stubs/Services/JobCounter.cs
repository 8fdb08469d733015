// Stand-in for the maker's MirevexEngine.JobCounter: counts open jobs and calls back when the count returns to zero.
using System;
using UnityEngine;

namespace MirevexEngine
{
    public class JobCounter
    {
        const string DEBUG_LOG_PREFIX = "[JobCounter] ";

        readonly Action _onAllJobsDone;
        int _jobCount;

        public bool _pHasJobs { get { return _jobCount > 0; } }

        public JobCounter(Action onAllJobsDone)
        {
            _onAllJobsDone = onAllJobsDone;
        }

        #region Public_Methods

        public void BeginJob()
        {
            _jobCount++;
        }

        /// <summary>
        /// Closes one job; the callback runs when the last open job closes.
        /// </summary>
        public void EndJob()
        {
            if (_jobCount <= 0)
            {
                Debug.LogError(DEBUG_LOG_PREFIX + "EndJob called with no open job");
                return;
            }

            _jobCount--;

            if (_jobCount == 0 && _onAllJobsDone != null)
                _onAllJobsDone();
        }

        #endregion
    }
}
