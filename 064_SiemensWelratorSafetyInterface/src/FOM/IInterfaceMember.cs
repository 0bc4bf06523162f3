using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM.InternalBlockInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// API for managing data interface members<para/>
  /// May an interface, section or variable
  /// <para/>
  /// <b>Do not implement this interface in code outside the failsafe API</b>
  /// </summary>
  public interface IInterfaceMember
  {
    /// <summary>
    /// Gets name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the full name
    /// </summary>
    string FullName { get; }

    /// <summary>
    /// Gets data type of member
    /// </summary>
    ITypeData TypeData { get; }

    /// <summary>
    /// Gibt die Instanz zurüvk die zu dem <see cref="TypeData"/> gehört zurück and verfügt außerdem über die eigenschaften des <see cref="DataMemberContext"/>(<see cref="IInterfaceMember.DataMemberContext"/>) - z.b. ist das <see cref="TypeData"/> eine elementare Variable
    /// </summary>
    /// <param name="typeData">Instanz zu <see cref="TypeData"/></param>
    /// <returns>falls keine Instanz gefunden kann wird null zurückgegeben</returns>
    DataMemberContext GetDataMemberContextAndTypeData(out ITypeData typeData);

    /// <summary>
    /// Gibt die Instanz zurüvk die zu dem <see cref="TypeData"/> gehört zurück and verfügt außerdem über die eigenschaften des <see cref="DataMemberContext"/>(<see cref="IInterfaceMember.DataMemberContext"/>) - z.b. ist das <see cref="TypeData"/> eine elementare Variable. Die übergebene lazyParentTypeOnDemand Proprtiy erlaubt es für GlobalDb Member dessen typeData abzufragen
    /// </summary>
    /// <param name="lazyParentTypeData">Liefert null oder keine Instanz für normale membereder Interface. Liefert TypeData für die GlobalDB, weil die Definition des globalDB im normalen TypeData nicht konstruiert werden kann.</param>
    /// <param name="typeData">Instanz zu <see cref="TypeData"/></param>
    /// <returns>falls keine Instanz gefunden kann wird null zurückgegeben</returns>
    DataMemberContext GetDataMemberContextAndTypeData(System.Lazy<ITypeData> lazyParentTypeData, out ITypeData typeData);

    /// <summary>
    /// Gibt den bereich des member zurüvk (input, output, lkl...)
    /// </summary>
    Section Section { get; }

    /// <summary>
    /// Determines if member is a Parameter_NeedsChange or a Parameter_OnlyAtRuntime or a Parameter_Reference and only referenced by parent structure
    /// </summary>
    bool IsReferenceOnlyMember { get; }

    /// <summary>
    /// Try to get an explicit typed value variable with a new value
    /// </summary>
    /// <param name="value"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    bool TryGetExplizitIdbValue<T>(out T value);

    /// <summary>
    /// A comment attached to this member
    /// </summary>
    CoreTextAttribute Comments { get; set; }

    /// <summary>
    /// Determines if a comment is attached to this member
    /// </summary>
    bool HasComments { get; }

    /// <summary>
    /// Tries to get a comment attached to this member
    /// </summary>
    /// <param name="coreTextAttribute">A comment attached to this member resolved with the language setting of the interface member</param>
    /// <returns>Which can be null if no comment is attached</returns>
    bool TryGetComments(out CoreTextAttribute coreTextAttribute);

    /// <summary>
    /// Determines if an error is indicated for this member. Warnings does not count as errors
    /// </summary>
    bool HasErrors { get; }

    /// <summary>
    /// Determines if an error is attached to this member
    /// </summary>
    /// <param name="feedbackMessage">The feedback message</param>
    /// <returns>true if the member contains the error</returns>
    bool ContainsError(FeedbackMessage feedbackMessage);

    /// <summary>
    /// Child members of this member only available for structures, hierarchical structures, interfaces or sections - does not support parameter_reference element types
    /// </summary>
    /// <remarks>Hint: This call may be expensive if you will check for "member != null". Than the member cannot be enumerated. A good way to get it is <see cref="IContainedMembers"/></remarks>
    IEnumerable<IInterfaceMember> Children { get; }

    /// <summary>
    /// Parent which contains this member
    /// </summary>
    IInterfaceMember Parent { get; }

    /// <summary>
    /// List of parents - you can move up the tree
    /// </summary>
    IEnumerable<IInterfaceMember> Parents { get; }

    /// <summary>
    /// Determines if this member has a parent - only interface object has no parent member, this has a parent object reference
    /// </summary>
    bool HasParent { get; }

    /// <summary>
    /// The block from which this member comes from
    /// </summary>
    IOfflineBlockBase Block { get; }

    /// <summary>
    /// Determines if the block object reference exists
    /// </summary>
    bool HasBlock { get; }

    /// <summary>
    /// Udt (e.g., INT, or enum or NETStruct)
    /// </summary>
    IUdt Udt { get; }

    /// <summary>
    /// Determines if this element is the UDT (right side of the typ column in the interface editor)
    /// </summary>
    bool IsUdt { get; }

    /// <summary>
    /// Gets if this element is the UDT (right side of the typ column in the interface editor) - is the member or "Parameter_NeedsChange" or "member" from the type interface
    /// <br/>
    /// Only member of the interface which was derived from a type interface contains a value
    /// </summary>
    IUdt RelatedUdtFromTypeInterface { get; }

    /// <summary>
    /// If this member is a member from a block interface derived from a type interface
    /// </summary>
    bool IsMemberOfUdtTypeInterface { get; }

    /// <summary>
    /// Try to get the <see cref="IUdt"/> from a related type interface member
    /// <remarks>
    /// Is false for every member that is not derived from a type interface
    /// </remarks>
    /// </summary>
    /// <param name="udt"></param>
    /// <returns>Type of this member. Is null for every member that is not derived from a type interface </returns>
    bool TryGetUdtFromRelatedTypeInterface(out IUdt udt);

    /// <summary>
    /// Determines if this member is "Multi_Instance" model member or one of its "parents"
    /// </summary>
    bool IsMultiInstance { get; }

    /// <summary>
    /// The block which is relating to the member - e.g., the iDB name and not the FB name
    /// </summary>
    IOfflineBlockBase MultiInstanceBlock { get; }

    /// <summary>
    /// Determines if a multiinstance model subelement or a multiinstance model containing subelements
    /// </summary>
    bool HasMultiInstanceBlock { get; }

    /// <summary>
    /// Try to find the "Multi_Instance" model
    /// </summary>
    /// <param name="multiInstanceBlock">tbd</param>
    /// <returns>could be null if nto found</returns>
    bool TryGetMultiInstanceBlock(out IOfflineBlockBase multiInstanceBlock);

    /// <summary>
    /// The multiinstance member a subelement of?
    /// </summary>
    IInterfaceMember MultiInstanceParent { get; }

    /// <summary>Determines if a multiinstance block is a multiinstance member or one of its children.
    /// Always true if <see cref="IsMultiInstance"/> is true.</summary>
    bool IsMemberOfMultiInstanceDeep { get; }

    /// <summary>
    /// Flattens the index of n-d array and returns it as a vector
    /// </summary>
    int[][] ArrayIndices { get; }

    /// <summary>
    /// Name of the base array e.g. array[1..10] of <see cref="IInReference.Name"/> is array
    /// Works with idb element, structures can return null
    /// </summary>
    string ArrayName { get; }

    /// <summary>
    /// Proxy for <see cref="GetDataMemberContextAndTypeData(out Siemens.Simatic.PlcLanguages.Public.BlockInterface.ITypeData)"/>
    /// </summary>
    DataMemberContext DataMemberContext { get; }

    /// <summary>Expected state check of a general TypeData property object</summary>
    bool AreYouA(DataMemberContext expected);

    /// <summary>
    /// Switch for checking if a member is A but not B
    /// </summary>
    /// <param name="a">is A</param>
    /// <param name="b">is not B</param>
    /// <returns></returns>
    bool AreYouAAndNotB(DataMemberContext a, DataMemberContext b);

    /// <summary>
    /// Expected state check of a general TypeData property object
    /// </summary>
    /// <param name="expected">Is not A</param>
    bool AreYouNotA(DataMemberContext expected);
  }
}
