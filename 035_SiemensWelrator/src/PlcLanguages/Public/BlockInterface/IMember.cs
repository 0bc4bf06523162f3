using System.Diagnostics;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Attributes;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IOFramework.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;



/*
 * Represents the member. This is the common interface of every kind of member. You can use this interface when
 * iterating over the collection.
 */

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Represents a block-interface member.</summary>
    [PublicUse]
    public interface IMember : IMemberContainer
    {
        // ------ Member Properties -------

        /// <summary>Sets/gets the accessibility of the member value.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Accessibility Accessibility { get; set; }

        /// <summary>Sets/gets the retain area. This property may not be relevant for all target architectures.</summary>
        ParameterArea Remanence { get; set; }

        /// <summary>Gets whether the member belongs to the base of the instance DB if there is one.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsBase { get; }

        /// <summary>Sets/gets whether this member is visible for HMI devices.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsHmiAccessible { get; set; }

        /// <summary>Sets/gets whether this member is readonly for HMI devices.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsHmiReadonly { get; set; }

        /// <summary>Sets/gets whether this member is visible for HMI devices.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsHmiVisible { get; set; }

        /// <summary>Getter for IMember_IsOverlayMember. Sets/Gets whether this member is marked as an overlay member.</summary>
        bool IsOverlayMember { get; set; }

        /// <summary>If this member is an overlay member then output the overlaying member instance.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IMember OverlayOfMember { get; }

        // ------ Member Values and Comments -------

        /// <summary>Returns the parent member.</summary>
        new IMemberContainer Parent { get; }

        /// <summary>Sets/gets the value of the member as it is displayed.</summary>
        string DisplayValue { get; set; }

        /// <summary>Gets the default value of the member.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string DefaultValue { get; }

        /// <summary>Returns the value of the member from the given source.</summary>
        string GetValue(ValueSource source = ValueSource.Any);

        /// <summary>Returns the value content of the member from the given source.</summary>
        Value GetValueContent(ValueSource source = ValueSource.Any);

        /// <summary>Sets the value of the member.</summary>
        bool SetValue(object value, bool throwIfTypeIsNotSupported = true);

        /// <summary>Determines if the member can have a value.</summary>
        bool CanHaveValue();

        /// <summary>Gets the snapshot value of the member.</summary>
        string SnapshotValue { get; }

        /// <summary>Sets/gets the comment of the member.</summary>
        string Comment { get; set; }

        /// <summary>Sets the comment of the member for the given culture.</summary>
        void SetComment(string value, CultureInfo ci = null, bool calculateMemberIdforAoSMember = true);

        /// <summary>Sets the comment of the member from a text attribute.</summary>
        void SetComment(CoreTextAttribute value);

        /// <summary>Returns the comments of the member from the given source.</summary>
        CoreTextAttribute GetComments(CommentSource source = CommentSource.Any, bool createIfNotExists = false);

        /// <summary>Gets or sets the ParameterAccess of this member.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool SetPoint { get; set; }

        /// <summary>Determines if a member should be deletable by the user.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsUserDeletable { get; set; }

        /// <summary>Determines if a member should be invisible for the user.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsUserVisible { get; set; }

        /// <summary>Determines if the initial value of a member should be changeable by the user.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsUserReadOnly { get; set; }

        /// <summary>
        ///   Determines if the comment of a member should be changeable by the user, This property should be used in
        ///   addition to IsUserReadOnly to determine if a comment of a member may be changed. This is different in the case when
        ///   using mixed readonly , scenarios like create FB based option widgets. This property is currently false only for base
        ///   member of the option widget.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsCommentUserReadOnly { get; set; }

        // ------ Member Position and Structure -------

        /// <summary>
        ///   Returns the external block parent member. Accessing the parent of an external block the data type
        ///   container will be returned.
        /// </summary>
        IMemberContainer InsideExternalMember { get; }

        /// <summary>
        ///   Returns where the item is declared. If it is in an external data block returns DataBlock, if in an external
        ///   FB returns FB, for an external UDT returns UDT. None indicates the item is not defined in an external source.
        /// </summary>
        TypeDataKind InsideExternal { get; }

        /// <summary>Returns the logical section that this member belongs to.</summary>
        Section Section { get; }

        /// <summary>Goes up the parent hierarchy and returns the first member that is no section.</summary>
        IMember FirstLevelMember { get; }

        // ------ Access to the memory layout of the member -------

        /// <summary>Returns the ParameterAccess of this member. Only valid for static members.</summary>
        ParameterAccess ParameterAccess { get; }

        /// <summary>
        ///   Returns the byte/bit offset from the start of the ANY. Returns an empty object when the Memberlayout is
        ///   obviously wrong or not yet calculated.
        /// </summary>
        Location Location { get; }

        /// <summary>Returns the memory layout of the block or member.</summary>
        IMemoryLayout MemoryLayout { get; }

        // ------ Member Identification -------

        /// <summary>Lid path for the first level of members (including multi-FB members)</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser1 Source:IMember.cs Reason:recreated on each call")]
        uint[] LidPath { get; }

        /// <summary>Member's ID which is valid within this instance/session.</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint LocalId { get; }

        /// <summary>Returns the corresponding access path.</summary>
        AccessPath AccessPath { get; }

        // ------ Member Operations -------

        /// <summary>Delete this member</summary>
        void Delete();

        /// <summary>Returns true if member can be deleted</summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IsDeletable { get; }

        // ------ Other -------

        /// <summary>The 'goto' member command.</summary>
        ICommand GotoMember(IWorkingContext uiWorkingContext, MemberProperty column = MemberProperty.Name);

        /// <summary>Creates a command that will navigate to the memeber location.</summary>
        ICommand CreateGotoLocationCommand(IWorkingContext uiWorkingContext, MemberProperty column = MemberProperty.Name);

        /// <summary>Creates a navigator for the given member.</summary>
        ILocationNavigator CreateLocationNavigator(MemberProperty column = MemberProperty.Name);
    }
}
