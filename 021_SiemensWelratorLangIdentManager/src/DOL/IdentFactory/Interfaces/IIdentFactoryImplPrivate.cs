namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using Automation.ObjectFrame;

    using CodeGenPlus.DOLExternal.MC7plus;

    using CrossReference.DOLExternal;

    using DACPrivate.DataAbstraction;

    using DOLExternal.Factory;
    using DOLExternal.Ident;
    using DOLInternal.Ident;

    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentModel;
    using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

    /// <summary>
    /// Interface of ident factory for lift issue task 2
    /// </summary>
    internal interface IIdentFactoryImplPrivate 
    {
        /// <summary>
        /// Source of reference ids for identifiers kept in the persistent dictionary.
        /// </summary>
        IRefIdProvider RefIdProviderPersIdents { get; }

        /// <summary>
        /// Source of reference ids for identifiers kept only in the temporary dictionary.
        /// </summary>
        IRefIdProvider RefIdProviderTempIdents { get; }

        // dependencies to Ident Manager
        IBaseIdentManagerPrivate MyBaseIdentManager { get; }

        /// <summary>
        /// Both the base manager and the full manager are exposed, so callers choose the narrower
        /// contract where it is enough.
        /// </summary>
        IIdentManagerPrivate MyIdentManager { get; }

        // dependencies to other subsystems
        Administration.Interfaces.IIdentAdministrationFacade IdentDictionaryFacade { get; }

        /// <summary>
        /// checks if given structure path is complex or simple
        /// </summary>
        /// <param name="structurePath">given structure path</param>
        /// <returns>true if complex structure path</returns>
        bool IsComplexStructurePath(PathElement[] structurePath);

        /// <summary>
        /// Create access objects via forcing creation of members
        /// </summary>
        /// <param name="member">member info</param>
        IAccessObject[] CreateAccessObjects(IMember member, PathElement[] structurePath, ITypeOperand rootObject, ParameterArea area);

        /// <summary>
        /// creates accessed objects via given member info 
        /// </summary>
        /// <param name="typeOperand">given type ident</param>
        /// <param name="structurePath">array of structure path components</param>
        IAccessObject[] CreateAccessObjects(TypeOperand typeOperand, PathElement[] structurePath);


        /// <summary>
        /// Same cross-reference manager as exposed by IBaseIdentFactoryPrivate, so the factory
        /// parts share one view of cross-reference locations.
        /// </summary>
        Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi.IIdentCompatibleXRefLocationManager ExternalXRefLocationManager { get; }

        /// <summary>
        /// Factory method for identifier
        /// </summary>
        /// <param name="xrefLocation">xref location of identifier use</param>
        /// <param name="name">name of identifier</param>
        /// <param name="scope">scope of identifier</param>
        /// <param name="slice">slice of identifier</param>
        /// <returns>The created identifier</returns>
        IIdent CreateIdent(CrossRefLocation? xrefLocation, string name, OperandScope scope, AccessModifier slice);

        /// <summary>
        /// This is the basic Factory Method for Ident creation
        /// </summary>
        /// <param name="xrefLocation">xref location of identifier creation</param>
        /// <param name="ident">existiong ident which is copied by the operation</param>
        /// <returns>the created Ident</returns>
        IIdent CreateIdent(CrossRefLocation? xrefLocation, IIdent ident);

        /// <param name="xRefLocation">xref location of identifier creation</param>
        /// <param name="structurePath">structure path of identifier</param>
        /// <param name="slice">operand modifier of identifier</param>
        /// <returns>the ident with given xref, path and slice infos</returns>
        IIdent CreateIdent(CrossRefLocation? xRefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice, bool forceCreation = true);

        /// <summary>
        /// Unlike the public overloads, forceCreation has no default here, so every caller must
        /// state whether a new identifier is created when none exists.
        /// </summary>
        IIdent CreateIdentInternal(CrossRefLocation? xrefLocation, string name, OperandScope scope, AccessModifier modifier = AccessModifier.None, bool forceCreation = false);

        /// <summary>
        /// Overload without a cross-reference location, for expressions that have no source
        /// position.
        /// </summary>
        IExpression CreateExpression(int brivobexUid);

        /// <summary>
        /// The brivobexUid is the only key passed for the expression besides its location.
        /// </summary>
        IExpression CreateExpression(CrossRefLocation? xrefLocation, int brivobexUid);

        /// <summary>
        /// Labels carry a scope, so the same label text in different scopes gives different
        /// identifiers.
        /// </summary>
        ILabel CreateLabel(CrossRefLocation? xrefLocation, string labelString, OperandScope scope);

        /// <summary>
        /// This is the basic factory method for constant identifier creation
        /// </summary>
        /// <returns>the created constant identifier</returns>
        IConstant CreateConstant(CrossRefLocation? xrefLocation, string display, IInitInfo constValue, FormatFlags formatFlags);

        /// <summary>
        /// The address identifier is given only by the reference id of an existing simatic storage.
        /// </summary>
        IAddress CreateAddressIdent(CrossRefLocation? xrefLocation, int simaticStorageRefID);

        /// <summary>
        /// Unlike most factory methods, the location is not nullable, so an alarm always needs a
        /// cross-reference location.
        /// </summary>
        IAlarm CreateAlarmIdent(CrossRefLocation xrefLocation, IDBBlock dbIdent, string paramterName);

        /// <summary>
        /// Overload without a scope, so the scope is not taken from the caller.
        /// </summary>
        ISimaticStorage CreateStorageFromStructurePath(CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier slice, SimpleAccessModifier simpleAccessModifier);

        /// <summary>
        /// Internal variant without forceCreation, used by the factory parts among themselves.
        /// </summary>
        ISimaticStorage CreateStorageFromStructurePathInternal(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.Default);

        /// <summary>
        /// factory method for the creation of dbdb or db access identifiers
        /// </summary>
        ISimaticStorage CreateStorageFromStructurePath(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.Default, bool forceCreation = true);

        /// <summary>
        /// Builds the storage directly from a member, without a structure path.
        /// </summary>
        ISimaticStorage CreateSimaticStorage(CrossRefLocation? xrefLocation, IMember member);

        /// <summary>
        /// create local constant identifier for data object initialization
        /// the routine uses the static LocalConstants dictionary to guarantee that
        /// only one constant identifier for the same display string name is created.
        /// </summary>
        IConstant CreateLocalConstant(CrossRefLocation? xRefLocation, IMember member, bool checkSection);

        /// <summary>
        /// Register identifiers are keyed only by register name and operand type; there is no
        /// cross-reference location.
        /// </summary>
        INativeRegister CreateNativeRegister(RegisterName register, TypeClass operandType);

        /// <summary>
        /// Native identifiers built from the type alone carry no location or number.
        /// </summary>
        INativeIdent CreateNativeIdent(TypeClass operandType, OperandScope scope);

        /// <summary>
        /// Native identifier at a location, without a number.
        /// </summary>
        INativeIdent CreateNativeIdent(Location location, OperandScope scope);

        /// <summary>
        /// Same as the location overload, with a number added within that location.
        /// </summary>
        INativeIdent CreateNativeIdent(Location location, OperandScope scope, int number);

        /// <summary>
        /// Creates a native indirect.
        /// The reference to DB can be null (implied by a negative refID) if the pointer address denotes a system area of the CPU.
        /// </summary>
        /// <param name="pointerRefID">
        /// The simatic storage ID of the DB element (e.g. variable of VAR_DATA) pointed at by the indirect.<para/>
        /// If this variable does not denote a DB or DB element, this value is null, implied by a negative refID.
        /// </param>
        /// <param name="pointerOffset">
        /// The offset to the pointer of the indirect.
        /// </param>
        /// <param name="granted">
        /// if this flag is set accesses by this indirect aren't denied and they are logged to diagnostics <para/>
        /// this flag is not relevant for compiler and projections but for error log and LED.
        /// </param>
        /// <param name="typeSafe">
        /// determines whether this indirect is compared during the checker step
        /// </param>
        /// <param name="parentSpecificStatement">transfers the belonging to different specific pointers
        /// depending on it the indirect is compared during the checker step</param>
        /// <returns>native indirect specified by its elements DB number
        /// and offset to the corresponding AR location</returns>
        INativeIndirect CreateNativeIndirect(
            int pointerRefID,
            uint pointerOffset,
            bool granted,
            bool typeSafe,
            ParentSpecificStatement parentSpecificStatement);

        /// <summary>
        /// Creates a native indirect.
        /// The reference to DB can be null (implied by a negative refID) if the pointer address denotes a system area of the CPU.
        /// </summary>
        /// <param name="pointerRefID">
        /// The simatic storage ID of the DB element (e.g. variable of VAR_DATA) pointed at by the indirect.<para/>
        /// If this variable does not denote a DB or DB element, this value is null, implied by a negative refID.<para/>
        /// </param>
        /// <param name="slotLocation">
        /// The slot of the indirect is set, if a slot shift is applied.
        /// Otherwise it is set to null.
        /// </param>
        /// <param name="slotScope">
        /// The scope of the slot if a slot shift is applied, null otherwise.
        /// </param>
        /// <param name="slotNumber">
        /// The number of the slot if a slot shift is applied, null otherwise.
        /// </param>
        /// <param name="granted">
        /// if this flag is set accesses by this indirect aren't denied and they are logged to diagnostics <para/>
        /// this flag is not relevant for compiler and projections but for error log and LED.
        /// </param>
        /// <param name="typeSafe">
        /// determines the belonging to different specific pointers
        /// depending on it the indirect is compared during the checker step
        /// </param>
        /// <param name="parentSpecificStatement">transfers the belonging to different specific pointers.
        /// depending on it the indirect is compared during the checker step</param>
        /// <returns>native indirect comprising the indirect itself and the optional slot</returns>
        INativeIndirect CreateNativeIndirect(
            int pointerRefID,
            Location slotLocation,
            OperandScope slotScope,
            int slotNumber,
            bool granted,
            bool typeSafe,
            ParentSpecificStatement parentSpecificStatement);

        /// <summary>
        /// Creates a native indirect.
        /// The reference to DB can be null (implied by a negative refID) if the pointer address denotes a system area of the CPU.
        /// </summary>
        /// <param name="pointerScope">
        /// The scope of the pointer.
        /// </param>
        /// <param name="pointerNumber">
        /// The number of the pointer.
        /// </param>
        /// <param name="pointerLocation">
        /// The location of the pointer target. This may either be the location of a DB element
        /// or a location in the CPU's system area.
        /// </param>
        /// <param name="pointerOffset">
        /// The offset to the pointer of the indirect.
        /// </param>
        /// <param name="granted">
        /// if this flag is set accesses by this indirect aren't denied and they are logged to diagnostics <para/>
        /// this flag is not relevant for compiler and projections but for error log and LED.
        /// </param>
        /// <param name="typeSafe">
        /// determines whether this indirect is compared during the checker step
        /// </param>
        /// <param name="parentSpecificStatement">transfers the belonging to different specific pointers
        /// depending on it the indirect is compared during the checker step</param>
        /// <returns>native indirect specified by its elements DB number
        /// and offset to the corresponding AR location</returns>
        INativeIndirect CreateNativeIndirect(
            OperandScope pointerScope,
            int pointerNumber,
            Location pointerLocation,
            uint pointerOffset,
            bool granted,
            bool typeSafe,
            ParentSpecificStatement parentSpecificStatement);

        /// <summary>
        /// Creates a native indirect.
        /// The reference to DB can be null (implied by a negative refID) if the pointer address denotes a system area of the CPU.
        /// </summary>
        /// <param name="pointerScope">
        /// The scope of the indirect pointer.
        /// </param>
        /// <param name="pointerNumber">
        /// The number of the indirect pointer.
        /// </param>
        /// <param name="slotLocation">
        /// The slot of the indirect is set, if a slot shift is applied.
        /// Otherwise it is set to null.
        /// </param>
        /// <param name="slotScope">
        /// The scope of the slot if a slot shift is applied, null otherwise.
        /// </param>
        /// <param name="slotNumber">
        /// The number of the slot if a slot shift is applied, null otherwise.
        /// </param>
        /// <param name="granted">
        /// if this flag is set accesses by this indirect aren't denied and they are logged to diagnostics <para/>
        /// this flag is not relevant for compiler and projections but for error log and LED.
        /// </param>
        /// <param name="typeSafe">
        /// determines the belonging to different specific pointers
        /// depending on it the indirect is compared during the checker step
        /// </param>
        /// <param name="parentSpecificStatement">transfers the belonging to different specific pointers.
        /// depending on it the indirect is compared during the checker step</param>
        /// <returns>native indirect comprising the indirect itself and the optional slot</returns>
        INativeIndirect CreateNativeIndirect(
            OperandScope pointerScope,
            int pointerNumber,
            Location slotLocation,
            OperandScope slotScope,
            int slotNumber,
            bool granted,
            bool typeSafe,
            ParentSpecificStatement parentSpecificStatement);

        /// <summary>
        /// creates virtual local stack ident
        /// </summary>
        /// <param name="operandType">operand type</param>
        /// <returns>given virtual resource</returns>
        IVirtualResource CreateVirtualResource(TypeClass operandType);

        /// <summary>
        /// The bit size is not passed, so it is taken from the software type; the local stack type
        /// defaults to NotDefined and the navigator item to null.
        /// </summary>
        IVirtualResource CreateVirtualResource(ISplSwType operandSwType, LocalStackStorageType lStackType = LocalStackStorageType.NotDefined, IMemberContainer navigatorItem = null);

        /// <summary>
        /// An explicit bit size is given where it may differ from the size implied by the software
        /// type.
        /// </summary>
        IVirtualResource CreateVirtualResource(ISplSwType operandSwType, uint bitSize, LocalStackStorageType lStackType = LocalStackStorageType.NotDefined, IMemberContainer navigatorItem = null);

        /// <summary>
        /// Offset and length are unsigned, so a negative area position cannot be passed.
        /// </summary>
        INativeAreaAccess CreateNativeAreaAccess(Area area, uint offset, uint length);

        /// <summary>
        /// The trigger bytes are given by TIS job number, offset and bit size, with no location.
        /// </summary>
        ITriggerGlobalBytes CreateTriggerGlobalBytes(uint tisJobNo, uint offset, uint bitSize);

        /// <summary>
        /// The name path gives each name component separately instead of as one dotted string.
        /// </summary>
        IOperand CreateOperand(string[] namePath, OperandScope scope);
    }
}
