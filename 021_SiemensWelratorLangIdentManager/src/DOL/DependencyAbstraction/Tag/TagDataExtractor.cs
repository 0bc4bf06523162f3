/*
 * Builds the flat SimpleAttributesStruct for a tag from an IImTag, covering name, type, bit size,
 * storage object, absolute offset, accessibility, state, modification time, read-only flag and
 * range. Create returns a new TagDataExtractorImpl on each call behind the ITagDataExtractor
 * interface, and the implementation holds no fields. For a null tag ExtractFrom returns a filled
 * default struct marked as faulty instead of throwing. Otherwise it reads the tag's address,
 * validity state and type once, fills the struct, then merges the state flags and derives the
 * parent-specific statement from the range.
 */
#region Namespaces
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Tag;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.DOLInternal.Model;
using Siemens.Welrator.Lang.Model.DOLInternal.Model.Interfaces;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.MemoryLayout;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.NamedValueTypes;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.NamedValueTypes;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.DOLExternal.ModelNodes;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolInformation;
using Siemens.Welrator.Lang.Toolbox.SPL.Compiler.SWProvider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
#endregion

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    //* ------------------------------------------------------------
    //* TagDataExtractor
    //* ------------------------------------------------------------
    [LogicalModule("TagDataExtractor", SubsystemKind.Internal, null)]
    static class TagDataExtractor
    {
        internal static ITagDataExtractor Create()
        {
            return new TagDataExtractorImpl();
        }

        //* ------------------------------------------------------------
        //* TagDataExtractorImpl
        //* ------------------------------------------------------------
        internal sealed class TagDataExtractorImpl
            : ITagDataExtractor
        {
            public SimpleAttributesStruct ExtractFrom(IImTag imTag)
            {
                if (imTag == null) // caller also expects an object
                {
                    return CreateEmpty_SimpleAttributesStruct();
                }

                // Address, IsTagValid and TypeAndBitsize are each read once here and the local
                // values are reused below.
                var iecplTagAddress = imTag.Address;
                var tagIdentState = imTag.IsTagValid();
                var tagType = imTag.TypeAndBitsize;

                // BitSize comes from the data type length when the tag has a data type, else from
                // the address width; AbsOffset combines range, byte and bit through GetAddress
                // after converting the range to the model's enum. FailSafe is not assigned here,
                // and IdentState starts as IS_NONE and is adjusted below.
                var res = new SimpleAttributesStruct
                {
                    BaseAttributes =
                    {
                        Name = imTag.Name,
                        SwType = tagType,
                        BitSize = imTag.DataType != null ? imTag.DatatypeLengthInBit : iecplTagAddress.Width.WidthToBitsize(),
                        CoreObject = imTag.StorageObject,
                        AbsOffset = IdentManagerStaticHelper.GetAddress(iecplTagAddress.Range.ToModelOperandRange(), iecplTagAddress.ByteAddress, iecplTagAddress.BitAddress),
                        Accessibility = imTag.BlockinterfaceAccessibility,
                        IdentState = IdentStates.IS_NONE
                    },
                    ModifiedTime = imTag.ModifiedTime,
                    IsReadOnly = imTag.IsReadOnly,
                    Range = iecplTagAddress.Range
                };

                IdentStates helperState = tagIdentState;
                // A zero state from the tag leaves IS_NONE in place; any nonzero state clears the
                // IS_NONE flag and ORs in the reported flags, so the result carries the tag's
                // flags instead.
                if (helperState != 0)
                {
                    res.BaseAttributes.IdentState &= ~IdentStates.IS_NONE;
                    res.BaseAttributes.IdentState |= helperState;
                }
                // Set after the initializer from the same range that is stored in Range.
                res.BaseAttributes.ParentSpecificStatement = IdentManagerInternalHelper.OperandRangeToParentSpecificStatement(iecplTagAddress.Range);
                return res;
            }

            /// <summary>
            /// Unlike ExtractFrom, this sets FailSafe explicitly and uses an undefined type from
            /// ImTypeFactory with bit size 0, no core object, offset 0, unknown accessibility,
            /// DateTime.MinValue and Unknown range, with the state set to IS_FAULT_UNSPECIFIED.
            /// ParentSpecificStatement is left at its default.
            /// </summary>
            private static SimpleAttributesStruct CreateEmpty_SimpleAttributesStruct()
            {
                var emptySa = default(SimpleAttributesStruct);
                emptySa.BaseAttributes.Name = string.Empty;
                emptySa.BaseAttributes.FailSafe = false;
                emptySa.BaseAttributes.SwType = ImTypeFactory.CreateUndefType();
                emptySa.BaseAttributes.BitSize = 0;
                emptySa.BaseAttributes.CoreObject = null;
                emptySa.BaseAttributes.AbsOffset = 0;
                emptySa.BaseAttributes.Accessibility = Accessibility.VISIBILITY_UNKNOWN.ToPublicAccessibility();
                emptySa.BaseAttributes.IdentState = IdentStates.IS_FAULT_UNSPECIFIED;
                emptySa.ModifiedTime = DateTime.MinValue;
                emptySa.IsReadOnly = false;
                emptySa.Range = OperandRange.Unknown;
                return emptySa;
            }
        }
    }
}
