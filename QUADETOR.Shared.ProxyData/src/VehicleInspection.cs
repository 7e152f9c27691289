namespace QUADETOR.Shared.ProxyData
{
    using System.Collections.Generic;
    using System;
    /// <summary>
    /// One pre-trip or post-trip inspection report for a tractor or trailer, with the defects
    /// checked off on it.
    /// </summary>
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class VehicleInspection : ProxyBase
    {
        private string _eobrSerialNumber;
        private string _eobrTractorNumber;
        private string _trailerNumber;
        /// <summary>
        /// Each DateTime below defaults to MinValue, so its string form is null and the element is
        /// left out of the XML until the date is set.
        /// </summary>
        private DateTime _inspectionTimestampUtc = DateTime.MinValue;
        private bool _isConditionSatisfactory;
        private bool _areDefectsCorrected;
        private bool _areCorrectionsNotNeeded;
        private string _reviewedByName;
        private DateTime _reviewedByDateUtc = DateTime.MinValue;
        private string _reviewedByEmployeeId;
        private string _notes;
        /// <summary>
        /// IsPoweredUnit tells a tractor report from a trailer report; its default is false.
        /// </summary>
        private bool _isPoweredUnit;
        private string _createdByEmployeeId;
        /// <summary>
        /// With no initializer this starts as InspectionTypeEnum.Null.
        /// </summary>
        private InspectionTypeEnum _inspectionType;
        private string _certifiedByName;
        private DateTime _certifiedByDateUtc = DateTime.MinValue;
        private DateTime _submitTimestampUtc = DateTime.MinValue;
        /// <summary>
        /// Starts as an empty list, but the setter accepts null, so code that reads DefectList
        /// directly must check for null.
        /// </summary>
        private VehicleInspectionDefectList _defectList = new VehicleInspectionDefectList();
        /// <summary>
        /// Zero is also the value when no odometer reading has been entered.
        /// </summary>
        private decimal _odometer = 0.0M;

        public VehicleInspection()
        {
        }

        /// <summary>
        /// Get/set the serial number of the device recording the inspection.
        /// </summary>
        public string EobrSerialNumber
        {
            get
            {
                return this._eobrSerialNumber;
            }
            set
            {
                this._eobrSerialNumber = value;
            }
        }

        /// <summary>
        /// Get/set the tractor associated with the device.
        /// </summary>
        public string EobrTractorNumber
        {
            get
            {
                return this._eobrTractorNumber;
            }
            set
            {
                this._eobrTractorNumber = value;
            }
        }

        /// <summary>
        /// Get/set the trailer number associated with the device.
        /// </summary>
        public string TrailerNumber
        {
            get
            {
                return this._trailerNumber;
            }
            set
            {
                this._trailerNumber = value;
            }
        }

        /// <summary>
        /// Get/set the UTC time of the inspection report.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime InspectionTimestamp
        {
            get
            {
                return this._inspectionTimestampUtc;
            }
            set
            {
                this._inspectionTimestampUtc = value;
            }
        }

        /// <summary>
        /// Get/set the UTC time of the inspection report as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "InspectionTimestamp")]
        public String InspectionTimestampXS
        {
            get
            {
                // DateTime itself is kept out of the XML; this string form carries the value in
                // the DateTimeSerializer format.
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._inspectionTimestampUtc);
            }
            set
            {
                // An empty element reads back as MinValue, which means "no inspection time".
                _inspectionTimestampUtc = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }

        /// <summary>
        /// Get/set whether or not condition is satisfactory.
        /// </summary>
        public bool IsConditionSatisfactory
        {
            get
            {
                return this._isConditionSatisfactory;
            }
            set
            {
                this._isConditionSatisfactory = value;
            }
        }

        /// <summary>
        /// Get/set whether or not defects are corrected.
        /// </summary>
        public bool AreDefectsCorrected
        {
            get
            {
                return this._areDefectsCorrected;
            }
            set
            {
                this._areDefectsCorrected = value;
            }
        }

        /// <summary>
        /// Get/set whether or not corrections are not needed.
        /// </summary>
        public bool AreCorrectionsNotNeeded
        {
            get
            {
                return this._areCorrectionsNotNeeded;
            }
            set
            {
                this._areCorrectionsNotNeeded = value;
            }
        }

        /// <summary>
        /// Get/set name of operator who is reviewing the given inspection report.
        /// </summary>
        public string ReviewedByName
        {
            get
            {
                return this._reviewedByName;
            }
            set
            {
                this._reviewedByName = value;
            }
        }

        /// <summary>
        /// Get/set the reviewed by date in UTC time.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime ReviewedByDate
        {
            get
            {
                return this._reviewedByDateUtc;
            }
            set
            {
                this._reviewedByDateUtc = value;
            }
        }

        /// <summary>
        /// Get/set the reviewed by date in UTC time as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "ReviewedByDate")]
        public String ReviewedByDateXS
        {
            get
            {
                // Stays out of the XML while the report has not been reviewed (MinValue).
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._reviewedByDateUtc);
            }
            set
            {
                // A missing review date comes back as MinValue, not as an error.
                _reviewedByDateUtc = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }

        /// <summary>
        /// Get/set employee ID of operator who is reviewing the given inspection report.
        /// </summary>
        public string ReviewedByEmployeeId
        {
            get
            {
                return this._reviewedByEmployeeId;
            }
            set
            {
                this._reviewedByEmployeeId = value;
            }
        }

        /// <summary>
        /// Get/set the notes associated with the given inspection report.
        /// </summary>
        public string Notes
        {
            get
            {
                return this._notes;
            }
            set
            {
                this._notes = value;
            }
        }

        /// <summary>
        /// Get/set whether or not this inspection report refers to a powered unit.
        /// </summary>
        public bool IsPoweredUnit
        {
            get
            {
                return this._isPoweredUnit;
            }
            set
            {
                this._isPoweredUnit = value;
            }
        }

        /// <summary>
        /// Get/set the employee code of the driver creating this report.
        /// </summary>
        public string CreatedByEmployeeId
        {
            get
            {
                return this._createdByEmployeeId;
            }
            set
            {
                this._createdByEmployeeId = value;
            }
        }

        /// <summary>
        /// Get/set the type of the inspection usually set to "Pre" or "Post".
        /// </summary>
        public InspectionTypeEnum InspectionType
        {
            get
            {
                return this._inspectionType;
            }
            set
            {
                this._inspectionType = value;
            }
        }

        /// <summary>
        /// Get/set certified by name.
        /// </summary>
        public string CertifiedByName
        {
            get
            {
                return this._certifiedByName;
            }
            set
            {
                this._certifiedByName = value;
            }
        }

        /// <summary>
        /// Get/set the UTC time of the date that this inspection was certified.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime CertifiedByDate
        {
            get
            {
                return this._certifiedByDateUtc;
            }
            set
            {
                this._certifiedByDateUtc = value;
            }
        }

        /// <summary>
        /// Get/set the UTC time of the date that this inspection was certified as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "CertifiedByDate")]
        public String CertifiedByDateXS
        {
            get
            {
                // A certification date of MinValue means "not certified", and the element is left
                // out.
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._certifiedByDateUtc);
            }
            set
            {
                _certifiedByDateUtc = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }

        /// <summary>
        /// Get/set the UTC time to be use to indicate when the inspection data was uploaded to the server.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        public DateTime SubmitTimestamp
        {
            get
            {
                return this._submitTimestampUtc;
            }
            set
            {
                this._submitTimestampUtc = value;
            }
        }

        /// <summary>
        /// Get/set the UTC time to be use to indicate when the inspection data was uploaded to the server as a string.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(ElementName = "SubmitTimestamp")]
        public String SubmitTimestampXS
        {
            get
            {
                // A report not yet uploaded has MinValue here, and the element is left out.
                return QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.ToString(this._submitTimestampUtc);
            }
            set
            {
                // Reads back as MinValue when the element is empty, so the report counts as not
                // yet submitted.
                _submitTimestampUtc = QUADETOR.Shared.ProxyData.Utility.DateTimeSerializer.FromString(value);
            }
        }

        /// <summary>
        /// Get/set the list of defects checked off on the given inspection report.
        /// </summary>
        public VehicleInspectionDefectList DefectList
        {
            get
            {
                // May return null if a caller or deserialization set it so; AddDefect and
                // RemoveDefect handle that.
                return this._defectList;
            }
            set
            {
                this._defectList = value;
            }
        }

        /// <summary>
        /// Get/set the odometer reading of this inspection.
        /// </summary>
        public decimal OdometerReading
        {
            get
            {
                return this._odometer;
            }
            set
            {
                this._odometer = value;
            }
        }

        /// <summary>
        /// Add a new defect type to this report
        /// </summary>
        /// <param name="defect">Defect type to add.</param>
        public void AddDefect(InspectionDefectEnum defect)
        {
            // Recreates the list if it was nulled, so adding a defect after DefectList = null
            // still works.
            if (DefectList == null)
                DefectList = new VehicleInspectionDefectList();
            // Adding a defect that is already present does nothing, because the list ignores
            // duplicates.
            DefectList.Add(defect);
        }

        /// <summary>
        /// Remove a defect type from this report
        /// </summary>
        /// <param name="defect">Defect type to remove.</param>
        public void RemoveDefect(InspectionDefectEnum defect)
        {
            // With no list there is nothing to remove, so the call does nothing.
            if (DefectList == null)
                return;
            DefectList.Remove(defect);
        }



    }
}
