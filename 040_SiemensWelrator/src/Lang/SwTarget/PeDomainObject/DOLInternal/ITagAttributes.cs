/*
 * Tag settings of a target: local identifiers mapped by key, which attribute names are tag
 * attributes, the data-block address range, timestamps per tag type, and constant and load memory
 * types with their setters.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOLInternal
{
    internal interface ITagAttributes
    {
        bool TryGetMappedLocalIdentifier(string key, out uint lid);

        bool IsTagAttribute(string attributeName);

        string DataBlockAddressRange { get; }

        DateTime GetTimeStamp(string tagType);

        long ConstantMemoryType { get; }

        long GetLoadMemoryType(string range);

        void SetConstantMemoryType(long size);

        void SetLoadMemoryType(string type, long size);
    }
}
