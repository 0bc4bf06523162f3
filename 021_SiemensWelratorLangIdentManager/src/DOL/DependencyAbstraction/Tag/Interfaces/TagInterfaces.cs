/*
 * Declares the tag abstraction the ident manager reads. IImTag exposes a tag's name, address, data
 * type, storage object and validity, and holds the underlying tag only as object. IImTagDatatype
 * describes that data type. ITagDataExtractor turns an IImTag into a SimpleAttributesStruct, and
 * the BoundaryInterface attribute ties it to TagDataExtractor.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces
{
    internal interface IImTag
    {
        object BlTag { get; }

        string Name { get; }

        string Comment { get; }

        bool IsReadOnly { get; }

        DateTime ModifiedTime { get; }

        Accessibility BlockinterfaceAccessibility { get; }

        uint DatatypeLengthInBit { get; }

        IecplTagAddress Address { get; }

        IImTagDatatype DataType { get; }

        ICoreObject StorageObject { get; }

        IImType TypeAndBitsize { get; }

        bool IsDuplicate { get; }

        bool IsUnique { get; }

        IdentStates IsTagValid();

        bool HasInvalidAddressMode { get; }

        bool IsStructured { get; }

        TagServiceEncapsulatingModule.TagKind Kind { get; }

        string LogicalAddress { get; }

        /// <summary>
        /// Returns another IImTag, so a caller can move from this tag to its root tag and use the
        /// same members there.
        /// </summary>
        IImTag GetRootTag { get; }

        AccessPath GetAccessPath();
    }

    internal interface IImTagDatatype
    {
        IIECPLObject IecplObject { get; }

        string DisplayName { get; }

        TypeClass Type { get; }

        ICoreObject StorageObject { get; }

        bool IsIecplObject { get; }
    }

    [BoundaryInterface(typeof(TagDataExtractor))]
    internal interface ITagDataExtractor
    {
        SimpleAttributesStruct ExtractFrom(IImTag tag);
    }
}
