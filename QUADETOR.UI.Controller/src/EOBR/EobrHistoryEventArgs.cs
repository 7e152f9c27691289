/*
 * Carries a list of StatusRecord entries together with a flag telling whether a failure occurred.
 * The constructor sets only the list, and both values can be replaced later through their setters.
 */
using System.Collections.Generic;
using QUADETOR.EOBR;

namespace QUADETOR.UI.Controller.EOBR
{
    public class EobrHistoryEventArgs
    {
        private List<StatusRecord> _historyList;
        /// <summary>
        /// Starts as false, because the constructor never assigns it.
        /// </summary>
        private bool _hasFailureOccurred;

        public EobrHistoryEventArgs(List<StatusRecord> historyList)
        {
            _historyList = historyList;
        }

        public List<StatusRecord> HistoryList
        {
            get
            {
                return _historyList;
            }

            set
            {
                _historyList = value;
            }
        }

        public bool HasFailureOccurred
        {
            get
            {
                return _hasFailureOccurred;
            }

            set
            {
                _hasFailureOccurred = value;
            }
        }
    }
}
