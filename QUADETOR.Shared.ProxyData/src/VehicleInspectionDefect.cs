/*
 * Wraps one InspectionDefectEnum value as a serializable item so VehicleInspectionDefectList can
 * hold defects as an array; a new instance's type is InspectionDefectEnum.Null until set.
 */
namespace QUADETOR.Shared.ProxyData
{
    using System;
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class VehicleInspectionDefect : ProxyBase
    {
        private InspectionDefectEnum _defect;

        public VehicleInspectionDefect() 
        {
        }

        /// <summary>
        /// Get/set the defect type.
        /// </summary>
        public InspectionDefectEnum InspectionDefectType
        {
            get { return _defect; }
            set { _defect = value; }
        }
    }
}
