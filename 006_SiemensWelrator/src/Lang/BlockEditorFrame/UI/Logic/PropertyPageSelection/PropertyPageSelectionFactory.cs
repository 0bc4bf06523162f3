/*
 * Builds property page selections for the editor from idents, core objects, instructions, networks
 * and comments. Each public Create method checks its input and returns null when the ident, core
 * object or resolved member is missing or invalid. Otherwise it wraps a concrete selection around
 * the target core object or member, together with a ProjectTextProvider. Most paths then pass
 * through DecoratePropertyPageSelectionIfConfigured, which adds a read-only wrapper unless the
 * factory was built writable, and an empty wrapper when ProvideTexts is false. Member-based
 * selections also get a fixed type name when the member has an alarm object.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using System;
using Siemens.Automation.FrameApplication.Localization.TextsToolWindow;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Decorators;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection {
    /// <summary>
    /// Holds only its constructor arguments and the ProvideTexts switch, so one instance can serve
    /// many calls. Both settings are read each time a selection is created.
    /// </summary>
    public sealed class PropertyPageSelectionFactory : IPropertyPageSelectionFactory {
        /// <summary>
        /// Type name forced onto member selections by DecoratePropertyPageSelection whenever
        /// m_AlarmAccess returns an alarm object for the member.
        /// </summary>
        private const string c_AlarmMemberTypeName = "Siemens.Welrator.PlcLanguages.InterfaceEditor.PropertyPage.AlarmAdapter";

        private readonly IInstructionImplementationProvider m_InstructionImplementationProvider;
        private readonly IAlarmAccess m_AlarmAccess;
        private readonly IWorkingContextProvider m_WorkingContextProvider;
        private readonly ITextsToolWindowTextProvider m_DefaultTextProvider;
        /// <summary>
        /// When false, which is the default, every selection that goes through
        /// DecoratePropertyPageSelectionIfConfigured is wrapped in a ReadOnlyDecorator; it is set
        /// from the constructor's createWritableSelections argument.
        /// </summary>
        private readonly bool m_CreateWriteablePropertyAdapters;

        /// <summary>
        /// Only the instruction implementation provider and the working context provider are
        /// checked for null. A null defaultTextProvider is accepted and makes every default text
        /// provider behave like the empty one, returning no project texts.
        /// </summary>
        public PropertyPageSelectionFactory(
            IInstructionImplementationProvider instructionImplementationProvider,
            IAlarmAccess alarmAccess,
            IWorkingContextProvider workingContextProvider,
            ITextsToolWindowTextProvider defaultTextProvider,
            bool createWritableSelections = false) {
            if (instructionImplementationProvider == null) {
                throw new ArgumentNullException(nameof(instructionImplementationProvider));
            }

            if (workingContextProvider == null) {
                throw new ArgumentNullException(nameof(workingContextProvider));
            }

            m_InstructionImplementationProvider = instructionImplementationProvider;
            m_AlarmAccess = alarmAccess;
            m_WorkingContextProvider = workingContextProvider;
            m_DefaultTextProvider = defaultTextProvider;
            m_CreateWriteablePropertyAdapters = createWritableSelections;

            // Texts are provided unless a caller switches this off. The value is read when each
            // selection is built, so changing it later affects only selections created afterwards.
            ProvideTexts = true;
        }

        public bool ProvideTexts { get; set; }

        /// <summary>
        /// Dispatches on the ident's runtime interface. The checks run in this order and the first
        /// match wins, so an ident that implements several of these interfaces, for example both
        /// ILocalConstant and IConstant, goes to the earlier handler. An ident that matches none of
        /// them, or null, yields null.
        /// </summary>
        public IPropertyPageSelection CreateFromIdent(IIdent ident) {
            if (ident is ILocalConstant localConstantIdent) {
                return CreateFromLocalConstant(localConstantIdent);
            }
            if (ident is IConstant constantIdent) {
                return CreateFromConstant(constantIdent);
            }
            if (ident is ITypeOperand typeOperandIdent) {
                return CreateFromTypeOperand(typeOperandIdent);
            }
            if (ident is IStructuredTagAccess structuredStatusAccessIdent) {
                return CreateFromStructuredTagAccess(structuredStatusAccessIdent);
            }
            if (ident is ISimpleAccess simpleAccessIdent) {
                return CreateFromSimpleAccess(simpleAccessIdent);
            }
            if (ident is IGlobalAccess globalAccessIdent) {
                return CreateFromGlobalAccess(globalAccessIdent);
            }
            return ident is IInterfaceAccess interfaceAccessIdent ? CreateFromInterfaceAccess(interfaceAccessIdent) : null;
        }

        /// <summary>
        /// Gives a fully decorated selection for a valid core object; an invalid one gives null
        /// rather than an exception.
        /// </summary>
        public IPropertyPageSelection CreateFromCoreObject(ICoreObject coreObject) {
            IPropertyPageSelection selection = null;

            if (IsValidObject(coreObject)) {
                var projectTextProvider = CreateDefaultTextProvider(coreObject);
                selection = DecoratePropertyPageSelectionIfConfigured(new CoreObjectPropertyPageSelection(coreObject, projectTextProvider));
            }

            return selection;
        }

        /// <summary>
        /// Same as CreateFromCoreObject but without any decorator, so neither the read-only setting
        /// nor ProvideTexts applies to the result.
        /// </summary>
        public IPropertyPageSelection CreateForCodeBlockFromCoreObject(ICoreObject coreObject) {
            IPropertyPageSelection selection = null;

            if (IsValidObject(coreObject)) {
                var projectTextProvider = CreateDefaultTextProvider(coreObject);
                selection = new CoreObjectPropertyPageSelection(coreObject, projectTextProvider);
            }

            return selection;
        }

        /// <summary>
        /// Also undecorated; uid is passed on to the FLG selection together with the block's core
        /// object and its text provider.
        /// </summary>
        public IPropertyPageSelection CreateForFLGFromCoreObject(ICoreObject blockCoreObject, int uid) {
            IPropertyPageSelection selection = null;

            if (IsValidObject(blockCoreObject)) {
                var projectTextProvider = CreateDefaultTextProvider(blockCoreObject);
                selection = new FLGCoreObjectPropertyPageSelection(blockCoreObject, projectTextProvider, uid);
            }

            return selection;
        }

        /// <summary>
        /// An invalid ident is still accepted when IsMultiOrParameterInstance holds. The resolved
        /// member must be an IMember; anything else, including null, yields null.
        /// </summary>
        public IPropertyPageSelection CreateFromInterfaceAccess(IInterfaceAccess interfaceAccess) {
            return interfaceAccess == null || (!IsValidIdent(interfaceAccess) && !IsMultiOrParameterInstance(interfaceAccess))
                ? null
                : interfaceAccess.GetMember() is IMember member
                    ? CreateMemberPropertyPageSelection(member)
                    : null;
        }

        /// <summary>
        /// Uses the access's TagRef as the target. The var pattern always matches, so the result
        /// depends only on the validity check of TagRef.
        /// </summary>
        public IPropertyPageSelection CreateFromSimpleAccess(ISimpleAccess simpleAccess) {
            return simpleAccess == null || !IsValidIdent(simpleAccess)
                ? null
                : simpleAccess.TagRef is var tagRef && IsValidObject(tagRef)
                    ? DecoratePropertyPageSelectionIfConfigured(new CoreObjectPropertyPageSelection(tagRef, CreateDefaultTextProvider(tagRef)))
                    : null;
        }

        /// <summary>
        /// Needs a valid ident, a valid data type and an IMember member. The data type is only
        /// checked, while the selection is built from the access and its member. A null access
        /// fails IsValidIdent, which tests for null.
        /// </summary>
        public IPropertyPageSelection CreateFromStructuredTagAccess(IStructuredTagAccess structuredTagAccess) {
            return !IsValidIdent(structuredTagAccess)
                ? null
                : structuredTagAccess.GetDataType() is var dataType && IsValidObject(dataType)
                    ? structuredTagAccess.GetMember() is IMember member
                        ? CreateStructuredTagPropertyPageSelection(structuredTagAccess, member)
                        : null
                    : null;
        }

        /// <summary>
        /// An invalid type operand is still accepted when it is an outdated single instance of an
        /// ObjectTypeDef block. The selection targets the block's core object; for an IDBBlock
        /// operand it gets the empty text provider, so no project texts are listed for it.
        /// </summary>
        public IPropertyPageSelection CreateFromTypeOperand(ITypeOperand typeOperand) {
            return typeOperand == null || (!IsValidIdent(typeOperand) && !IsOutdatedSingleInstance(typeOperand))
                ? null
                : typeOperand.GetBlockBL() is var blockBusinessLogic && blockBusinessLogic != null
                    ? blockBusinessLogic.CoreObject is var blockCoreObject
                        ? DecoratePropertyPageSelectionIfConfigured(new CoreObjectPropertyPageSelection(blockCoreObject, typeOperand is IDBBlock ? CreateEmptyTextProvider(blockCoreObject) : CreateDefaultTextProvider(blockCoreObject)))
                        : null
                    : null;
        }

        public IPropertyPageSelection CreateFromGlobalAccess(IGlobalAccess globalAccess) {
            return globalAccess == null || !IsValidIdent(globalAccess)
                ? null
                : globalAccess.GetMember() is IMember member
                    ? CreateMemberPropertyPageSelection(member)
                    : null;
        }

        /// <summary>
        /// Same shape as CreateFromSimpleAccess: the selection is built on the constant's TagRef
        /// when that object is valid.
        /// </summary>
        public IPropertyPageSelection CreateFromConstant(IConstant constant) {
            return constant == null || !IsValidIdent(constant)
                ? null
                : constant.TagRef is var tagRef && IsValidObject(tagRef)
                    ? DecoratePropertyPageSelectionIfConfigured(new CoreObjectPropertyPageSelection(tagRef, CreateDefaultTextProvider(tagRef)))
                    : null;
        }

        /// <summary>
        /// Local constants resolve through GetMember like interface and global accesses, so they
        /// share the member path, including the alarm type name.
        /// </summary>
        public IPropertyPageSelection CreateFromLocalConstant(ILocalConstant constant) {
            return constant == null || !IsValidIdent(constant)
                ? null
                : constant.GetMember() is IMember member
                    ? CreateMemberPropertyPageSelection(member)
                    : null;
        }

        /// <summary>
        /// Resolves the instruction to its implementation core object, passing the template
        /// parameter names and values to the provider. Layers from inside out: the core object
        /// selection, then InstructionVersionDecorator holding the instruction, then the configured
        /// read-only and empty decorators.
        /// </summary>
        public IPropertyPageSelection CreateFromInstruction(IInstructionInternal instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues) {
            if (!IsValidIdent(instruction)) {
                return null;
            }

            var implementation = m_InstructionImplementationProvider.GetImplementationFromInstruction(instruction, templateParameterNamesAndValues);
            if (!IsValidObject(implementation)) {
                return null;
            }

            var projectTextProvider = CreateDefaultTextProvider(implementation);
            var impl = new CoreObjectPropertyPageSelection(implementation, projectTextProvider);

            var result = new InstructionVersionDecorator(impl, instruction);

            return DecoratePropertyPageSelectionIfConfigured(result);
        }

        /// <summary>
        /// Needs a live block imposter and a valid compile unit. The compile unit only supplies the
        /// texts, while the selection is built on the imposter. Only the text-hiding decorator
        /// applies, never the read-only one.
        /// </summary>
        public IPropertyPageSelection CreateForNetwork(IBrowsable blockImposter, ICoreObject compileUnit) {
            if (blockImposter == null || blockImposter.IsDeleted || !IsValidObject(compileUnit)) {
                return null;
            }

            var projectTextProvider = CreateDefaultTextProvider(compileUnit);
            IPropertyPageSelection impl = new NetworkPropertyPageSelection(blockImposter, projectTextProvider);

            var result = HideProjectTextsIfConfigured(impl);
            return result;
        }

        /// <summary>
        /// Only the comment text object is validated; the block core object is passed on as is.
        /// Text hiding is the only decoration.
        /// </summary>
        public IPropertyPageSelection CreateForFLGComment(ICoreObject blockCoreObject, ICoreObject commentCoreText, int commentId) {
            if (!IsValidObject(commentCoreText)) {
                return null;
            }

            var projectTextProvider = CreateDefaultTextProvider(commentCoreText);
            IPropertyPageSelection impl = new FLGCoreObjectPropertyPageSelection(blockCoreObject, projectTextProvider, commentId: commentId);

            var result = HideProjectTextsIfConfigured(impl);
            return result;
        }

        /// <summary>
        /// Same shape as CreateForFLGComment, but builds a BRIVOBEX selection.
        /// </summary>
        public IPropertyPageSelection CreateForBrivobexMultilingualComment(ICoreObject blockCoreObject, ICoreObject commentCoreText, int commentId) {
            if (!IsValidObject(commentCoreText)) {
                return null;
            }

            var projectTextProvider = CreateDefaultTextProvider(commentCoreText);
            IPropertyPageSelection impl = new BRIVOBEXCoreObjectPropertyPageSelection(blockCoreObject, projectTextProvider, commentId);

            var result = HideProjectTextsIfConfigured(impl);
            return result;
        }

        /// <summary>
        /// Uses the same acceptance rule as CreateFromTypeOperand, but always takes the default
        /// text provider, even for IDBBlock operands. It passes uid and collapsed to the FLG
        /// selection, which then gets the full configured decoration.
        /// </summary>
        public IPropertyPageSelection CreateForFLGFromTypeOperand(ITypeOperand typeOperand, int? uid = null, bool collapsed = false) {
            if (typeOperand == null || (!IsValidIdent(typeOperand) && !IsOutdatedSingleInstance(typeOperand))) {
                return null;
            }

            var blockBl = typeOperand.GetBlockBL();
            if (blockBl == null) {
                return null;
            }

            var projectTextProvider = CreateDefaultTextProvider(blockBl.CoreObject);
            var selection = new FLGCoreObjectPropertyPageSelection(blockBl.CoreObject, projectTextProvider, uid, collapsed: collapsed);

            var result = DecoratePropertyPageSelectionIfConfigured(selection);

            return result;
        }

        private static bool IsValidObject(ICoreObject coreObject) {
            return coreObject.IsValidObject();
        }

        /// <summary>
        /// Rejects null instead of wrapping it. The read-only wrapper goes on first and the empty
        /// wrapper outside it, so with both settings off the result is
        /// EmptyDecorator(ReadOnlyDecorator(selection)).
        /// </summary>
        private IPropertyPageSelection DecoratePropertyPageSelectionIfConfigured(IPropertyPageSelection selection) {
            if (selection == null) {
                throw new ArgumentNullException(nameof(selection));
            }

            selection = MakePropertiesReadonlyIfConfigured(selection);
            selection = HideProjectTextsIfConfigured(selection);

            return selection;
        }

        /// <summary>
        /// Also called on its own by the network and comment methods, which skip the read-only
        /// step.
        /// </summary>
        private IPropertyPageSelection HideProjectTextsIfConfigured(IPropertyPageSelection selection) {
            return ProvideTexts ? selection : new EmptyDecorator(selection);
        }

        private IPropertyPageSelection MakePropertiesReadonlyIfConfigured(IPropertyPageSelection selection) {
            return m_CreateWriteablePropertyAdapters ? selection : new ReadOnlyDecorator(selection);
        }

        /// <summary>
        /// Returns false for null, which lets CreateFromStructuredTagAccess and
        /// CreateFromInstruction work without a separate null check.
        /// </summary>
        private static bool IsValidIdent(IIdent ident) {
            return ident != null && ident.IsValid();
        }

        /// <summary>
        /// Public entry for member selections. MemberPropertyPageSelection.Create receives the
        /// working context provider, and the result then goes through the common member decoration.
        /// </summary>
        public IPropertyPageSelection CreateMemberPropertyPageSelection(IMember member) {
            var selection = MemberPropertyPageSelection.Create(member, m_WorkingContextProvider);
            return DecoratePropertyPageSelection(member, selection);
        }

        private IPropertyPageSelection CreateStructuredTagPropertyPageSelection(IStructuredTagAccess structuredTagAccess, IMember member) {
            var selection = StructuredTagPropertyPageSelection.Create(structuredTagAccess, member, m_WorkingContextProvider);
            return DecoratePropertyPageSelection(member, selection);
        }

        /// <summary>
        /// The configured decorators are applied first, so FixedTypeNameDecorator is the outermost
        /// layer whenever the member has an alarm object.
        /// </summary>
        private IPropertyPageSelection DecoratePropertyPageSelection(IMember member, IPropertyPageSelection propertyPageSelection) {
            var decoratedSelection = DecoratePropertyPageSelectionIfConfigured(propertyPageSelection);

            return m_AlarmAccess.GetAlarmObject(member) != null ? new FixedTypeNameDecorator(decoratedSelection, c_AlarmMemberTypeName) : decoratedSelection;
        }

        /// <summary>
        /// Both conditions must hold: the ident state is OutdatedSingleInstance and the block class
        /// is ObjectTypeDef.
        /// </summary>
        private bool IsOutdatedSingleInstance(ITypeOperand typeOperand) {
            return typeOperand.IdentState == IdentStates.OutdatedSingleInstance && typeOperand.BlockType == BlockClass.ObjectTypeDef;
        }

        /// <summary>
        /// True only when the member exists and its TypeData is valid and of kind DARRAY; this lets
        /// an otherwise invalid interface access through.
        /// </summary>
        private bool IsMultiOrParameterInstance(IInterfaceAccess interfaceAccess) {
            var member = interfaceAccess.GetMember();
            return member != null && member.TypeData.IsValid && member.TypeData.Kind == TypeDataKind.DARRAY;
        }

        private IProvideProjectTexts CreateDefaultTextProvider(ICoreObject coreObject) {
            return new ProjectTextProvider(m_DefaultTextProvider, coreObject);
        }

        /// <summary>
        /// A null text provider makes GetProjectTextsBrowsables return an empty sequence for this
        /// core object.
        /// </summary>
        private IProvideProjectTexts CreateEmptyTextProvider(ICoreObject coreObject) {
            return new ProjectTextProvider(null, coreObject);
        }

        /// <summary>
        /// Pairs one core object with a texts tool window provider and lists the project text
        /// browsables for that object on demand.
        /// </summary>
        private class ProjectTextProvider : IProvideProjectTexts {
            private readonly ITextsToolWindowTextProvider m_TextProvider;
            private readonly ICoreObject m_CoreObject;

            public ProjectTextProvider(ITextsToolWindowTextProvider textProvider, ICoreObject coreObject) {
                m_TextProvider = textProvider;
                // The core object is required; the text provider may be null.
                m_CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
            }

            /// <summary>
            /// Returns an empty sequence when no provider was given or the core object is no longer
            /// valid. Otherwise it asks the provider for the texts of just this one object, with an
            /// empty sort column and the default sort direction.
            /// </summary>
            public IEnumerable<IBrowsable> GetProjectTextsBrowsables() {
                if (m_TextProvider == null) {
                    return Enumerable.Empty<IBrowsable>();
                }

                if (!IsValidObject(m_CoreObject)) {
                    return Enumerable.Empty<IBrowsable>();
                }

                var texts = new GetTextsForSelectedBrowsablesParams(new IBrowsable[] { m_CoreObject }, new SortOrder(string.Empty, default(SortDirection)));
                // The query result is disposed when the using block ends, so ToList copies the
                // browsables before that. Returning the lazy OfType sequence instead would
                // enumerate it after disposal.
                using (var projects = m_TextProvider.GetTextsForSelectedBrowsables(texts)) {
                    return projects.OfType<IBrowsable>().ToList();
                }
            }

            /// <summary>
            /// Two providers are equal when their core objects have the same Id; the text provider
            /// is ignored.
            /// </summary>
            public override bool Equals(object obj) {
                return obj is ProjectTextProvider other && m_CoreObject.Id == other.m_CoreObject.Id;
            }

            public override int GetHashCode() {
                // Hashes by the core object; the zero fallback would only apply to a null core
                // object, which the constructor does not allow.
                var hashCode = m_CoreObject != null ? m_CoreObject.GetHashCode() : 0;
                return hashCode;
            }
        }
    }
}
