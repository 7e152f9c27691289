/*
 * Keeps the defects checked on an inspection as an array of VehicleInspectionDefect, with at most
 * one entry per defect type when entries come through Add. Add and Remove rebuild the array
 * through a List, so a reference to the old array doesn't see the change; Contains is a linear
 * scan that Add uses to skip duplicates. A null array and an empty array both count as empty, and
 * Clear resets to null.
 */
namespace QUADETOR.Shared.ProxyData
{
    using System.Collections.Generic;
    using System;
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class VehicleInspectionDefectList : ProxyBase
    {
        private VehicleInspectionDefect[] _vehicleInspectionDefects;

        /// <summary>
        /// Array of inspection defects.
        /// </summary>
        public VehicleInspectionDefect[] VehicleInspectionDefects 
        {
            get
            {
                return this._vehicleInspectionDefects;
            }
            set
            {
                this._vehicleInspectionDefects = value;
            }
        }


        public void Add(InspectionDefectEnum defect)
        {
            // Adding a defect already present does nothing, so calling AddDefect with Tires twice
            // leaves one Tires entry.
            if (Contains(defect))
                return;

            if (_vehicleInspectionDefects == null)
            {
                _vehicleInspectionDefects = new VehicleInspectionDefect[1]
                                        {
                                            new VehicleInspectionDefect
                                                {
                                                    InspectionDefectType
                                                        = defect
                                                }
                                        };
            }
            else
            {
                List<VehicleInspectionDefect> list =
                    new List<global::QUADETOR.Shared.ProxyData.VehicleInspectionDefect>(
                        _vehicleInspectionDefects);
                list.Add(new VehicleInspectionDefect { InspectionDefectType = defect });
                _vehicleInspectionDefects = list.ToArray();
            }
        }

        public void Remove(InspectionDefectEnum defect)
        {
            if (_vehicleInspectionDefects != null &&
                _vehicleInspectionDefects.Length > 0)
            {
                // Only the first matching entry is removed; an array set directly through
                // VehicleInspectionDefects can hold duplicates, and any later match stays.
                VehicleInspectionDefect defectToRemove = null;
                foreach (VehicleInspectionDefect eachDefect in _vehicleInspectionDefects)
                {
                    if (eachDefect.InspectionDefectType == defect)
                    {
                        defectToRemove = eachDefect;
                        break;
                    }
                }
                // Removing a defect that isn't present leaves the array as it was, without
                // allocating a copy.
                if (defectToRemove != null)
                {
                    List<VehicleInspectionDefect> list =
                        new List<global::QUADETOR.Shared.ProxyData.VehicleInspectionDefect>(
                            _vehicleInspectionDefects);
                    list.Remove(defectToRemove);
                    _vehicleInspectionDefects = list.ToArray();
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return (_vehicleInspectionDefects == null || _vehicleInspectionDefects.Length == 0);
            }
        }

        public bool Contains(InspectionDefectEnum defectToLocate)
        {
            bool bContains = false;
            if (_vehicleInspectionDefects != null &&
                _vehicleInspectionDefects.Length > 0)
            {
                foreach (VehicleInspectionDefect eachDefect in _vehicleInspectionDefects)
                {
                    if (eachDefect.InspectionDefectType == defectToLocate)
                    {
                        bContains = true;
                        break;
                    }
                }
            }

            return bContains;
        }

        public void Clear()
        {
            // Sets the array to null rather than empty; IsEmpty reports true either way and the
            // next Add starts a fresh one-element array.
            _vehicleInspectionDefects = null;
        }
    }
}
