/*
 * Orders User objects by Credentials.Username using the culture-sensitive String.CompareTo. A null
 * username in the first argument throws NullReferenceException.
 */
using System;
using System.Collections.Generic;

using QUADETOR.UI.Controller.Share;

namespace QUADETOR.UI.Controller.Utility
{
    class UserComparer : System.Collections.Generic.IComparer<User>
    {
        public int Compare(User a, User b)
        {
            // Order is determined by user name
            string x = a.Credentials.Username;
            string y = b.Credentials.Username;
            return x.CompareTo(y);
        }
    }
}
