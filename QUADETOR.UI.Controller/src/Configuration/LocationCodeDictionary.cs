/*
 * Builds a lookup from location code to LocationCode that ignores case, filled once from a list
 * and read-only afterward. Keys are upper-cased both when stored and when looked up, and the first
 * entry wins among codes that differ only in case.
 */
using System;
using System.Collections.Generic;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Configuration
{
    public class LocationCodeDictionary
    {
        #region Variables

        private Dictionary<String, LocationCode> _dict = new Dictionary<String, LocationCode>();

        #endregion

        #region Constructors

        /// <summary>
        /// A null list gives an empty dictionary. Duplicates are skipped rather than throwing, so
        /// for "ab" then "AB" only the first entry is kept. A null Code on any entry throws.
        /// </summary>
        public LocationCodeDictionary(List<LocationCode> locationCodeList)
        {
            if (locationCodeList != null)
            {
                String keyUpper;

                foreach (LocationCode code in locationCodeList)
                {
                    keyUpper = code.Code.ToUpper();
                    if (!_dict.ContainsKey(keyUpper))
                    {
                        _dict.Add(keyUpper, code);
                    }
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for an unknown code; a null codeKey throws because it is upper-cased first.
        /// </summary>
        public String LocationFromCode(String codeKey)
        {
            String result = null;
            String keyUpper = codeKey.ToUpper();
            if (_dict.ContainsKey(keyUpper))
            {
                result = _dict[keyUpper].Location;
            }

            return result;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without affecting the dictionary; the order
        /// follows the dictionary's enumeration.
        /// </summary>
        public List<LocationCode> AllCodes()
        {
            List<LocationCode> result = new List<LocationCode>();
            foreach (LocationCode locCode in _dict.Values)
            {
                result.Add(locCode);
            }

            return result;
        }

        public Boolean IsEmpty()
        {
            Boolean result = true;
            if ((_dict != null) && (_dict.Count > 0))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns the entry count, which is 0 for an empty dictionary.
        /// </summary>
        public Int32 Count
        {
            get
            {
                if ((_dict != null) && (_dict.Count > 0))
                {
                    return _dict.Count;
                }
                return 0;
            }
        }
        #endregion
    }
}
