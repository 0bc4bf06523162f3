/*
 * Filters objects by the Id of the data type of the tag behind them, using the GUID filter base.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    internal class DataTypeIdFilter : GuidFilter
    {
        internal DataTypeIdFilter(IList dataTypeIds)
            : base(dataTypeIds)
        {

        }

        public override object Clone()
        {
            return new DataTypeIdFilter(Guids);
        }

        protected override Guid GetGuid(IHmiObject hmiObject)
        {
            Guid result = Guid.Empty;
            // If the underlying object is not an IHmiTag, Guid.Empty is returned, so such objects
            // can match only an Empty id in the list.
            IHmiTag tag = hmiObject.BaseHmiObject as IHmiTag;

            if (tag != null)
            {
                result = tag.DataType.Id;
            }

            return result;
        }

        protected override string PropertyName
        {
            get
            {
                return "DataType.Id";
            }
        }
    }
}
