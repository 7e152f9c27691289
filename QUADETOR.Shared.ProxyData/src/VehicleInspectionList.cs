/*
 * Holds inspection reports as an array that can be read or replaced whole, with Add appending one
 * report and IsEmpty treating null and zero length alike.
 */
namespace QUADETOR.Shared.ProxyData
{
    using System.Collections.Generic;
    using System;

    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class VehicleInspectionList : ProxyBase
    {
        private VehicleInspection[] _vehicleInspections;

        /// <summary>
        /// Array of inspection reports.
        /// </summary>
        public VehicleInspection[] VehicleInspections 
        {
            get
            {
                return this._vehicleInspections;
            }
            set
            {
                this._vehicleInspections = value;
            }
        }

        public void Add(VehicleInspection inspection)
        {
            // Unlike the defect list, Add does not check for duplicates, so the same report added
            // twice appears twice. Each append copies into a List and back, so the array reference
            // changes on every call.
            if (_vehicleInspections == null)
            {
                _vehicleInspections = new VehicleInspection[1] {inspection};
            }
            else
            {
                List<VehicleInspection> list =
                    new List<global::QUADETOR.Shared.ProxyData.VehicleInspection>(
                        _vehicleInspections);
                list.Add(inspection);
                _vehicleInspections = list.ToArray();
            }
        }

        public bool IsEmpty
        {
            get
            {
                return (_vehicleInspections == null || _vehicleInspections.Length == 0);
            }
        }
    }
}
