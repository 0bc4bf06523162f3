/*
 * Describes one object type through a type id, a fixed full-name string and many relation ids, and
 * creates objects of that type. All five factory methods forward to GeneratedCodeHelper with the
 * shared TypeId. When a caller leaves out the parent or the creation parameters, they are passed
 * as null, so the helper alone decides how an object is built and attached. The relation ids are
 * split between the outer class and the nested InRelations class, and twenty-two names occur in
 * both. All state is static and readonly and is set once, when the class's static field
 * initialisers run.
 */
using System;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Model.OOP
{
    /// <summary>
    /// The attribute tags the class as tool-produced, which analysis and coverage tools use to
    /// treat it as generated code. Being static, the class cannot be instantiated; every member is
    /// reached through the class name.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class MethodData
    {
        /// <summary>
        /// Creates one object of this class's type in the given context with no parent and no
        /// creation parameters. It passes default for both, which is null because ICoreObject and
        /// ICreateParams are interface types.
        /// </summary>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            // The type id is read from the static field rather than taken from the caller, so
            // every object made here is of the type fixed by TypeId.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, default(Siemens.Automation.ObjectFrame.ICoreObject), default(Siemens.Automation.ObjectFrame.ICreateParams));
        }
        /// <summary>
        /// Creates one object of this class's type and hands parent to the helper, while
        /// createParams stays null. Calling this with a null parent makes exactly the same helper
        /// call as the single-argument overload.
        /// </summary>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            // Only the parent argument differs from the call in the first overload; the type id
            // and the null creation parameters are identical.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, default(Siemens.Automation.ObjectFrame.ICreateParams));
        }
        /// <summary>
        /// Full single-object overload. The other two reduce to this one by supplying null for the
        /// arguments they omit. For example, CreateInstance(ctx, p) equals CreateInstance(ctx, p,
        /// null).
        /// </summary>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            // No argument is checked here, so a null context, parent or createParams reaches the
            // helper unchanged, and the helper's own behaviour decides the outcome.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        /// <summary>
        /// Requests count objects of this class's type under parent in one call, with no creation
        /// parameters. The result comes back as a single ICoreObjectCollection instead of separate
        /// objects.
        /// </summary>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, System.Int32 count)
        {
            // count is passed through untouched. Zero, negative or very large values are not
            // filtered here, so their effect is whatever GeneratedCodeHelper.CreateInstances does
            // with them.
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, default(Siemens.Automation.ObjectFrame.ICreateParams));
        }
        /// <summary>
        /// Batch variant that also forwards createParams. The three-argument CreateInstances is
        /// this overload with createParams set to null.
        /// </summary>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, System.Int32 count, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            // Same helper and same TypeId as the overload above, so the two batch methods differ
            // only in the last argument.
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>
        /// Type id shared by every factory method, built once from a fixed integer by
        /// GeneratedCodeHelper.CreateTypeId. Because it is static readonly and not const, other
        /// assemblies read the value at run time instead of copying it at compile time. The first
        /// access to a static field runs the initialisers, so the factory methods always see it
        /// set.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2235394);
        /// <summary>
        /// The outer relation ids start here. Each field wraps exactly one integer literal through
        /// CreateRelationId, and no initialiser reads another field. Static initialisers run in
        /// text order, but fields can be reordered or inserted without changing any other field's
        /// value.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Interface = GeneratedCodeHelper.CreateRelationId(139335);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Sources = GeneratedCodeHelper.CreateRelationId(139341);
        /// <summary>
        /// Naming a relation through one of these fields instead of repeating its integer keeps
        /// every use tied to a single definition. The numeric literal here is then the only place
        /// where that relation's value is written.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BracketOwnerToBracketGroupForSWObjects = GeneratedCodeHelper.CreateRelationId(2236420);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = GeneratedCodeHelper.CreateRelationId(2236952);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);
        /// <summary>
        /// Names built with underscores, like the one below, stay exactly as declared. Renaming a
        /// public field breaks callers bound to that name, even though its id is unchanged.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);
        /// <summary>
        /// From here on, several ids carry a trailing comment with the same integer in hexadecimal.
        /// For example, 73729 is written next to 0x12001. The compiler reads only the decimal
        /// argument, so editing one without the other lets the comment silently disagree with the
        /// value.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729 /*0x12001*/);
        /// <summary>
        /// ObsoleteAttribute with only a message makes each use of Comment raise a compiler
        /// warning, not an error. The field still holds its id, so existing callers keep compiling.
        /// InRelations has no field named Comment, and its InverseComment is not marked obsolete.
        /// </summary>
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743 /*0x1200F*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        /// <summary>
        /// DerivesTo, and IsDerivedFrom, IsInstanceOf and IsTypeOf a few lines below, all reappear
        /// in InRelations with the same integers. Code that reads either copy gets a relation id
        /// built from the same literal.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739 /*0x1200B*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740 /*0x1200C*/);
        /// <summary>
        /// Fields prefixed Inverse in this class have no same-named counterpart in InRelations. Any
        /// pairing between them and InRelations fields is not expressed in this code and cannot be
        /// inferred from the names alone.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        /// <summary>
        /// This field and its neighbours below carry hexadecimal comments, like those starting at
        /// Children. The rule is the same: the decimal literal is authoritative.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771 /*0x1202B*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783 /*0x12037*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779 /*0x12033*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738 /*0x1200A*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736 /*0x12008*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737 /*0x12009*/);
        /// <summary>
        /// This outer Parent uses a different integer from InRelations.Parent further down. It is
        /// the only name in both classes whose values disagree. Inside InRelations, a bare Parent
        /// resolves to the nested field, so code there must write MethodData.Parent to reach this
        /// one.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730 /*0x12002*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775 /*0x1202F*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        /// <summary>
        /// TRefParent and TextualReferences, two lines below, are also declared in InRelations with
        /// the same integers.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746 /*0x12012*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = GeneratedCodeHelper.CreateRelationId(73731 /*0x12003*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745 /*0x12011*/);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777 /*0x12031*/);
        /// <summary>
        /// The two SubstituteAlarmContainer fields below are repeated in InRelations with identical
        /// integers. LinkedAlarms and AttachedAlarms exist only in this outer class.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LinkedAlarms = GeneratedCodeHelper.CreateRelationId(4202506);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AttachedAlarms = GeneratedCodeHelper.CreateRelationId(4202502);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
        /// <summary>
        /// The event-named relations from here to UpdateEvents keep their spelling exactly as
        /// declared. Each takes its own literal, so none of them can collide with another through a
        /// shared initialiser.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CPURedundancyErrorrEvents = GeneratedCodeHelper.CreateRelationId(2236518);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CodeBlockData2IpoEvents = GeneratedCodeHelper.CreateRelationId(2236488);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CodeBlockExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238470);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CommunicationEvents = GeneratedCodeHelper.CreateRelationId(2236476);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CyclicInterruptEvents = GeneratedCodeHelper.CreateRelationId(2236470);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodeBlockDataToInfoData = GeneratedCodeHelper.CreateRelationId(2236424);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IOAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236486);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IORedundancyErrorrEvents = GeneratedCodeHelper.CreateRelationId(2236516);
        /// <summary>
        /// ImplementationToReferencingObjects is one of the names also declared in InRelations with
        /// the same integer. Changing the literal in one place leaves the other copy on the old
        /// value.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ImplementationToReferencingObjects = GeneratedCodeHelper.CreateRelationId(2236428);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LookAheadEvents = GeneratedCodeHelper.CreateRelationId(2236520);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId OBConstant = GeneratedCodeHelper.CreateRelationId(2236429);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PeripheralAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236482);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ProfileEvents = GeneratedCodeHelper.CreateRelationId(2236502);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ProgrammingErrorEvents = GeneratedCodeHelper.CreateRelationId(2236484);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PullPlugEvents = GeneratedCodeHelper.CreateRelationId(2236478);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RackStationFailureEvents = GeneratedCodeHelper.CreateRelationId(2236480);
        /// <summary>
        /// ReferencedImplementations is obsolete here and again in InRelations, with the same
        /// integer and the same warning-only attribute in both places.
        /// </summary>
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedImplementations = GeneratedCodeHelper.CreateRelationId(2236427);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId StatusEvents = GeneratedCodeHelper.CreateRelationId(2236506);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464656);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SynchronousCycleEvents = GeneratedCodeHelper.CreateRelationId(2236508);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SystemTextLists = GeneratedCodeHelper.CreateRelationId(2236431);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TimeDelayEvents = GeneratedCodeHelper.CreateRelationId(2236466);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TimeOfDayEvents = GeneratedCodeHelper.CreateRelationId(2236468);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TransformationEvents = GeneratedCodeHelper.CreateRelationId(2236514);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UpdateEvents = GeneratedCodeHelper.CreateRelationId(2236504);
        /// <summary>
        /// BlockComment is not marked obsolete, unlike the eight relations directly below it, so
        /// using it raises no warning.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = GeneratedCodeHelper.CreateRelationId(2236425);
        /// <summary>
        /// This starts a run of eight obsolete relations whose names begin with From and end in
        /// AlwaysCopy or NeverCopy. All eight reappear in InRelations with the same integers and
        /// the same attribute. Removing them from one class leaves the other set still compiling.
        /// </summary>
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
        /// <summary>
        /// TOProxy exists only in this class. InRelations declares TOProxySource with its own,
        /// different literal.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = GeneratedCodeHelper.CreateRelationId(2236524);
        /// <summary>
        /// Class and the five fields after it close the outer list. None of them has a same-named
        /// field in InRelations.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Class = GeneratedCodeHelper.CreateRelationId(2239490);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);
        
        /// <summary>
        /// Fixed literal naming the type. It does not match this class's own C# namespace, so
        /// renaming or moving the class leaves the string unchanged. It must be edited by hand if
        /// it is meant to follow.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.OOP.MethodData";
        
        /// <summary>
        /// The second group of relation ids, reached as MethodData.InRelations.Name. It shares
        /// twenty-two field names with the outer class. Twenty-one of those are built from the same
        /// integer as their outer twin, and only Parent differs. Because the nested class has its
        /// own field initialisers, its fields are initialised separately from the outer ones, on
        /// first access to a nested field.
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// Like the outer fields, each nested field wraps one independent literal, so adding or
            /// reordering fields here does not affect any existing value.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);
            /// <summary>
            /// IsGeneratedFrom and GeneratedByThis, four lines below, repeat outer fields with
            /// identical integers. Either qualified name yields a relation id from the same
            /// literal.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ConstantOf2 = GeneratedCodeHelper.CreateRelationId(2236430);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferenceBy2 = GeneratedCodeHelper.CreateRelationId(2236432);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            /// <summary>
            /// DataTypeRef has no same-named outer field. The outer DataTypeRefInverse is built
            /// from a different integer.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);
            /// <summary>
            /// The hexadecimal-tagged fields from here to ResourceAllocatorObjects follow the outer
            /// convention: only the decimal argument counts.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778 /*0x12032*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774 /*0x1202E*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776 /*0x12030*/);
            /// <summary>
            /// Children, DerivesTo, IsDerivedFrom, IsInstanceOf, IsTypeOf, TRefParent and
            /// TextualReferences below are exact repeats of the outer fields of those names and
            /// values.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729 /*0x12001*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739 /*0x1200B*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738 /*0x1200A*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736 /*0x12008*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737 /*0x12009*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746 /*0x12012*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745 /*0x12011*/);
            /// <summary>
            /// InverseTarget appears only here. The outer Target is built from a different integer.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756 /*0x1201C*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = GeneratedCodeHelper.CreateRelationId(2236426);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);
            /// <summary>
            /// InverseComment carries no obsolete attribute, unlike the outer Comment, so using it
            /// compiles without a warning.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744 /*0x12010*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = GeneratedCodeHelper.CreateRelationId(73770 /*0x1202A*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782 /*0x12036*/);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);
            /// <summary>
            /// Same names and integers as the outer SubstituteAlarmContainer pair. Editing one copy
            /// without the other makes the two classes disagree.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BracketGroupForSWObjectsToBracketChildren = GeneratedCodeHelper.CreateRelationId(2236421);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CPURedundancyErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236517);
            /// <summary>
            /// ImplementationToReferencingObjects and ReferencedImplementations, which follows,
            /// mirror the outer fields exactly, including the obsolete attribute on the second.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ImplementationToReferencingObjects = GeneratedCodeHelper.CreateRelationId(2236428);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedImplementations = GeneratedCodeHelper.CreateRelationId(2236427);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromInfoDataToCodeBlockData = GeneratedCodeHelper.CreateRelationId(2236423);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CommunicationEventParent = GeneratedCodeHelper.CreateRelationId(2236475);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CyclicInterruptEventParent = GeneratedCodeHelper.CreateRelationId(2236469);
            /// <summary>
            /// The eight obsolete From...Copy relations repeat here with the same integers as in
            /// the outer class. Each use through either class raises the same compiler warning.
            /// </summary>
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
            /// <summary>
            /// The event-parent relations from here to UpdateEventParent exist only in InRelations.
            /// Each takes its own literal, distinct from the similarly named event relations in the
            /// outer class.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IOAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236485);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IORedundancyErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236515);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IpoEventParent = GeneratedCodeHelper.CreateRelationId(2236487);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LookAheadEventParent = GeneratedCodeHelper.CreateRelationId(2236519);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PeripheralAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236481);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ProfileEventParent = GeneratedCodeHelper.CreateRelationId(2236501);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ProgrammingErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236483);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PullPlugEventParent = GeneratedCodeHelper.CreateRelationId(2236477);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RackStationFailureEventParent = GeneratedCodeHelper.CreateRelationId(2236479);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId StatusEventParent = GeneratedCodeHelper.CreateRelationId(2236505);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SynchronousCycleEventParent = GeneratedCodeHelper.CreateRelationId(2236507);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = GeneratedCodeHelper.CreateRelationId(2236523);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TimeDelayEventParent = GeneratedCodeHelper.CreateRelationId(2236465);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TimeOfDayEventParent = GeneratedCodeHelper.CreateRelationId(2236467);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TransformationEventParent = GeneratedCodeHelper.CreateRelationId(2236513);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UpdateEventParent = GeneratedCodeHelper.CreateRelationId(2236503);
            /// <summary>
            /// This Parent is built from a different integer than the outer MethodData.Parent,
            /// making it the one shared name whose two values differ. The two fields cannot be
            /// swapped for one another.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238469);
            /// <summary>
            /// From here on, the fields exist only in InRelations.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            /// <summary>
            /// TypeOperandToProgramObj and TypeOperandToProgramObject on the next line are separate
            /// fields with different integers. They are not aliases, and choosing one in place of
            /// the other names a different relation.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = GeneratedCodeHelper.CreateRelationId(2236951);
            /// <summary>
            /// Methods is a nested-only name. The nearby outer field Class uses its own literal,
            /// and no link between the two is declared here.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Methods = GeneratedCodeHelper.CreateRelationId(2239489);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentSupervisionFB = GeneratedCodeHelper.CreateRelationId(4464655);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
            /// <summary>
            /// InverseInterfaceComments and the remaining fields are the last nested ids. As with
            /// every field here, only the decimal literal defines its value.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);
        }
        
    }
}
