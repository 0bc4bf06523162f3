using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.Utilities;
using System;
using System.Collections.Generic;
using TypeDataKind = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents a data member of an interface
  /// </summary>
  [DigitalSignValidRange]
  public interface IFDataMember : IInterfaceMember, IContainedMembers, IContainedMembersBase<IFDataMember>
  {
    /// <summary>
    /// Gets or sets the name of the datamember.
    /// </summary>
    /// <value>The name.</value>
    [KeyClassified(ProtectionCategory.Object)]
    string Name { get; set; }

    /// <summary>
    /// Gets the value in its string representation.
    /// </summary>s
    /// <value>The value.</value>
    [KeyClassified(ProtectionCategory.Value)]
    string Value { get; }

    /// <summary>
    /// Follows the Try pattern: value is only valid when the call returns true.
    /// </summary>
    bool TryGetValue<T>(out T value);

    /// <summary>
    /// Gets or sets the comment.
    /// </summary>
    /// <value>The comment.</value>
    [KeyClassified(ProtectionCategory.Value)]
    string Comment { get; set; }

    /// <summary>
    /// Gets or sets the name of the type.
    /// </summary>
    /// <value>The name of the type.</value>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    string TypeName { get; set; }

    /// <summary>
    /// Gets the data members disk byte address.
    /// </summary>
    /// <value>The absolute offset.</value>
    [KeyClassified(ProtectionCategory.Value)]
    int AbsoluteOffset { get; }

    /// <summary>
    /// Gets the byte length of the value of the fdm.
    /// </summary>
    /// <returns>value present?byte length of the data type of the fdm:0 </returns>
    [KeyClassified(ProtectionCategory.Value)]
    int ByteLength { get; }

    /// <summary>
    /// Gets the value converted to the given output type.
    /// </summary>
    /// <typeparam name="T">The type to convert the value to.</typeparam>
    /// <returns>The value of the fdm that is stored in the persistence.</returns>
    T GetValue<T>();

    /// <summary>
    /// Sets the value of the data member.
    /// </summary>
    /// <param name="value">The value.</param>
    [KeyClassified(ProtectionCategory.Value)]
    void SetValue(object value);

    /// <summary>
    /// Resets the operand item value to the type default value
    /// </summary>
    void ResetValue();

    /// <summary>
    /// Children of the data member
    /// </summary>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    [DigitalSignValidRange(Protection = KnowHowProtectionTagType.ReadProtection, MinimumVersion = 1_00_03_00)]
    IEnumerable<IFDataMember> Children { get; }

    /// <summary>
    /// Interface of this data member
    /// </summary>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    IInterface Interface { get; }

    /// <summary>
    /// Flag to determine, if the datamember is visible for the simulation.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is user visible; otherwise, <c>false</c>.
    /// </value>
    [KeyClassified(ProtectionCategory.Value)]
    bool IsUserVisible { get; set; }

    /// <summary>
    /// Flag to determine, if the datamember is editable for the simulation.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if the value of this instance is editable by the user; otherwise, <c>false</c>.
    /// </value>
    [KeyClassified(ProtectionCategory.Value)]
    bool IsUserReadOnly { get; set; }

    /// <summary>
    /// Flag to determine, if the comment has been defined by the user (differs from the comment defined in a failsafe I/O module).
    /// </summary>
    bool IsCommentUserReadOnly { get; }

    /// <summary>
    /// Flag to determine, if the datamember can be accessed by HMI.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this datamember is accessible by HMI; otherwise, <c>false</c>.
    /// </value>
    [KeyClassified(ProtectionCategory.Value)]
    bool IsHmiAccessible { get; set; }

    /// <summary>
    /// Flag to determine, if the datamember has been defined by the user as SetPoint.
    /// </summary>
    [KeyClassified(ProtectionCategory.Value)]
    bool SetPoint { get; set; }

    /// <summary>
    /// Flag to determine, if the datamember is deletable.
    /// </summary>
    bool IsDeletable { get; }

    /// <summary>
    /// Flag to determine, if the datamember is deletable by the user.
    /// </summary>
    bool IsUserDeletable { get; }

    /// <summary>
    /// Gets the default value of the type of this member as it has been defined in the Siemens Datatype Definition.
    /// If the value is a string, null will be returned.
    /// </summary>
    string TypeDefaultValue { get; }

    /// <summary>
    /// Parent data member
    /// </summary>
    [KeyClassified(ProtectionCategory.ObjectProperty)]
    IFDataMember Parent { get; }

    /// <summary>
    /// All the parents
    /// </summary>
    IEnumerable<IFDataMember> Parents { get; }

    /// <summary>
    /// Inserts the variable at the given position.
    /// </summary>
    /// <param name="variableDefinition">The operand definition of the new variable.</param>
    /// <param name="insertPosition">The insert position.</param>
    /// <exception cref="KeyArgumentException">The datamember can be a <see cref="Lang.BlockInterface.DOLExternal.SUDT.IStandardUdt"/> or null in this case an <see cref="ArgumentNullException"/> is thrown.</exception>
    IFDataMember InsertVariableAt(IVariableDefinition variableDefinition, int insertPosition);

    /// <summary>
    /// Deletes the variable.
    /// </summary>
    void DeleteVariable();

    /// <summary>
    /// Gets the variable address information which is only set, if the data member is a failsafe variable (i/o or von neumann).
    /// </summary>
    IFailsafeAddress VariableAddress { get; }

    /// <summary>
    /// returns whether the user has defined a default value (start value)
    /// </summary>
    bool HasUserDefinedDefaultValue { get; }

    /// <summary>
    /// Returns whether the FDM has an explicitly defined default value either by the user or in the OB1 start (takes precendence). 
    /// Null case is treated as status quo.
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_00_06_00)]
    bool HasExplicitValue { get; }

    /// <summary>
    /// Flag whether the member is a inside part of a user defined type or external as standalone
    /// </summary>
    TypeDataKind InsideExternal { get; }

    /// <summary>
    /// Returns the remanence of this FDM within it´s block.
    /// Setting the Remanence to ParameterArea.Static will not work, cmp. function contract for more informationon ...
    /// </summary>
    ParameterArea Remanence { get; set; }

    /// <summary>
    /// Returns Name of Library generic InstanceDB's Member
    /// </summary>
    string LibraryGenericDisplayMemberName { get; }

    /// <summary>
    /// Returns if the FDM is in an Instance DB, that is structurally based on an inherited DB
    /// </summary>
    [DigitalSignValidRange(MinimumVersion = 1_01_06, PlatformVersion = 2)]
    bool IsInInheritedDB { get; }

    /// <summary>
    /// Returns if the FDM is "F_NVT"
    /// </summary>
    bool IsNvt { get; }
  }
}
