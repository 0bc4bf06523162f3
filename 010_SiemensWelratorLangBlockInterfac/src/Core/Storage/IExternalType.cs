/*
 * Describes an external type entry owned by an external type manager. It holds the name, sub-part
 * index, block and block class, origin, library reference, part type id, usages and multi-FB and
 * TCom size data. The sub-part is an XML part root that can be read or replaced through
 * SetSubPart. UpdateRefInfo takes reference data from a block, and Write serializes the entry to
 * an XmlWriter.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal.Services.OffsetCheck;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal interface IExternalType
    {
        IExternalTypeManager ExternalTypeManager { get; }
        string Name { get; set; }
        short SubPartIndex { get; set; }
        ICoreObject Block { get; set; }
        IIECPLObject BlockBusinessLogic { get; }
        BlockClass BlockClass { get; set; }
        string Origin { get; }
        LibBlockRef LibRef { get; }
        PlcLibElementTypeId PartTypeId { get; }
        IXmlPartRoot SubPart { get; }
        IList<Usage> Usages { get; }

        bool IsMultiFB { get; set; }
        OffsetRealmSizes MultiFBSize { get; }
        int TComSize { get; }

        /// <summary>
        /// Date of last relevant change which has impact to Declaration Offsets
        /// </summary>
        DateTime OffsetRelevantModified { get; }

        void UpdateRefInfo(ICoreObject block);
        /// <summary>
        /// setMemberContext defaults to true; pass false to fetch the sub-part without setting
        /// member context.
        /// </summary>
        IXmlPartRoot GetSubPart(bool setMemberContext = true);
        void SetSubPart(IXmlPartRoot root);

        void Write(System.Xml.XmlWriter xw);
    }
}
