/*
 * Holds one block interface parameter as an ident: its name, section, area, flags, type and the id
 * path that locates its member in the owning block's interface. Three constructors fill the same
 * properties from parameter data, from a live interface member with its parameter-attribute
 * service, or from explicit values. Each constructor derives connectability from the section and
 * editor visibility from the flags. The stored parent block interface info is the route to the
 * owning block, used both to resolve the member by id path and to refresh the id path by name
 * lookup.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal.Farc;
using Siemens.Welrator.Lang.IdentManager.DOL.DataSources;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Arguments;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Symbols.Internal.ServiceTypes;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Diagnostics;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using InterfaceFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [DebuggerDisplay("BlockParameter Name={Name} IdPath={IdPathForDebuggerDisplay}")]
    internal sealed class BlockParameterInfo: IBlockParameterInfoPrivate, IBlockParameterInfo
    {
        /// <summary>
        /// Visibility taken only from the VisibleInEditor flag at construction; IsVisibleInEditor
        /// refines it against the member's user attribute.
        /// </summary>
        private readonly bool m_IsVisibleInEditor;
        /// <summary>
        /// Parent interface ident; the owning-block and read-only lookups cast it to
        /// IBlockInterfaceInfoInternal and IIdentPrivate, so it has to implement those as well or
        /// the casts throw.
        /// </summary>
        private IBlockInterfaceInfoPrivate m_BlockInterfaceInfoIdent;

        /// <summary>
        /// Builds from parameter data; no default value is read, so HasDefault stays false and
        /// DefaultValue stays null.
        /// </summary>
        internal BlockParameterInfo(IBlockParameterInfoData paraInfo, IBlockInterfaceInfoPrivate blockInterfaceInfoIdent)
        {
            Area = paraInfo.Area.ToInterfaceArea();
            Name = paraInfo.Name;
            Section = paraInfo.Section.ToInterfaceSection();
            ImType = ImTypeFactory.CreateImTypeFromOperandSoftwareType(paraInfo.Type);
            IsRequired = paraInfo.IsRequired;
            InterfaceFlags = paraInfo.Flags.ToInterfaceFlags();
            GenericName = paraInfo.GenericName;
            HasDefault = false;
            m_IsVisibleInEditor = ((paraInfo.Flags.ToInterfaceFlags() & InterfaceFlags.VisibleInEditor) > 0);
            // A parameter in the Temp section is never connectable; every other section is.
            IsConnectable = !(Section == Section.Temp);

            IdPath = IdentManagerStaticHelper.GetUIntArray(paraInfo.IdPath);
            m_BlockInterfaceInfoIdent = blockInterfaceInfoIdent;
        }

        internal BlockParameterInfo(IMember callParameter, bool required, IBlockInterfaceInfoPrivate blockInterfaceInfoIdent)
        {
            if (callParameter == null)
            {
                throw new ArgumentNullException("callParameter");
            }

            Area = MemberUtilities.GetRemanenceForCompiler(callParameter);
            Name = callParameter.Name;
            Section = callParameter.Section;
            ImType = ImTypeFactory.CreateImTypeForMember(callParameter);

            // The member's parameter-attribute service supplies the flags, the generic name and
            // the default value.
            IParameterAttributesInternal parameterAttributesInternal = callParameter.GetService<IParameterAttributesInternal>();

            InterfaceFlags = parameterAttributesInternal.InterfaceFlags;
            GenericName = parameterAttributesInternal.GenericName;
            DefaultValue = parameterAttributesInternal.DefaultValue;
            // A null or empty default string counts as no default, so HasDefault stays false.
            if (!String.IsNullOrEmpty(DefaultValue))
            {
                HasDefault = true;
            }

            m_IsVisibleInEditor = ((InterfaceFlags & InterfaceFlags.VisibleInEditor) > 0);
            // Required if the caller passes true or the Required flag is set; for example,
            // required false with the flag set still yields true.
            IsRequired = required || ((InterfaceFlags & InterfaceFlags.Required) > 0);
            IsConnectable = !(Section == Section.Temp);

            IdPath = callParameter.MemberID.IdPathArray;
            m_BlockInterfaceInfoIdent = blockInterfaceInfoIdent;
        }

        /// <summary>
        /// Explicit-value constructor; like the data constructor, it sets no default value.
        /// </summary>
        internal BlockParameterInfo(string name, string genericName, Section section, IImType type, ParameterArea area,
            bool isRequired, InterfaceFlags flags, uint[] idPath, IBlockInterfaceInfoPrivate blockInterfaceInfoIdent)
        {
            Area = area;
            Name = name;
            Section = section;
            ImType = type;
            InterfaceFlags = flags;
            GenericName = genericName;
            HasDefault = false;

            IsConnectable = !(Section == Section.Temp);

            m_IsVisibleInEditor = ((flags & InterfaceFlags.VisibleInEditor) > 0);
            IsRequired = isRequired;

            IdPath = idPath;
            m_BlockInterfaceInfoIdent = blockInterfaceInfoIdent;
        }
        public ParameterArea Area { get; }

        /// <summary>
        /// Settable so that UpdateIdPath can replace it when a name lookup matches.
        /// </summary>
        public uint[] IdPath { get; set; }

        public string Name { get; }

        /// <summary>
        /// returns GenericName or destination type name if parameter is generic
        /// </summary>
        public string GenericName { get; }

        public Section Section { get; }

        /// <summary>
        /// Returns the Parameter Type.
        /// Type is an OperandSoftwareType in case of PLC Parameter and a non-extended type in case of CommConnectionType etc.
        /// </summary>
        public ISplSwType Type
        {
            // Delegates to the intermediate type, so it reflects whichever ImType the constructor
            // built.
            get
            {
                return ImType.SplSwType;
            }
        }

        /// <summary>
        /// Returns the Il Type.
        /// </summary>
        public IImType ImType { get; }
        public InterfaceFlags InterfaceFlags { get; }

        public ICoreObject GetOwningBlock()
        {
            // Yields null when the parent has no type operand.
            return ((IBlockInterfaceInfoInternal)m_BlockInterfaceInfoIdent).TypeOperand?.GetBlock();
        }

        /// <summary>
        /// The read-only mode check runs first, so it can throw even when the id path is empty.
        /// </summary>
        public IMember GetMember()
        {
            ((IIdentPrivate)m_BlockInterfaceInfoIdent).EnsureNotInReadOnlyMode();

            // A null or empty id path returns null without building a view.
            if ((IdPath == null || IdPath.Length == 0))
            {
                return null;
            }

            // Builds a structural view of the owning block's interface and finds the member by id
            // path; a null view yields null.
            IMemberRoot root = BlockInterfaceHelper.CreateStructuralView(GetOwningBlock());
            return root?.Find(IdPath);
        }

        public string DefaultValue { get; }
        public bool HasDefault { get; }

        public bool IsVisibleInEditor
        {
            get
            {
                // A cleared flag means hidden, with no member lookup.
                if (!m_IsVisibleInEditor)
                {
                    return m_IsVisibleInEditor;
                }
                IMember member = GetMember();
                if (member != null)
                {
                    IUserAttributeService uas = member.GetService<IUserAttributeService>();
                    // With the flag set, the member is visible only when its S7_HiddenAssignment
                    // user attribute equals exactly Show; any other value hides it.
                    return ("Show" == uas.GetAttributeValue("S7_HiddenAssignment"));
                }
                else
                {
                    // If the member cannot be resolved, the flag alone decides, so the result is
                    // true.
                    return true;
                }
            }
        }

        public bool IsConnectable { get; }
        public bool IsEdgeDriven
        {
            get
            {
                // Returns false in every case.
                return false;
            }
        }

        public bool IsRequired { get;  }

        public void SetParentBlockInterfaceInfo(IBlockInterfaceInfoPrivate parent)
        {
            // Later GetOwningBlock, GetMember and UpdateIdPath calls go through the new parent.
            m_BlockInterfaceInfoIdent = parent;
        }

        public void UpdateIdPath()
        {
            var dataView = BlockInterfaceHelper.CreateDataView(GetOwningBlock());
            if (dataView == null)
            {
                return;
            }
            // The lookup uses the parameter name alone as a one-element access path in the owning
            // block's data view.
            AccessPath path = new AccessPath();
            path.Add(Name);

            var accessResult = dataView.Lookup(path);
            // Only a MatchAcrossAggregate result updates IdPath; any other state, or a missing
            // data view, leaves the old path in place.
            if (accessResult.State == AccessLookupResult.MatchAcrossAggregate)
            {
                IdPath = accessResult.Member.MemberID.IdPathArray;
            }
        }
    }
}
