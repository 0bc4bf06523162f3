using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    /// <summary>
    /// Hmi Object Handle filter that checks for XYCurve in the XYTrendView curves.
    /// </summary>
    internal class XYCurvesFilter : HmiObjectHandleFilter
    {
        /// <summary>
        /// Initializes a new instance of the XYCurvesFilter class, using the
        /// specified handle list. Handles in the list will be excluded
        /// by the current filter. If the handle list is null,
        /// Exclusion will be disabled.
        /// </summary>
        /// <param name="list">List of handles to check for exclusion</param>
        public XYCurvesFilter(IHmiObjectHandleList list)
            : base(list)
        {
        }

        /// <summary>
        /// Gets a clone of the given Siemens.HmiUtah.HmiCore.XYCurvesFilter. 
        /// The reference contents are cloned (i.e., it is a deep 
        /// copy), but the IHmiObject's are not (i.e., it is a 
        /// shallow copy).
        /// </summary>
        /// <returns>A Deep copy of the current filter.</returns>
        public override object Clone() => new XYCurvesFilter(Handles);

        /// <summary>
        /// Gets a HmiObjectHandle from the given HmiObject.
        /// </summary>
        protected override HmiObjectHandle GetHandle(IHmiObject hmiObject)
        {
            // A null object maps to the empty handle, so it is checked like any other handle
            // rather than throwing.
            return hmiObject?.Handle ?? HmiObjectHandle.Empty;
        }


        /// <summary>
        /// Gets the property name of the object to be checked against the handle
        /// list.
        /// </summary>
        protected override string PropertyName => "Handle.Id";
    }
}
