/*
 * Represents an address split into city, state, postal code, street, county and country, built
 * either field by field or by parsing one free-text location string. Every field starts as an
 * empty string. LocationString and IsEmpty treat null and empty alike, so setting a property to
 * null reads the same as never setting it.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class DecodedLocation : ProxyBase
    {
        /// <summary>
        /// Null or empty input returns an all-empty instance. A comma after the first character
        /// splits the text into city and state and drops any later parts, so "Austin, TX, USA"
        /// gives City Austin and State TX. Without such a comma, the whole untrimmed text becomes
        /// PostalCode, including text that starts with a comma.
        /// </summary>
        public static DecodedLocation FromLocation(string locationString)
        {
            DecodedLocation loc = new DecodedLocation();
            if (!string.IsNullOrEmpty(locationString))
            {
                // could be of the form city, state
                if (locationString.IndexOf(',') > 0)
                {
                    string[] parts = locationString.Split(',');
                    loc.City = parts[0].Trim();
                    loc.State = parts[1].Trim();
                }
                else
                {
                    loc.PostalCode = locationString;
                }
            }
            return loc;
        }

        public DecodedLocation()
        {
        }

        public DecodedLocation(string city, string state, string postalCode,
            string street, string county, string country)
        {
            _city = city;
            _state = state;
            _postalCode = postalCode;
            _street = street;
            _county = county;
            _country = country;
        }

        private string _city = "";
        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        private string _state = "";
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        private string _postalCode = "";
        public string PostalCode
        {
            get { return _postalCode; }
            set { _postalCode = value; }
        }

        private string _street = "";
        public string Street
        {
            get { return _street; }
            set { _street = value; }
        }

        private string _county = "";
        public string County
        {
            get { return _county; }
            set { _county = value; }
        }

        private string _country = "";
        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        /// <summary>
        /// Returns city,state if available or postal code
        /// </summary>
        /// <returns></returns>
        public string LocationString()
        {
            // City and state are used only as a pair. If either is missing it falls back to
            // PostalCode, so City Austin with PostalCode 12345 yields 12345.
            if (!string.IsNullOrEmpty(City) && !string.IsNullOrEmpty(State))
            {
                return City + ", " + State;
            }
            else if (!string.IsNullOrEmpty(PostalCode))
            {
                return PostalCode;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Street, County and Country count here even though LocationString never shows them, so an
        /// instance can be non-empty yet still print as an empty string.
        /// </summary>
        public bool IsEmpty()
        {
            return (string.IsNullOrEmpty(City) &&
                string.IsNullOrEmpty(State) &&
                string.IsNullOrEmpty(PostalCode) &&
                string.IsNullOrEmpty(Street) &&
                string.IsNullOrEmpty(County) &&
                string.IsNullOrEmpty(Country));
        }
    }
}
