/*
 * Filters objects by the Id of their connection, using the GUID filter base. It can be built from
 * an empty list, from one connection id or from a list of ids. The base uses GetGuid to read each
 * object's value.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    internal class ConnectionIdFilter : GuidFilter
    {
        public ConnectionIdFilter()
            : base(new GuidList())
        {

        }

        public ConnectionIdFilter(Guid connectionId)
            : base(connectionId)
        {

        }

        public ConnectionIdFilter(GuidList ids)
            : base(ids)
        {

        }

        public override object Clone()
        {
            return new ConnectionIdFilter(Guids);
        }

        protected override Guid GetGuid(IHmiObject hmiObject)
        {
            // Objects that are not IHmiTagBase raise an InvalidCastException on this cast.
            Guid result = ((IHmiTagBase)hmiObject).Connection.Id;
            return result;
        }

        protected override string PropertyName
        {
            get
            {
                // The property path that the base uses to name the compared value.
                return "Connection.Id";
            }
        }
    }
}
