/*
 * Builds and resolves ITypeDataPrivate type descriptors from runtime ids (RId2), declarations, XML
 * part roots and typed names such as quoted block names, predefined types, sized strings, arrays
 * and REF_TO references. Create is the main name-based path: it parses bounds, strips a REF_TO
 * prefix and tries a given library reference before ResolveSingleType walks a fixed order of
 * lookups, and then applies array or reference wrapping. Every returned descriptor that leaves
 * through SetReferenceKind gets its ReferenceKind from the reference flags and the declaration
 * line. Shared predefined descriptors are wrapped in a new TypeData object before any property is
 * assigned. Failures mostly come back as invalid descriptors carrying a message id, not as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.TypesForImplementation;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.Symbols;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using RuntimeId = Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using RIdKind = Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RIdKind;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using ImportContext = Siemens.Welrator.Lang.Toolbox.ImportContext;
using GlobalContextFlag = Siemens.Welrator.PlcLanguages.PLInternal.OperationContext;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal partial class TypeDataFactory : ITypeDataFactory
    {
        /// <summary>
        /// Single shared factory; the constructor is private, so every caller goes through this
        /// instance, and the three descriptors built in the constructor are created once per
        /// process.
        /// </summary>
        public static readonly ITypeDataFactory Instance = new TypeDataFactory();

        /// <summary>
        /// The spaces and angle brackets keep this name from matching any name a user can declare.
        /// </summary>
        private const string s_InvalidTypeName = " <invalid> ";
        private const string s_SectionTypeName = "Section";

        /// <summary>
        /// Placeholder descriptor named s_InvalidTypeName; no code in this class returns it itself.
        /// </summary>
        public ITypeDataPrivate InvalidType { get; }
        /// <summary>
        /// Descriptor for a declaration section, with the Section runtime id, kind and type flag
        /// set once in the constructor.
        /// </summary>
        public ITypeDataPrivate SectionType { get; }
        /// <summary>
        /// Bool descriptor occupying 8 bits, returned instead of the 1-bit predefined Bool when the
        /// context stores Bool in more than one bit.
        /// </summary>
        public ITypeDataPrivate ByteBoolType { get; }

        private TypeDataFactory()
        {
            InvalidType = new TypeData(s_InvalidTypeName);
            SectionType = new TypeData(s_SectionTypeName)
                          {
                              RId = RuntimeId.RId2.Section
                          };
            // Kind and flags are set through the initializer interface after construction because
            // ITypeDataPrivate does not expose them for writing.
            var initSection = (ITypeDataInitializer) SectionType;
            initSection.AssignKind(TypeDataKind.Section);
            initSection.AssignTypeFlags(TypeFlags.Section);

            ByteBoolType = new PredefinedType(TypeClass.Bool, 8,
                                              TypeFlags._Elementary | TypeFlags._BitAddress, "false");
        }

        /// <summary>
        /// Shorthand for the full overload with no array-of-struct index, no library reference, no
        /// line and no symbolic-access block.
        /// </summary>
        public ITypeDataPrivate CreateFromRid(MemberContext context, string displayName, RuntimeId.RId2 rid)
        {
            return CreateFromRid(context, displayName, rid, 0, null, false);
        }

        /// <summary>
        /// Erstellt ein TypeData-Objekt anhand eines Namens und einer RID
        /// </summary>
        public ITypeDataPrivate CreateFromRid(MemberContext context, string displayName,
                                              RuntimeId.RId2 rid, byte arrayOfDtStructIndex,
                                              LibBlockRef libRef, bool saoBlock,
                                              ILine line = null, bool isNamedValueType = false)
        {
            // The array and REF_TO flags come from the runtime id, not from the display name, so a
            // name that says otherwise does not change them.
            bool isArray = rid.IsArray;
            bool isRef = rid.RefTo != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.None;

            TypeClass type = rid.GetExtendedOperandType();

            // predefined types (simple types)
            ITypeDataPrivate td = PredefinedType.GetType(type);

            BoundaryParser parsedBounds = null;
            // Bounds are parsed only where the name may hold them: array dimensions, a string
            // length, or an unresolved type that can still carry either. On success the display
            // name is swapped for its normalized form before the cases below use it.
            if (isArray || type == TypeClass.String || type == TypeClass.WString || type == TypeClass.Unknown)
            {
                parsedBounds = BoundaryParser.Parse(displayName, line);
                if (parsedBounds != null)
                {
                    displayName = parsedBounds.GetNormalizedTypeName();
                }
            }

            switch (type)
            {
                case TypeClass.Bool:
                    {
                        // A non-array Bool returns before the shared tail below, so the runtime
                        // id, context and reference kind are not assigned here. Any BoolBitSize
                        // other than 1, such as 8, selects the shared ByteBoolType.
                        if (!isArray)
                        {
                            if (context.BoolBitSize != 1)
                            {
                                return ByteBoolType;
                            }
                            return td;
                        }

                        // Bool arrays get their own wrapper so that the element bit size from the
                        // context can be set without touching the predefined Bool.
                        td = new TypeData.TypeDataElementary(td);
                        td.UpdateByteBool(context.BoolBitSize);
                        if (!context.GenerateOffsets1200V3)
                        {
                            ((ITypeDataInitializer) td).SetTypeFlag(TypeFlags.NewBitArray);
                        }

                        break;
                    }
                case TypeClass.String:
                case TypeClass.WString:
                    {
                        // With a parsed length, e.g. STRING[20], the descriptor is built from a
                        // fresh predefined base and its maximum length is set to 20. Without one
                        // it simply wraps the predefined string descriptor.
                        if (parsedBounds?.StringLength != null)
                        {
                            var tdStr = new TypeData.TypeDataString(PredefinedType.GetType(type)) {DisplayName = displayName};
                            ITypeDataInitializer si = tdStr;
                            si.AssignContext(context);
                            si.AssignIsArray(isArray);
                            si.AssignStringLength(parsedBounds.StringLength);
                            tdStr.SetMaxStringLength((int) parsedBounds.StringLength.IntValue);
                            td = tdStr;
                        }
                        else
                        {
                            td = new TypeData.TypeDataString(td);
                        }

                        break;
                    }
                case TypeClass.Struct:
                    {
                        // A non-array Struct keeps the predefined display name and ignores the
                        // name that was passed in.
                        if (!isArray)
                        {
                            displayName = td.DisplayName;
                        }
                        else if (libRef != null && rid.IsLibStruct)
                        {
                            // An array of a library struct is treated as an external type, so type
                            // is changed before the jump so that TypeDataExternal receives
                            // LibStruct and not Struct.
                            type = TypeClass.LibStruct;
                            goto case TypeClass.LibStruct;
                        }

                        td = new TypeData.TypeDataElementary(td);
                        break;
                    }
                case TypeClass.LibStruct:
                case TypeClass.TimerBase:
                    {
                        // The external descriptor receives the runtime id and context in its
                        // constructor. A non-array therefore leaves here and skips the shared
                        // tail, while an array breaks out to receive dimensions and the array
                        // display name.
                        td = new TypeData.TypeDataExternal(context, displayName, type, rid, libRef)
                             {
                                 ArrayOfDtStructIndex = arrayOfDtStructIndex
                             };
                        ((ITypeDataInitializer) td).AssignIsArray(isArray);
                        if (isArray)
                        {
                            break;
                        }

                        return SetReferenceKind(td, line);
                    }
                case TypeClass.Fb:
                case TypeClass.Fc:
                    {
                        // Same split as the LibStruct case: scalars return right away, arrays
                        // continue to the shared tail.
                        td = new TypeData.TypeDataExternalFB(context, displayName, type, rid, libRef, saoBlock);
                        if (isArray)
                        {
                            break;
                        }

                        return SetReferenceKind(td, line);
                    }
                case TypeClass.Unknown:
                    {
                        // Unresolved names become a plain TypeData, or an external descriptor
                        // bound to the library reference when one is given, and their data type is
                        // reset so that they do not keep the template's type.
                        td = libRef == null ? new TypeData(displayName) : new TypeData.TypeDataExternal(displayName, libRef);

                        td.ResetDataType();
                        break;
                    }
                default:
                    {
                        // Block-kind templates are handled like library structs, but here type
                        // keeps its original class when it is passed to TypeDataExternal.
                        if (td.Kind == TypeDataKind.Block)
                        {
                            // PLC-Data-Type or Blockparams (SFB, FB, FC, SFC, OB, UDT)
                            goto case TypeClass.LibStruct;
                        }

                        // A plain scalar returns the shared predefined descriptor unchanged. Only
                        // arrays, references and named value types are wrapped so that the tail
                        // can set values on them.
                        if (!isArray && !isRef && !isNamedValueType)
                        {
                            return td;
                        }

                        td = new TypeData.TypeDataElementary(td);
                        break;
                    }
            }

            // Shared tail for every case that broke out of the switch: the runtime id, context and
            // array flag go onto the newly created wrapper.
            td.RId = rid;
            var init = (ITypeDataInitializer) td;
            init.AssignContext(context);
            init.AssignIsArray(isArray);

            // The display name is chosen in this order. A named value type keeps the passed name
            // and is marked as a type reference. A non-array reference prefixes the template's own
            // name, e.g. Int becomes "REF_TO Int". Anything else takes the passed or normalized
            // name.
            if (isNamedValueType)
            {
                td.DisplayName = displayName;
                td.ReferencesNamedValueType = true;
                init.SetTypeFlag(TypeFlags._TypeReference);
            }
            else if (isRef && !isArray)
            {
                td.DisplayName = "REF_TO " + td.DisplayName;
            }
            else
            {
                td.DisplayName = displayName;
            }

            // Dimensions and string length are copied only when bounds were parsed for this call;
            // otherwise the values the wrapper already holds stay as they are.
            if (parsedBounds != null)
            {
                init.AssignArrayDimensions(parsedBounds.Dimensions);
                init.AssignStringLength(parsedBounds.StringLength);
            }

            return SetReferenceKind(td, line);
        }

        public ITypeDataPrivate CreateFromDeclaration(IDeclaration decl, MemberContext context)
        {
            ITypeDataPrivate tdExt;
            // For an instance DB the type is that of its source block, not the DB's own core
            // object.
            bool isIdb = decl.IsInstanceDB;
            ICoreObject ci = isIdb ? decl.SourceBlockOfIDB : decl.CoreObject;

            if (ci == null)
            {
                // With neither a core object nor a root part there is nothing to resolve, so a
                // named placeholder is returned. This return skips the display name and symbolic
                // access updates further down.
                if (decl.RootPart == null)
                {
                    ITypeDataPrivate td = new TypeData("<undef IDB>");
                    ((ITypeDataInitializer) td).AssignKind(context.InsideTypeKind);
                    return td;
                }
                else
                {
                    tdExt = CreateFromRoot(context, decl.RootPart);
                }
            }
            else
            {
                ExternalType dt;
                // This branch reads decl.RootPart.LibRef, so an instance DB that has a source
                // block is expected to have a root part as well.
                if (isIdb)
                {
                    dt = new ExternalType(ci, null, decl.RootPart.LibRef);
                }
                else if (BlockInterfaceContext.IsCreateSysLibActive)
                {
                    dt = PLCLibraryTypeResolver.CreateTypeDataForLibElementDirect(ci);
                }
                else if (decl.IsLibraryBlockOrIDB)
                {
                    // A library block falls back to a plain external type when the library
                    // resolver yields null.
                    dt = PLCLibraryTypeResolver.CreateTypeData(ci) ?? new ExternalType(ci, null, null);
                }
                else
                {
                    dt = new ExternalType(ci, null, null);
                }

                tdExt = CreateExternalTypeData(context, dt);
                // Block classes from the external descriptor are changed to their declaration-side
                // classes: Fb becomes Fx and Fc becomes LibblockFC. All other classes are kept.
                switch (tdExt.OperandType)
                {
                    case TypeClass.Fb:
                        ((ITypeDataInitializer) tdExt).AssignOperandType(TypeClass.Fx);
                        break;
                    case TypeClass.Fc:
                        ((ITypeDataInitializer) tdExt).AssignOperandType(TypeClass.LibblockFC);
                        break;
                }
            }

            // The display name always comes from the declaration's DB type or block type,
            // replacing the name set while the descriptor was built.
            tdExt.DisplayName = isIdb ? decl.DatablockType.ToString() : decl.BlockType.ToString();
            ((ITypeDataInitializer) tdExt).AssignKind(context.InsideTypeKind);
            tdExt.UpdateSymbolicAccessFlag(decl.SymbolicAccessOnly);

            return tdExt;
        }

        public ITypeDataPrivate CreateFromRoot(MemberContext context, IXmlPartRoot root)
        {
            LibBlockRef libRef = root.LibRef;
            // The type class comes from the block runtime id stored in the root's version data,
            // not from the kind of root object.
            var rid = new RuntimeId.RId2(root.VersionData.BlockRID);
            TypeClass type = rid.GetExtendedOperandType();
            string blockName = root.VersionData.BlockName;

            // Only names of blocks that are not from a library are passed through
            // TypeDataUtilities.QuoteBlockName.
            if (libRef == null)
            {
                blockName = TypeDataUtilities.QuoteBlockName(blockName);
            }

            // Block parts get the FB variant, which also records whether the enclosing context
            // allows symbolic access only; other roots get a plain external descriptor.
            var td = root is XmlBlockPart
                         ? (TypeData.TypeDataExternal) new TypeData.TypeDataExternalFB(context, blockName, type, rid, libRef,
                                                                     context.InsideSymbolicAccessBlock)
                         : new TypeData.TypeDataExternal(context, blockName, type, rid, libRef);

            ICoreObject ci = root.PartCoreObject;

            // The descriptor is tied to the block linked to the part; if there is none, the first
            // object linked through UsedByLibraryBlocks is used, which may also be null.
            td.SetBlock(ci.GetLinkedBlock()
                        ?? ci.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks));

            return td;
        }

        public ITypeDataPrivate CreateBoolType(ITypeDataPrivate td)
        {
            // Anything already at one bit per element is returned as it is, before the Bool check,
            // so a non-Bool 1-bit descriptor passes through without an exception.
            if (td.ElementBitSize == 1)
            {
                return td;
            }

            if (!td.IsType(TypeClass.Bool))
            {
                throw new ArgumentException("Given TypeData is no bool");
            }

            // Arrays and references need their own copy with a 1-bit element size and the
            // NewBitArray flag. A plain Bool can use the shared predefined descriptor.
            if (td.IsArray || td.IsReference)
            {
                ITypeDataPrivate newTd = new TypeData.TypeDataElementary(td);
                var init = (ITypeDataInitializer) newTd;
                init.AssignElementBitSize(1);
                init.AssignTypeFlags(TypeFlags._Elementary | TypeFlags.NewBitArray);
                return newTd;
            }

            return PredefinedType.GetType(TypeClass.Bool);
        }

        public ITypeDataPrivate CreateClassicStringArray(ITypeDataPrivate td)
        {
            // Only odd string arrays are wrapped and flagged; every other descriptor is returned
            // as the same object.
            if (td.IsOddStringArray)
            {
                td = new TypeData.TypeDataString(td);
                ((ITypeDataInitializer) td).SetTypeFlag(TypeFlags.CustomString | TypeFlags.OddStringArray);
            }

            return td;
        }

        public ITypeDataPrivate CreateExternalTypeData(MemberContext context, ExternalType dt)
        {
            // Block-backed types (IBlock or IInternalFunctionBlockTemplate) get the FB variant;
            // everything else, such as data types, gets the plain external descriptor.
            TypeData.TypeDataExternal tdExt = dt.Block is IBlock || dt.Block is IInternalFunctionBlockTemplate
                                         ? new TypeData.TypeDataExternalFB(context, dt)
                                         : new TypeData.TypeDataExternal(context, dt);
            return tdExt;
        }

        public ITypeDataPrivate CreateTypeDataForError(string errorMsg, string displayName)
        {
            // The message id is stored with Major severity, and the display name stays as given so
            // that the error can show the text that was typed.
            var td = new TypeData(displayName);
            ((ITypeDataInitializer) td).SetToInvalid(errorMsg, TypeErrorCategory.Major);
            return td;
        }

        public ITypeDataPrivate Create(MemberContext context,
                                       string displayName,
                                       LibBlockRef libRef = null,
                                       ILine line = null,
                                       bool createUsages = false,
                                       IDictionary<string, string> pastedConstants = null)
        {
            // Only context is checked for null. displayName goes straight to the IsEmpty
            // extension, and an empty name gives an invalid descriptor, not an exception.
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (displayName.IsEmpty())
            {
                return CreateTypeDataForError("MsgTypeEmpty", displayName);
            }

            // Bounds are split off first so that the lookups below see only the base type name. A
            // name whose bounds parse but whose base is empty is rejected with the same message as
            // an empty name.
            BoundaryParser parsedBounds = BoundaryParser.Parse(displayName, line, createUsages, pastedConstants);
            if (parsedBounds != null)
            {
                string baseTypeName = parsedBounds.GetNormalizedBaseType();
                if (baseTypeName.IsEmpty())
                {
                    return CreateTypeDataForError("MsgTypeEmpty", displayName);
                }

                displayName = baseTypeName;
            }

            // Runs after the bounds are split off, so a REF_TO prefix is removed from the base
            // type name and remembered for the array or reference step.
            bool typeReference = IsReferenceTo(ref displayName);

            // internal vs libary block
            if (libRef == null || !TryResolveLibBlock(context, ref displayName, libRef, out ITypeDataPrivate td))
            {
                td = ResolveSingleType(context, displayName, parsedBounds);
            }

            // Dimensions are checked before typeReference so that an array of references goes
            // through BuildArrayType, which combines the two flags there.
            if (parsedBounds?.Dimensions != null) //STRING may now be an array
            {
                td = BuildArrayType(td, parsedBounds, context, typeReference);
            }
            else if (typeReference)
            {
                // A predefined descriptor is wrapped first so that the new runtime id and REF_TO
                // name do not land on the shared instance.
                if (td is PredefinedType)
                {
                    td = new TypeData.TypeDataElementary(td);
                }

                td.RId = new RuntimeId.RId2(((ITypeDataInitializer) td).GetRawRid(), false, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.Single);
                td.DisplayName = "REF_TO " + td.DisplayName;
            }

            // The length check runs last so that it measures the final name, including any array
            // part and REF_TO prefix.
            if (td.IsTypeNameTooLong())
            {
                ((ITypeDataInitializer) td).SetToInvalid("MsgTypeNameLength", TypeErrorCategory.Major);
            }

            return SetReferenceKind(td, line);
        }

        public ITypeDataPrivate UpdateNamedValueTypeBaseType(ITypeDataPrivate typeData, TypeClass newBaseType,
                                                             MemberContext context)
        {
            // The new base comes from the predefined table, so newBaseType must be an elementary
            // class with a defined descriptor.
            var typeDataElementary = PredefinedType.GetType(newBaseType);

            if (typeDataElementary == null || typeDataElementary.TypeFlags.Has(TypeFlags.Undefined))
            {
                // This should never happen but if it does we can consider it a
                // developer mistake as we already provide a valid value for newBaseType.
                throw new InvalidOperationException();
            }

            // The result is a new wrapper. It keeps the named value type's display name and takes
            // the array flag, reference kind and dimensions from the old descriptor, so only the
            // base class changes.
            ITypeDataPrivate result = new TypeData.TypeDataElementary(typeDataElementary)
                                      {
                                          DisplayName = typeData.DisplayName,
                                          ReferencesNamedValueType = true
                                      };
            var initResult = (ITypeDataInitializer) result;
            initResult.AssignContext(context);
            initResult.SetTypeFlag(TypeFlags._TypeReference);
            result.RId = new RuntimeId.RId2(initResult.GetRawRid(), typeData.IsArray, typeData.RefTo);

            if (typeData.IsArray)
            {
                initResult.AssignArrayDimensions(typeData.ArrayDimensions);
            }

            return result;
        }

        /// <summary>
        /// Gives every returned descriptor a ReferenceKind. Non-references always get None.
        /// References default to NonPersistent, and a persistent kind is chosen only when a line is
        /// given, IsPersistentReference allows it and the declaration's features support persistent
        /// references.
        /// </summary>
        private static ITypeDataPrivate SetReferenceKind(ITypeDataPrivate td, ILine line)
        {
            if (!td.IsReference)
            {
                td.ReferenceKind = ReferenceKind.None;
            }
            else
            {
                var rk = ReferenceKind.NonPersistent;

                // The persistent kinds apply only when the declaration's features support them; in
                // every other case a reference stays NonPersistent, including when no line is
                // given.
                if (line != null && IsPersistentReference(td, line) && line.Declaration.Features.SupportsPersistentReferenceTypes)
                {
                    // The array variants of the persistent kinds apply only to a reference whose
                    // RefTo flag marks the array type itself; an array whose elements are
                    // references counts as a scalar here.
                    var isArray = td.IsArray && td.RefTo == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.IsArrayType;

                    // Persistent kinds by target: Any gives RefToTwo, block classes give
                    // RefToThree and every other class gives RefToOne, each with its array
                    // variant.
                    switch (td.OperandType)
                    {
                        case TypeClass.Any:
                            rk = isArray ? ReferenceKind.RefToTwoArray : ReferenceKind.RefToTwo;
                            break;
                        case TypeClass.Fb:
                        case TypeClass.Fx:
                        case TypeClass.Fc:
                        case TypeClass.LibblockFC:
                        case TypeClass.LibblockFB:
                            rk = isArray ? ReferenceKind.RefToThreeArray : ReferenceKind.RefToThree;
                            break;
                        default:
                            rk = isArray ? ReferenceKind.RefToOneArray : ReferenceKind.RefToOne;
                            break;
                    }
                }

                td.ReferenceKind = rk;
            }

            return td;
        }

        /// <summary>
        /// Checks run in order and the first match decides. A temporary is never persistent. A
        /// nested member (depth above 1) always is. A top-level array of single references is.
        /// Remaining top-level members are persistent unless the declaration is in the OB family.
        /// </summary>
        private static bool IsPersistentReference(ITypeData td, ILine line)
        {
            if (line.Section == Section.LocalTemporaries)
            {
                return false;
            }

            if (line.MemberID.Depth > 1)
            {
                return true;
            }

            if (td.IsArray && td.RefTo == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.Single)
            {
                return true;
            }

            if (line.Declaration.BlockTypeFamily == BlockTypeFamily.OB)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes a REF_TO prefix, matched in any letter case, and reports whether one was found.
        /// "REF_TO Int" becomes "Int" once the following spaces are trimmed. "REF_TO\"Udt\"" keeps
        /// the quote and becomes "\"Udt\"". "REF_TOX", a name of 7 characters or fewer, or "REF_TO"
        /// followed only by spaces leaves the name unchanged and returns false.
        /// </summary>
        private static bool IsReferenceTo(ref string displayName)
        {
            bool typeReference = false;
            if (displayName.StartsWith("REF_TO", StringComparison.OrdinalIgnoreCase))
            {
                int i = "REF_TO".Length;
                // The name must have at least two characters after REF_TO, so that after a space
                // or quote there is still part of a type name to keep.
                if (displayName.Length > i + 1)
                {
                    switch (displayName[i])
                    {
                        case ' ':
                            string typeName = displayName.Substring(i + 1).TrimStart(' ');
                            if (typeName.IsNullOrEmpty())
                            {
                                break;
                            }

                            displayName = typeName;
                            typeReference = true;
                            break;
                        case '"':
                            displayName = displayName.Substring(i);
                            typeReference = true;
                            break;
                    }
                }
            }

            return typeReference;
        }

        /// <summary>
        /// Turns a resolved element type into its array form by setting the context and dimensions
        /// and prefixing the display name with the normalized array part and, for references,
        /// "REF_TO ".
        /// </summary>
        private static ITypeDataPrivate BuildArrayType(ITypeDataPrivate td, BoundaryParser parsedBounds,
                                                       MemberContext context, bool typeReference)
        {
            // A shared predefined descriptor is wrapped before the dimensions and name are
            // assigned.
            if (td is PredefinedType)
            {
                td = new TypeData.TypeDataElementary(td);
            }
            ((ITypeDataInitializer) td).AssignContext(context);
            ((ITypeDataInitializer) td).AssignArrayDimensions(parsedBounds.Dimensions);

            td.DisplayName = parsedBounds.GetNormalizedArrayPart()
                             + (typeReference
                                    ? "REF_TO "
                                    : null)
                             + td.DisplayName;

            // check for array rules
            if (!td.IsValid)
            {
                if (td.TypeError.FeedbackMessageId == "MsgTypeUnknown")
                {
                    ((ITypeDataInitializer) td).SetToInvalid("MsgTypeUnknown", TypeErrorCategory.Medium);
                }
                return td;
            }

            // typeReference gives the Single flag, and a display name that still starts with
            // "REF_TO " after the array part was prefixed adds IsArrayType. Holding both flags is
            // rejected with MsgTypeRefToMultiple before the runtime id is rebuilt.
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind refTo = typeReference
                                            ? Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.Single
                                            : Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.None;

            if (td.DisplayName.StartsWith("REF_TO "))
            {
                refTo |= Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.IsArrayType;
            }

            if (refTo == (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.Single | Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind.IsArrayType))
            {
                ((ITypeDataInitializer) td).SetToInvalid("MsgTypeRefToMultiple", TypeErrorCategory.Major);
                return td;
            }

            // The runtime id is rebuilt with the array flag set and the combined reference flags,
            // keeping the element's raw id.
            td.RId = new RuntimeId.RId2(((ITypeDataInitializer) td).GetRawRid(), true, refTo);
            // One-bit element arrays get NewBitArray unless the context generates offsets with
            // GenerateOffsets1200V3.
            if (td.ElementBitSize == 1 && !context.GenerateOffsets1200V3)
            {
                ((ITypeDataInitializer) td).SetTypeFlag(TypeFlags.NewBitArray);
            }

            return td;
        }

        /// <summary>
        /// Resolves a name through the declaration's library type resolver. It returns false with
        /// td null when the resolver knows no such name, and otherwise returns true with an
        /// external descriptor.
        /// </summary>
        public bool TryResolveLibBlock(MemberContext context, string typeName, out ITypeDataPrivate td)
        {
            td = null;
            IDeclaration declaration = context.Declaration;
            ExternalType dt = declaration.StorageManager.GetLibraryTypeResolver().ResolveName(typeName);
            if (dt == null)
            {
                return false;
            }

            td = Instance.CreateExternalTypeData(context, dt);
            // Alias display names apply to classic PLCs and to non-failsafe declarations. The
            // lowercase name is compared with the alias's display name, and the descriptor is
            // renamed only when they differ.
            if (declaration.IsClassicPLC || !declaration.IsFailsafe)
            {
                string lowerCaseName = typeName.ToLowerInvariant();

                TypeSystemUtilities.AliasTypeInfo aliasInfo =
                    TypeSystemUtilities.GetAliasType(declaration.IsClassicPLC, lowerCaseName);
                if (aliasInfo.DisplayName != lowerCaseName)
                {
                    td.DisplayName = aliasInfo.DisplayName;
                }
            }

            // In a Plus PLC context a TimerBase type whose raw runtime id is of kind Other is
            // treated as a configuration error and raises BlockInterfaceException rather than
            // returning a descriptor.
            if (context.IsPlusPLC && td.OperandType == TypeClass.TimerBase && td.RIdRaw.Kind == RIdKind.Other)
            {
                throw new BlockInterfaceException(typeName +
                                                  ": it should obviously be a SDT, but isn't correctly configured! Configuration missing in code!");
            }

            return true;
        }

        /// <summary>
        /// Resolves a base type name with no bounds or REF_TO prefix by trying each source in order
        /// and returning the first hit. If none matches, it returns a MsgTypeUnknown error
        /// descriptor.
        /// </summary>
        private ITypeDataPrivate ResolveSingleType(MemberContext context, string typeName, BoundaryParser parsedBounds)
        {
            ITypeDataPrivate td;
            LibBlockRef libRef;

            // A quoted name is looked up only as a block or type of the PLC, and then, outside
            // import mode, as a library block by its unquoted name. It never reaches the
            // predefined or string lookups.
            if (typeName.IsDoubleQuoted())
            {
                if (!TryResolveExternalType(context, typeName, out td) &&
                    !((IEngineeringMode) StateFactory.CreateEngineeringStateInstance(context.Declaration.WorkingContext, true)).ImportMode)
                {
                    string unquotedTypeName = typeName.RemoveDoubleQuotes();
                    TryResolveLibBlock(context, unquotedTypeName, out td);
                }

                return td ?? CreateTypeDataForError("MsgTypeUnknown", typeName);
            }

            if (TryResolvePredefinedType(context, typeName, out td))
            {
                return td;
            }

            if (TryResolveStringType(context, typeName, parsedBounds, out td))
            {
                return td;
            }

            // While a system library is being created, a PLC type is taken at this point only if
            // it references a named value type; any other result is dropped.
            if (BlockInterfaceContext.IsCreateSysLibActive
                && TryResolveExternalType(context, typeName, out td)
                && td != null
                && td.ReferencesNamedValueType)
            {
                return td;
            }

            // Variations of library types
            if (TryResolveLibBlockByVGuid(context, ref typeName, out libRef, out td))
            {
                return td;
            }

            // Addresses such as FC40 are tried only when regenerating classic code, and in that
            // mode the library and name lookups below are skipped.
            if (context.Declaration.IsClassicRegenerate())
            {
                // Find a block by its address, ex: DB999, FC40, FB59
                if (TryResolveBlockByAddress(context, typeName, out td))
                {
                    return td;
                }
            }
            else if (!BlockInterfaceContext.IsCreateSysLibActive)
            {
                // prio 1: library block
                if (TryResolveLibBlock(context, typeName, out td))
                {
                    return td;
                }

                // prio 2: external type by name
                if (TryResolveExternalType(context, typeName, out td))
                {
                    return td;
                }
            }

            // maybe that typeName also contains wrong dimension information,
            // so return only part name of reference
            return CreateTypeDataForError("MsgTypeUnknown", libRef?.PartName ?? typeName);
        }

        private bool TryResolvePredefinedType(MemberContext context, string typeName, out ITypeDataPrivate td)
        {
            // The TimerCounterType class is excluded, so such names go on to the library and
            // external lookups.
            if (OperandTypeUtilites.TryParse(typeName, out TypeClass type, true) && type != TypeClass.TimerCounterType)
            {
                return TryResolvePredefinedType(context, type, out td);
            }

            td = null;
            return false;
        }

        private bool TryResolvePredefinedType(MemberContext context, TypeClass typeClass, out ITypeDataPrivate td)
        {
            td = PredefinedType.GetType(typeClass);
            // Classes with no predefined descriptor, or one flagged Undefined, count as not
            // predefined.
            if (td == null || td.TypeFlags.Has(TypeFlags.Undefined))
            {
                return false;
            }

            switch (typeClass)
            {
                case TypeClass.Bool:
                    // Here only a BoolBitSize of exactly 8 selects ByteBoolType, while
                    // CreateFromRid picks it for any size other than 1.
                    if (context.BoolBitSize == 8)
                    {
                        td = ByteBoolType;
                    }
                    break;

                // Struct and string descriptors are wrapped so that the context can be assigned
                // without changing the shared predefined instance.
                case TypeClass.Struct:
                    td = new TypeData.TypeDataElementary(td);
                    ((ITypeDataInitializer) td).AssignContext(context);
                    break;

                case TypeClass.String:
                case TypeClass.WString:
                    td = new TypeData.TypeDataString(td);
                    ((ITypeDataInitializer) td).AssignContext(context);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Succeeds only when bounds gave a string length. typeName must be non-empty, since its
        /// first character is read.
        /// </summary>
        private static bool TryResolveStringType(MemberContext context, string typeName, BoundaryParser parsedBounds, out ITypeDataPrivate tdRes)
        {
            tdRes = null;

            if (parsedBounds?.StringLength == null)
            {
                return false;
            }

            // The class comes from the first letter alone: "WString" or "wstring" give WString,
            // and anything else gives String.
            TypeClass type = (typeName[0] == 'W' || typeName[0] == 'w') 
                ? TypeClass.WString 
                : TypeClass.String;

            TypeData.TypeDataString tdStr = new TypeData.TypeDataString(PredefinedType.GetType(type)) {DisplayName = typeName};
            ITypeDataInitializer si = tdStr;
            si.AssignContext(context);
            si.AssignIsArray(parsedBounds.Dimensions != null);
            si.AssignStringLength(parsedBounds.StringLength);

            // no need to show property that still might be mixed case
            string typeStr = OperandTypeUtilites.AsString(type);
            // A mixed-case spelling has its leading characters, as many as the canonical name has,
            // replaced by the canonical name from OperandTypeUtilites.AsString, and the remainder
            // is kept.
            if (!typeName.StartsWith(typeStr, StringComparison.Ordinal))
            {
                tdStr.DisplayName = typeStr + typeName.Substring(typeStr.Length);
            }

            // The length check runs after the name is final and records any length error on the
            // returned descriptor.
            tdStr.CheckStringLength();

            tdRes = tdStr;
            return true;
        }

        private bool TryResolveExternalType(MemberContext context, string typeName, out ITypeDataPrivate td)
        {
            td = ResolveExternalType(context, typeName);
            return td != null;
        }

        /// <summary>
        /// The block or type of the PLC with the name (quoted or not) as an external type; null where the PLC holds none.
        /// </summary>
        private ITypeDataPrivate ResolveExternalType(MemberContext context, string typeName)
        {
            // The PLC lookup is made by the unquoted name, and the descriptor gets the block's own
            // name quoted by TypeDataUtilities.QuoteBlockName.
            IIECPLObject foundBlock = context.Declaration.PLC.Lookup.FindBlockByName(null, typeName.RemoveDoubleQuotes(), BlockClass.Undefined);
            if (foundBlock == null)
            {
                return null;
            }

            // The found block's dependency is regenerated before its core object is wrapped.
            foundBlock.RegenerateDependency();
            var dt = new ExternalType(foundBlock.CoreObject, TypeDataUtilities.QuoteBlockName(foundBlock.Name), null);
            return CreateExternalTypeData(context, dt);
        }

        /// <summary>
        /// Parses an address such as DB999 or FB59 into block class and number and resolves it to a
        /// descriptor only when the PLC holds exactly one block at that address.
        /// </summary>
        private bool TryResolveBlockByAddress(MemberContext context, string typeName, out ITypeDataPrivate td)
        {
            td = null;
            IDeclaration declaration = context.Declaration;

            BlockClass blockClass;
            ushort blockNumber;

            if (!BlockLookupUtil.TryParseBlockAddress(typeName, out blockClass, out blockNumber))
            {
                return false;
            }

            System.Collections.Generic.List<IIECPLObject> foundBlocks =
                declaration.PLC.Lookup.FindBlocksByAddress(blockClass, blockNumber);

            // Zero or several matches fail, except that names starting with "SFB" fall back to a
            // library lookup by the same name.
            if (foundBlocks.Count != 1)
            {
                if (typeName.StartsWith("SFB"))
                {
                    return TryResolveLibBlock(context, typeName, out td);
                }
                return false;
            }

            IIECPLObject foundBlock = foundBlocks[0];
            ExternalType dt;

            bool isLibBlock = foundBlock.Kind == BlockKind.Lib;
            // Library blocks are built through the library type resolver and can then be renamed
            // by alias. Other blocks get a quoted name and their dependency regenerated.
            if (isLibBlock)
            {
                dt = PLCLibraryTypeResolver.CreateTypeData(foundBlock.CoreObject);
            }
            else
            {
                foundBlock.RegenerateDependency();
                typeName = TypeDataUtilities.QuoteBlockName(foundBlock.Name);
                dt = new ExternalType(foundBlock.CoreObject, typeName, null);
            }

            if (dt == null)
            {
                return false;
            }

            td = CreateExternalTypeData(context, dt);

            // Non-library blocks keep their quoted name; only library blocks go through the alias
            // renaming below.
            if (!isLibBlock)
            {
                return true;
            }

            string lowerCaseName = typeName.ToLowerInvariant();
            TypeSystemUtilities.AliasTypeInfo aliasInfo =
                TypeSystemUtilities.GetAliasType(declaration.IsClassicPLC, lowerCaseName);

            if (aliasInfo.DisplayName != lowerCaseName)
            {
                td.DisplayName = aliasInfo.DisplayName;
            }

            return true;
        }

        /// <summary>
        /// Resolves a library block from its parsed reference. It returns false when there is no
        /// reference or the resolver cannot supply the block.
        /// </summary>
        private bool TryResolveLibBlock(MemberContext context,
                                        ref string typeName,
                                        LibBlockRef libRef,
                                        out ITypeDataPrivate td)
        {
            td = null;
            if (libRef == null)
            {
                return false;
            }
            ExternalType dt = context.Declaration.StorageManager.GetLibraryTypeResolver().ResolveLibBlock(libRef);
            if (dt == null)
            {
                return false;
            }

            td = CreateExternalTypeData(context, dt);

            // Keep name for timer LBs
            if (TypeSystemUtilities.GetAliasType(context.IsClassicPLC, typeName).Type ==
                TypeSystemUtilities.TimerCounterType.Type_NoTimerCounter)
            {
                td.DisplayName = dt.Name;
            }

            return true;
        }

        /// <summary>
        /// Resolves names that carry a library reference. While a system library is being created,
        /// the library-generation support is used when it is available, and otherwise a lookup by
        /// "VersionGuid:ResolutionName". In other contexts the reference is used only for compiler
        /// switches, library types, imports or the Vcom context flag.
        /// </summary>
        private bool TryResolveLibBlockByVGuid(MemberContext context, ref string typeName, out LibBlockRef libBlockRef,
                                               out ITypeDataPrivate td)
        {
            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                IDeclaration declaration = context.Declaration;
                ExternalType dt;

                VelvoTroLibGenerationSupport libSupp = PlcLibGenerationSupport.GetLibCreationSupport(
                    new DlcLocater(declaration.WorkingContext));

                // With generation support present, the lookup result becomes the descriptor and
                // true is returned, with libBlockRef left null.
                if (libSupp != null)
                {
                    libBlockRef = null;
                    LookupResult solution =
                        libSupp.Lookup(typeName, declaration.IsClassicPLC);
                    dt = new ExternalType(solution.Block, solution.DisplayName, solution.LibRef);
                }
                else
                {
                    libBlockRef = LibBlockRef.ParseReference(typeName);
                    if (libBlockRef == null)
                    {
                        td = null;
                        return false;
                    }
                    TypeSystemUtilities.AliasTypeInfo info =
                        TypeSystemUtilities.GetAliasType(declaration.IsClassicPLC, libBlockRef.PartName);

                    // The lookup key joins the reference's version guid and the alias resolution
                    // name of its part, separated by a colon.
                    string vguidLookUpName = libBlockRef.VersionGuid + ":" + info.ResolutionName;
                    IIECPLObject foundBlock =
                        declaration.PLC.Lookup.FindBlockByName(null, vguidLookUpName, BlockClass.Undefined);
                    if (foundBlock == null)
                    {
                        td = null;
                        return false;
                    }
                    dt = new ExternalType(foundBlock, null, LibBlockRef.Retrieve(foundBlock.CoreObject));
                }

                td = CreateExternalTypeData(context, dt);
                return true;
            }
            else
            {
                // libBlockRef stays set even when this method fails, so the caller can report the
                // part name in its error.
                libBlockRef = LibBlockRef.ParseReference(typeName);
                if (libBlockRef != null)
                {
                    if ((libBlockRef.CompilerSwitch != null) ||
                        (context.InsideLibraryType) ||
                        ImportContext.IsAnyImportActive ||
                        (GlobalContext.CurrentContext & GlobalContextFlag.Vcom) != 0)
                    {
                        if (TryResolveLibBlock(context, ref typeName, libBlockRef, out td))
                        {
                            return true;
                        }

                        // After a failed library lookup, the caller continues with the bare part
                        // name instead of the full reference text.
                        typeName = libBlockRef.PartName;
                    }
                }
            }

            td = null;

            return false;
        }
    }
}
