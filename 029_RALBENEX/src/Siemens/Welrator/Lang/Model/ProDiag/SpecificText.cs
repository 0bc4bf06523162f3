/*
 * Provides one static entry point for creating a kind of text object and for naming its relations.
 * Every CreateInstance and CreateInstances overload forwards the caller's context, optional
 * parent, optional category and optional default text to GeneratedCodeHelper, together with the
 * shared TypeId field, so the helper decides what gets built. The other fields are readonly
 * relation IDs and a type name string that callers hand to framework APIs. The outer class and the
 * nested InRelations class each hold a set of IDs, and twelve names appear in both with the same
 * number. Nothing changes after static initialization, and this class needs no call order of its
 * own.
 */
namespace Siemens.Welrator.Lang.Model.ProDiag
{
    // WARNING: this file is auto-generated.
    // Any modification will be overwritten when re-generated.
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class SpecificText
    {
        /// <summary>
        /// Passes null in the parent, category and default-text positions of the helper call; what
        /// those nulls lead to is decided by the helper, not here.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreText(context, TypeId, null, null, null);
        }

        /// <summary>
        /// Same as the context-only overload, except that the caller's parent goes in the third
        /// argument position; category and default text stay null.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreText(context, TypeId, parent, null, null);
        }

        /// <summary>
        /// Unlike the other single-instance overloads, this one calls the helper's general
        /// CreateInstance, whose declared result is not ICoreText, so the result has to be cast.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            // The cast throws InvalidCastException if the helper returns an object that does not
            // implement ICoreText; a null result passes through the cast as null.
            return (global::Siemens.Automation.ObjectFrame.ICoreText)Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// A string category is routed to CreateInstanceCoreTextWithCategoryString, while an
        /// ICoreObject category goes to CreateInstanceCoreText. Both helpers take context, TypeId,
        /// parent, category and default text in that order, so only the helper name differs.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, string category)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreTextWithCategoryString(context, TypeId, null, category, null);
        }

        /// <summary>
        /// A call written as CreateInstance(context, parent, null) does not compile: a bare null
        /// converts equally well to string, ICoreObject and ICreateParams, so the caller must cast
        /// it to pick this overload or one of the others.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, string category)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreTextWithCategoryString(context, TypeId, parent, category, null);
        }

        /// <summary>
        /// A call written as CreateInstance(context, null, "x") is ambiguous between this overload
        /// and the one taking (parent, category string). It needs a cast to string or to
        /// ICoreObject to choose between a null category and a null parent.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, string category, string defaultText)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreTextWithCategoryString(context, TypeId, null, category, defaultText);
        }

        /// <summary>
        /// This is the fullest string-category form. The other string-category single-instance
        /// overloads differ from it only by passing null for the parent, the default text, or both.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, string category, string defaultText)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreTextWithCategoryString(context, TypeId, parent, category, defaultText);
        }

        /// <summary>
        /// The category here is an object rather than a string, so the call goes through
        /// CreateInstanceCoreText with default text null. A literal null category has to be cast to
        /// ICoreObject to reach this overload.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICoreObject category)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreText(context, TypeId, parent, category, null);
        }

        /// <summary>
        /// Writing CreateInstance(context, parent, null, text) is ambiguous with the four-argument
        /// string-category overload. The null category must be cast for the call to bind here.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreText CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICoreObject category, string defaultText)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstanceCoreText(context, TypeId, parent, category, defaultText);
        }

        /// <summary>
        /// The count is forwarded unchecked, so what zero or a negative count produces is left to
        /// the helper.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            // The explicit cast gives the null a static type of ICoreObject, so it binds to the
            // helper's object-category parameter like the overload below, rather than to any other
            // reference-typed parameter the helper may accept.
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstancesCoreText(context, TypeId, parent, count, (global::Siemens.Automation.ObjectFrame.ICoreObject)null);
        }

        /// <summary>
        /// This is the many-instance counterpart of the createParams overload above. Its helper
        /// result is returned without a cast, because it already converts to ICoreObjectCollection.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        /// <summary>
        /// A string category routes to the WithCategoryString helper, as in the single-instance
        /// overloads. There is no default-text parameter in the many-instance forms.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, string category)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstancesCoreTextWithCategoryString(context, TypeId, parent, count, category);
        }


        /// <summary>
        /// A call written as CreateInstances(context, parent, 3, null) is ambiguous among the
        /// ICreateParams, string and ICoreObject overloads, so the caller must cast the null.
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICoreObject category)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstancesCoreText(context, TypeId, parent, count, category);
        }

        /// <summary>
        /// Every factory method above reads this field. Because it is static readonly, it is built
        /// once during type initialization, and the runtime completes that before any method can
        /// read it, even though the field is declared after the methods.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(4460554);

        /// <summary>
        /// Carries the same number as InRelations.Children, so both fields name one relation ID.
        /// Inside InRelations, the unqualified name Children means the nested field, not this one.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        /// The Obsolete attribute has no error flag, so any reference to Comment still compiles but
        /// raises warning CS0618.
        /// </summary>
        [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);

        /// <summary>
        /// DerivesTo, IsDerivedFrom, IsInstanceOf and IsTypeOf are declared again in InRelations
        /// with the same numbers, so code can use either class for these four.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

        /// <summary>
        /// The outer class declares only InverseConsumer and InverseProvider. The names Consumer
        /// and Provider exist only in InRelations, where they carry different numbers, so the two
        /// forms cannot be swapped.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
        /// Parent appears in both classes with one number. Target is declared only here, and
        /// InRelations has InverseTarget with a different number instead.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Alarm = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202498);

        /// <summary>
        /// Long compound names such as this one are used exactly as declared. Each is a separate ID
        /// from any similarly named field in InRelations, so matching on one does not match the
        /// other.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AlarmClassData_IDisplayNaming_DisplayName_Inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202514);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236426);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CompileUnitComment2Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236449);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreText2ExtensionDataBagBaseData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238466);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139322);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ElementComments2ParentCodeBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236447);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId EnumType_IEnumType_Comment_Inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139271);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GenericInterfaceComment2IECPLInstructionData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236452);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IPIAlarmClassData_DisplayName_inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202586);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IPIAlarmClassData_ShortName_inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202588);

        /// <summary>
        /// InverseComment and References are in both classes with the same numbers. InverseComment
        /// is not marked obsolete, unlike Comment.
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ShortName_Inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202580);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAlarm = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202545);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SupervisionSubCategoryData_Description_Inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464654);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TranslateableCommentListInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139275);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TranslateableTextListInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139273);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464662);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentUDTTypeSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464668);

        /// <summary>
        /// The namespace segment in this string differs from the C# namespace of this class, so
        /// typeof(SpecificText).FullName does not produce this value and cannot be used in its
        /// place.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.ProDiag.SpecificText";

        /// <summary>
        /// Holds a second, separate set of relation IDs. As a nested static class, it runs its own
        /// static initialization on first access, apart from the outer class. Twelve of its names
        /// also appear in the outer class, each with the same number there.
        /// </summary>
        public static class InRelations
        {
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);

            /// <summary>
            /// DisplayName here and DisplayNameInverse in the outer class are different IDs with
            /// different names. Look up the one the receiving API expects, rather than assuming
            /// they are interchangeable.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139321);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId EnumType_IEnumType_Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139270);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TranslateableCommentList = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139274);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TranslateableTextList = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139272);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

            /// <summary>
            /// As on the outer Comment, referencing this field only produces compiler warning
            /// CS0618, not an error.
            /// </summary>
            [global::System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

            /// <summary>
            /// This is declared only in InRelations. The outer class has Target instead, with a
            /// different number.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ShortName = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202587);

            /// <summary>
            /// ShortName and Texts have no same-named field in the outer class, which declares
            /// ShortName_Inverse and others with different numbers, so they are reachable only
            /// through InRelations.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Texts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202544);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CompileUnitComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236448);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ElementComments = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236446);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236425);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GenericInterfaceComments = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236451);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBagCoreTexts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238465);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);

            /// <summary>
            /// FormattedBlockSupervisionSpecificTexts, SupervisionSpecificTexts and
            /// FormattedUDTTypeSupervisionSpecificTexts are three distinct IDs, so a check against
            /// one of them does not match the other two.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FormattedBlockSupervisionSpecificTexts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464661);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SupervisionSpecificTexts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464657);

            /// <summary>
            /// This is the only internal member here. Code outside this assembly cannot read it
            /// unless the assembly grants friend access, whereas the outer
            /// SupervisionSubCategoryData_Description_Inverse is public.
            /// </summary>
            internal static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Description = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464653);

            /// <summary>
            /// ParentObject is a different ID from both Parent and the outer
            /// ParentSupervisionContainer and ParentUDTTypeSupervisionContainer fields, despite the
            /// similar names.
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FormattedUDTTypeSupervisionSpecificTexts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464665);
        }
    }
}
