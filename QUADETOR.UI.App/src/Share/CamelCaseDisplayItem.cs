/*
 * Wraps a value for combo-box display and derives a readable name from its ToString text by
 * inserting a space at each camel-case word boundary. The name is computed on first read and
 * cached, and assigning Name replaces it.
 */
using System.Text.RegularExpressions;

namespace QUADETOR.UI.App.Share
{
    /// <summary>
    /// For use with combo boxes to display camel case text
    /// </summary>
    /// <typeparam name="T">The type of value to display</typeparam>
    public class CamelCaseDisplayItem<T>
    {
        /// <summary>
        /// The lookahead does not consume, so "$1 " adds a space after the matched letter:
        /// "ReadWriteMode" becomes "Read Write Mode", and "HTTPServer" becomes "HTTP Server".
        /// </summary>
        private const string camelCaseRegex = "([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))";
        private const string spaceDelimiter = "$1 ";
        private const string tabDelimiter = "$1\t";

        #region Constructors


        /// <summary>
        /// A value must always be supplied.
        /// </summary>
        private CamelCaseDisplayItem() { }

        public CamelCaseDisplayItem(T val)
        {
            Value = val;
        }


        #endregion


        #region Public Properties


        public T Value { get; set; }


        private string _name;
        public string Name
        {
            get
            {
                // Null or empty triggers a fresh split, so assigning "" restores the derived name;
                // Value must be non-null by then.
                if (string.IsNullOrEmpty(_name))
                {
                    _name = CamelCaseSplit(Value.ToString());
                }
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        private string CamelCaseSplit(string s)
        {
            string camel = Regex.Replace(s, camelCaseRegex, spaceDelimiter);
            return camel;
        }

        #endregion
    }
}
