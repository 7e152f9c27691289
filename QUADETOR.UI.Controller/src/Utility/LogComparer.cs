/*
 * Orders EmployeeLog objects by their LogDate, either ascending or reversed, so log lists can be
 * sorted and binary-searched by date.
 */
using System;
using System.Collections.Generic;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Utility
{
    // Compares logs by log date in the requested sort direction.
    internal class LogComparer : IComparer<EmployeeLog>
    {
        public enum SortDirection { Ascending, Descending }

        private SortDirection _sortDirection;

        public LogComparer(SortDirection direction)
        {
            _sortDirection = direction;
        }

        public int Compare(EmployeeLog a, EmployeeLog b)
        {
            int result;

            // Compares full DateTime values, so two logs dated the same day with different times
            // of day are not equal.
            result = a.LogDate.CompareTo(b.LogDate);

            if(_sortDirection == SortDirection.Descending)
            {
                // Negating reverses the order while equal dates still compare as 0.
                result = -1 * result;
            }

            return result;
        }
    }
}
