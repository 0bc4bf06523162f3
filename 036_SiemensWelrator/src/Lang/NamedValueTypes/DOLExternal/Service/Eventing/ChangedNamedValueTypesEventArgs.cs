using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// Tells which named value types changed (with what changed in each) and why.
    /// </summary>
    public class ChangedNamedValueTypesEventArgs : EventArgs
    {
        public ChangedNamedValueTypesEventArgs(IEnumerable<IChangeInfoNamedValueType> changeInfosForNamedValueTypes, ChangeReason reason)
        {
            ChangeInfosForNamedValueTypes = (changeInfosForNamedValueTypes ?? throw new ArgumentNullException(nameof(changeInfosForNamedValueTypes))).ToList();
            Reason = reason;
        }

        public IEnumerable<IChangeInfoNamedValueType> ChangeInfosForNamedValueTypes { get; }

        public ChangeReason Reason { get; }
    }
}
