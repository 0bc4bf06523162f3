/*
 * Collects proposed declarations for identifiers referenced in a code block, holds them in a
 * collection for one session, and then commits or discards them. A session runs as
 * CanCreateSession (a trial pass that reserves no addresses), then CreateSession (which clears the
 * collection and fills it), then either CommitSession or CancelSession. Both of those ask each
 * held symbol to unreserve its address and then clear the collection. Ref IDs are resolved through
 * the block's ident manager, filtered by mode and paired with prioritized types, which a factory
 * turns into symbol objects. Dependencies arrive through Attach or the public constructor, the
 * collection's validity is mirrored into IsValid, and the same collection is served as the root
 * items of a domain grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Exceptions;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.Lang.BlockHandling.Interfaces.SStruct;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.Internal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInterface.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.PGAST;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Service responsible for adding new symbols/variables/declarations during all
    /// the code editing processes.  The most popular and user-driven example is
    /// during text editing with IntelliSense. Appropriate session needs to be
    /// initialized prior to performing any operations.
    /// </summary>
    public sealed class NewSymbolService : DlcBase, INewSymbolService, IDisposable, IControllerTargetProvider, IUnitProvider, IDomainGridObjectFactory
    {
        /// <summary>
        /// Created once and only cleared afterwards, never replaced, so the IsValidChanged
        /// subscription made in the constructor stays attached to the live collection.
        /// </summary>
        private readonly NewSymbolCollection m_NewSymbolCollection;

        /// <summary>
        /// Called at the start of each session to build the converter and provider for that
        /// session's code block.
        /// </summary>
        private Func<ICodeBlock, ITypeConverter> m_CreateTypeConverter;
        private Func<ICodeBlock, ITypeProvider> m_CreateTypeProvider;

        private ITagServiceFacade m_TagService;
        private IDataTypeServiceFacade m_DataTypeService;
        private IAddressServiceFacade m_AddressService;

        private IParserUtilities m_ParserUtilities;

        private IFeedbackContext m_FeedbackContext;
        private ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Session state that CanCreateSession or CreateSession sets and that ident lookups,
        /// filtering and commit read later. One of those two calls must come before CommitSession,
        /// because GetCommitStrategy throws on an unset mode.
        /// </summary>
        private ICodeBlock m_CodeBlock;
        private ITypeConverter m_TypeConverter;
        private ITypeProvider m_TypeListProvider;

        /// <summary>
        /// Selects both the ref-ID filter and the commit strategy, and is overwritten by every
        /// CanCreateSession or CreateSession call.
        /// </summary>
        private Mode m_Mode;
        private AddressBlockList m_ReservedAddresses;
        private IIdentAddressAccess m_IdentAddressAccess;

        public ICommandProcessor CommandProcessor => m_CommandProcessor;

        public ITypeProvider TypeListProvider => m_TypeListProvider;

        public ITypeConverter TypeConverter => m_TypeConverter;

        public ITagServiceFacade TagService => m_TagService;

        public IDataTypeServiceFacade DataTypeService => m_DataTypeService;

        public IAddressServiceFacade AddressService => m_AddressService;

        public IParserUtilities ParserUtilities => m_ParserUtilities;

        public NewSymbolCollection NewSymbolCollection => m_NewSymbolCollection;

        public Mode Mode => m_Mode;

        public IFeedbackContext FeedbackContext => m_FeedbackContext;

        public IBlock CodeBlock => m_CodeBlock;

        public event EventHandler IsValidChanged;

        /// <summary>
        /// Cached validity, starting as true until the collection reports a change.
        /// </summary>
        bool m_IsValid = true;

        public bool IsValid
        {
            get => m_IsValid;

            private set
            {
                // The early return means IsValidChanged fires only on a real change, not on every
                // notification from the collection.
                if (m_IsValid == value)
                    return;
                m_IsValid = value;
                IsValidChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Built lazily on first access from whatever AddressService holds at that moment, and then
        /// kept for the life of the service.
        /// </summary>
        public AddressBlockList ReservedAddresses => m_ReservedAddresses ?? (m_ReservedAddresses = new AddressBlockList(AddressService));


        /// <summary>
        /// Built once, on first access, around this service.
        /// </summary>
        public IIdentAddressAccess IdentAddressAccess => m_IdentAddressAccess ?? (m_IdentAddressAccess = new IdentAddressAccess(this));

        /// <summary>
        /// Wires only the collection event. The other dependencies come later from Attach, which
        /// calls Initialize.
        /// </summary>
        public NewSymbolService()
        {
            m_NewSymbolCollection = new NewSymbolCollection();
            m_NewSymbolCollection.IsValidChanged += HandleCollectionIsValidChanged;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the collection exists and is subscribed
        /// before Initialize runs.
        /// </summary>
        public NewSymbolService(ICommandProcessor commandProcessor, ITagServiceFacade tagService, IDataTypeServiceFacade dataTypeService, IAddressServiceFacade addressService, IParserUtilities parserUtilities, IFeedbackContext feedbackContext, Func<ICodeBlock, ITypeProvider> createTypeProvider, Func<ICodeBlock, ITypeConverter> createTypeConverter) : this()
        {
            Initialize(commandProcessor, tagService, dataTypeService, addressService, parserUtilities, feedbackContext, createTypeProvider, createTypeConverter);
        }

        /// <summary>
        /// Checks every argument before assigning any, so a null argument throws
        /// ArgumentNullException and leaves all fields as they were.
        /// </summary>
        void Initialize(ICommandProcessor commandProcessor, ITagServiceFacade tagService, IDataTypeServiceFacade dataTypeService, IAddressServiceFacade addressService, IParserUtilities parserUtilities, IFeedbackContext feedbackContext, Func<ICodeBlock, ITypeProvider> createTypeProvider, Func<ICodeBlock, ITypeConverter> createTypeConverter)
        {
            if (commandProcessor == null)
                throw new ArgumentNullException(nameof(commandProcessor));
            if (tagService == null)
                throw new ArgumentNullException(nameof(tagService));
            if (dataTypeService == null)
                throw new ArgumentNullException(nameof(dataTypeService));
            if (addressService == null)
                throw new ArgumentNullException(nameof(addressService));
            if (parserUtilities == null)
                throw new ArgumentNullException(nameof(parserUtilities));
            if (feedbackContext == null)
                throw new ArgumentNullException(nameof(feedbackContext));
            if (createTypeProvider == null)
                throw new ArgumentNullException(nameof(createTypeProvider));
            if (createTypeConverter == null)
                throw new ArgumentNullException(nameof(createTypeConverter));
            m_CommandProcessor = commandProcessor;
            m_TagService = tagService;
            m_DataTypeService = dataTypeService;
            m_AddressService = addressService;
            m_ParserUtilities = parserUtilities;
            m_FeedbackContext = feedbackContext;
            m_CreateTypeProvider = createTypeProvider;
            m_CreateTypeConverter = createTypeConverter;
        }

        /// <summary>
        /// Modifies the caller's refIDsAndTypes in place, and only in Define mode. The two operand
        /// modes leave it untouched, and any other mode value throws.
        /// </summary>
        public void PreFilter(Mode mode, ICodeBlock codeBlock, RefIDsAndTypes refIDsAndTypes)
        {
            switch (mode)
            {
                case Mode.Define:
                    PreFilterDefine(refIDsAndTypes, codeBlock);
                    break;
                case Mode.CreateOperand:
                case Mode.SubstituteOperand:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }

        /// <summary>
        /// A trial run that still overwrites mode, block, provider and converter. The
        /// NullAddressReservation, the null sections and the false flag keep it from reserving
        /// anything. Any stops at the first non-null symbol object, so later idents are not tried.
        /// </summary>
        public bool CanCreateSession(Mode mode, ICodeBlock codeBlock, RefIDsAndTypes refIDsAndTypes)
        {
            m_Mode = mode;
            m_CodeBlock = codeBlock;

            m_TypeListProvider = m_CreateTypeProvider(codeBlock);
            m_TypeConverter = m_CreateTypeConverter(codeBlock);

            // The cast requires the code block to implement IBusinessLogicObject, or an
            // InvalidCastException is thrown.
            var belongsToUnit = ((IBusinessLogicObject)codeBlock).CoreObject.IsBelongingToUnit();

            using (var newSymbolObjectFactory = new NewSymbolObjectFactory(this, new NullAddressReservation(), belongsToUnit))
            {
                return GetIdentsAndPriorizedTypes(refIDsAndTypes)
                    .Select(identAndTypes => newSymbolObjectFactory.CreateNewSymbolObject(identAndTypes.Item1, identAndTypes.Item2, null, false))
                    .Any(newSymbolObject => newSymbolObject != null);
            }
        }

        public void CreateSession(Mode mode, ICodeBlock codeBlock, RefIDsAndTypes refIdsAndTypes)
        {
            m_Mode = mode;
            m_CodeBlock = codeBlock;

            m_TypeListProvider = m_CreateTypeProvider(codeBlock);
            m_TypeConverter = m_CreateTypeConverter(codeBlock);

            var belongsToUnit = ((IBusinessLogicObject)codeBlock).CoreObject.IsBelongingToUnit();


            // Unlike the trial run, this factory works against the address service. The symbol
            // objects it creates are the ones later asked to unreserve their address on commit or
            // cancel.
            using (var newSymbolObjectFactory = new NewSymbolObjectFactory(this, new AddressServiceBasedAddressReservation(this), belongsToUnit))
            {
                var changableSections = GetChangableLocalSections(((IBusinessLogicObject)codeBlock).CoreObject, GetLocalSectionByMemberName);

                if (codeBlock is IMethodBlock)
                {
                    IClassBlock classBlock = ((IMethodBlock)codeBlock).ClassBlock;

                    // A method block also gets its class's Static and Constant sections, and Union
                    // removes duplicate sections.
                    changableSections = changableSections.Union(
                        GetChangableLocalSections(((IBusinessLogicObject)classBlock).CoreObject, GetClassLocalSectionByMemberName));
                }

                // Runs before the query below is evaluated. Select is lazy and only ToArray
                // creates the objects, so the new symbols never mix with the previous session's.
                NewSymbolCollection.Clear();

                // ToArray forces every symbol object to be created before any is added, and idents
                // for which the factory returns null are dropped.
                INewSymbolObject[] symbolsToAdd = GetIdentsAndPriorizedTypes(refIdsAndTypes)
                    .Select(identAndTypes => newSymbolObjectFactory.CreateNewSymbolObject(identAndTypes.Item1, identAndTypes.Item2, changableSections, true))
                    .Where(newSymbolObject => newSymbolObject != null)
                    .ToArray();

                symbolsToAdd.ForEach(NewSymbolCollection.Add);
            }
        }

        /// <summary>
        /// Unreserves first, then commits in collection order. All stops at the first failing
        /// commit, yet the collection is cleared either way. For example, with three symbols where
        /// the second fails, the first is committed, the third is never tried, and the method
        /// returns false.
        /// </summary>
        public bool CommitSession()
        {
            UnreserveAddresses();

            // Define mode creates declarations, and both operand modes modify existing ones.
            CommitStrategyBase commitStrategy = GetCommitStrategy();

            bool success = NewSymbolCollection.All(newSymbolObject => commitStrategy.Commit(newSymbolObject));

            NewSymbolCollection.Clear();

            return success;
        }

        /// <summary>
        /// Discards the session without committing anything.
        /// </summary>
        public void CancelSession()
        {
            UnreserveAddresses();
            NewSymbolCollection.Clear();
        }

        void UnreserveAddresses()
        {
            // The foreach casts each element to NewSymbolObject, so an element of any other
            // INewSymbolObject type throws InvalidCastException.
            foreach (NewSymbolObject newSymbolObject in NewSymbolCollection)
                newSymbolObject.UnreserveAddress();
        }

        public void ReserveAddress(string address, string type)
        {
            // An unknown type name makes the call do nothing.
            IBLDataType dataType = DataTypeService.GetDataType(type);
            if (dataType == null)
                return;

            IAddressDescriptor addressDescriptor = AddressService.GetAddressDescriptor(address, dataType);

            bool reserved = AddressService.ReserveAddress(addressDescriptor, dataType);

            // Only reservations that the address service accepts are recorded, so
            // ReservedAddresses holds only successful reservations.
            if (reserved)
                ReservedAddresses.Add(addressDescriptor, dataType);
        }

        public void UnreserveAddress(string address, string type)
        {
            // Returns at once when this service holds no reservations.
            if (ReservedAddresses.Count == 0)
                return;

            // A separate list holds only the entry actually removed here, so the release call
            // covers only addresses this service had reserved.
            AddressBlockList unreservedAddressBlockList = new AddressBlockList(AddressService);

            IBLDataType dataType = DataTypeService.GetDataType(type);

            if (dataType != null)
            {
                var addressDescriptor = AddressService.GetAddressDescriptor(address, dataType);
                if (addressDescriptor != null)
                {
                    var unreserved = ReservedAddresses.Remove(addressDescriptor, dataType);
                    if (unreserved)
                        unreservedAddressBlockList.Add(addressDescriptor, dataType);
                }
            }

            // An unknown type, an unresolved descriptor or an address that was never recorded
            // leaves the list empty, and then no release call is made.
            if (unreservedAddressBlockList.Count != 0)
                AddressService.ReleaseReservedAddresses(unreservedAddressBlockList.StartAddressList, unreservedAddressBlockList.DatatypeList);
        }

        public bool IsGloballyAddressableType(ISplSwType operandSoftwareType)
        {
            string name = operandSoftwareType.Name;
            IBLBuildInDataType blDataType = DataTypeService.GetDataType(name);
            // Only built-in types flagged WELRATOR_STATIC count; unknown type names return false.
            return blDataType != null && blDataType.DataTypeKind.HasAnyFlag(DataTypeKindEnumT.WELRATOR_STATIC);
        }

        public IWorkingContext GetWorkingContext()
        {
            return WorkingContext;
        }
        // Symbols ausblenden, die zwar PLC-Variablen sind, aber nicht auf Global Datablocks abbildbar sind
        // z.B. BRIVOBEX-Symbole zu lokalen Variablen (Local, Temp, Static) und manche globalen (PeriphR, PeriphW)
        internal static bool IsNotGlobalDBAddressable(IIdent ident)
        {
            // A simple access is judged by its range alone. Local, temp, static, peripheral and
            // reserved-local ranges give true, Absolute gives true only for an invalid ident, and
            // every other range gives false.
            var operand = ident as ISimpleAccess;
            if (operand != null)
            {
                switch (operand.Range)
                {
                    case OperandRange.Local:
                    case OperandRange.Temp:
                    case OperandRange.Static:
                    case OperandRange.PeriphR:
                    case OperandRange.PeriphW:
                    case OperandRange.ResLocal:
                    case OperandRange.ResTemp:
                        return true;
                    case OperandRange.Absolute:
                        return !ident.IsValid();
                }
                return false;
            }

            // Hier im Fall der LGC-Symbol-Sets nur die Symbole, die über den Bezeichner eindeutig zu identifizieren sind, anbieten
            if (ident is IGlobalAccess || ident is IAufDBBlock)
                return false;

            // A storage ident with more than one base access object, or with ref-ID indices on its
            // only one, returns false. A storage with exactly one unindexed base access object,
            // and any ident of a kind not checked above, falls through to true.
            var welratorStorage = ident as ISimaticStorage;
            if (welratorStorage != null)
            {
                if (welratorStorage.BaseAccessObjects.Length != 1 || welratorStorage.BaseAccessObjects[0].RefIdIndices.Length != 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the platform services by DLC id and wraps the tag, data type and address services
        /// in facades that receive this service. The provider and converter lambdas require every
        /// code block to implement IIECPLObject.
        /// </summary>
        protected override void Attach()
        {
            base.Attach();
            Initialize(DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor),
                       new TagServiceFacade(this, DlcManager.LoadByDlcId<ITagService>(DlcIds.Platform.DomainServices.TagService),
                                            DlcManager.LoadByDlcId<IFolderService>(DlcIds.Platform.DomainServices.FolderService)),
                       new DataTypeServiceFacade(this, DlcManager.LoadByDlcId<IElementaryDataTypeService>(DlcIds.Platform.DomainServices.ElementaryDataTypeService)),
                       new AddressServiceFacade(this, DlcManager.LoadByDlcId<IAddressService>(DlcIds.Platform.DomainServices.AddressService),
                                                DlcManager.LoadByDlcId<IValidationChecker>(DlcIds.Platform.DomainServices.ValidationChecker)),
                       DlcManager.LoadByDlcId<IParserUtilities>(DlcIds.Iecpl.BlockLogic.ParserUtilities),
                       Feedback.GetDefaultFeedbackContext(WorkingContext),
                       codeBlock => ((IIECPLObject)codeBlock).BlockInterface.GetService<ITypeProvider>(),
                       codeBlock => ((IIECPLObject)codeBlock).GetLanguageService<ITypeConverter>());
        }

        protected override void Detach()
        {
            // Dispose runs before base.Detach and only removes the collection handler. A repeated
            // call is harmless because removing a handler that is not attached does nothing.
            Dispose();
            base.Detach();
        }

        #region IUnitProvider and IControllerTargetProvider

        ICoreObject IUnitProvider.Unit
        {
            get
            {
                // Looks up a unit service for the current block's core object, so this needs a
                // session block to be set.
                var unitService = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitCodeElement>(CodeBlock.CoreObject);

                // controller target as fallback
                return unitService == null ? CodeBlock.ControllerTarget : unitService.Unit.CoreObject;
            }
        }

        ICoreObject IControllerTargetProvider.ControllerTarget => CodeBlock.ControllerTarget;

        #endregion

        public void Dispose()
        {
            m_NewSymbolCollection.IsValidChanged -= HandleCollectionIsValidChanged;
        }

        /// <summary>
        /// Copies the collection's validity through the IsValid setter, which raises the event only
        /// when the value differs.
        /// </summary>
        void HandleCollectionIsValidChanged(object sender, EventArgs e)
        {
            IsValid = m_NewSymbolCollection.IsValid;
        }

        /// <summary>
        /// A lazy iterator, so each enumeration repeats the filtering and ident lookups. Idents
        /// that end up with no types at all are skipped.
        /// </summary>
        IEnumerable<Tuple<IIdent, IEnumerable<Priorized<ISplSwType>>>> GetIdentsAndPriorizedTypes(RefIDsAndTypes refIdsAndTypes)
        {
            var filteredRefIdsAndTypes = GetFilteredRefIDsAndTypes(refIdsAndTypes);

            foreach (int id in filteredRefIdsAndTypes.RefIDs())
            {
                IIdent ident = ((IIECPLObject)CodeBlock).IdentManager.Get(id);

                Priorized<ISplSwType>[] priorizedTypesForIdent = GetPriorizedTypesForIdent(ident, filteredRefIdsAndTypes);

                if (priorizedTypesForIdent.Any())
                    yield return Tuple.Create(ident, (IEnumerable<Priorized<ISplSwType>>)priorizedTypesForIdent);
            }
        }

        RefIDsAndTypes GetFilteredRefIDsAndTypes(RefIDsAndTypes refIDsAndTypes)
        {
            // An online block yields an empty set, so no symbols are offered for it.
            if(CodeBlock.IsOnlineBlock())
                return new RefIDsAndTypes();

            // The filter is built per call from the block's ident manager and the current mode.
            var refIDsAndTypesFilter = new RefIDsAndTypesFilter(((IIECPLObject)CodeBlock).IdentManager, m_Mode);

            return refIDsAndTypesFilter.Filter(refIDsAndTypes);
        }

        /// <summary>
        /// Starts from the types recorded for the ident's ref ID. A valid operand adds its own type
        /// at priority 100. For example, recorded types A and B with a valid operand of type C give
        /// [A, B, C at 100]. No recorded types and no valid operand give an empty array, and the
        /// caller drops that ident.
        /// </summary>
        static Priorized<ISplSwType>[] GetPriorizedTypesForIdent(IIdent ident, RefIDsAndTypes refIdsAndTypes)
        {
            List<Priorized<ISplSwType>> priorizedTypes = refIdsAndTypes.Types(ident.RefId).ToList();

            var operand = ident as IOperand;

            if (operand != null && operand.IsValid())
                priorizedTypes.Add(operand.Type.WithPriorityOf(100));

            return priorizedTypes.ToArray();
        }

        CommitStrategyBase GetCommitStrategy()
        {
            switch (m_Mode)
            {
                case Mode.Define:
                    return new CreateStrategy();
                case Mode.CreateOperand:
                case Mode.SubstituteOperand:
                    return new ModifyStrategy();
                default:
                    throw new InvalidOperationException("Unknown mode");
            }
        }

        /// <summary>
        /// Returns null when the object has no member data view. Otherwise it keeps members that
        /// allow ForceVariableToArray changes and that map to a section other than None.
        /// </summary>
        static IEnumerable<Section> GetChangableLocalSections(ICoreObject coreObject, Func<string, Section> func)
        {
            IMemberDataView service = CoreExtensions.GetService<IMemberDataView>(coreObject);

            if (service == null)
                return null;

            IList<IMember> childer = service.Children;
            var result = new List<Section>();

            // Indexes Children up to ChildrenCount, so the view must report a count no larger than
            // the list.
            for (int i = 0; i < service.ChildrenCount; i++)
            {
                IMember member = childer[i];

                if (member == null || !member.IsChangeable(MemberProperty.ForceVariableToArray))
                    continue;

                Section section = func(member.Name);

                if (section == Section.None)
                    continue;

                result.Add(section);
            }

            return result;
        }

        /// <summary>
        /// Maps interface member names to block-local sections, and any other name gives None and
        /// is skipped.
        /// </summary>
        Section GetLocalSectionByMemberName(string name)
        {
            switch (name)
            {
                case "Input":
                    return Section.LocalInput;
                case "InOut":
                    return Section.LocalInOut;
                case "Output":
                    return Section.LocalOutput;
                case "Static":
                    return Section.LocalStatic;
                case "Temp":
                    return Section.LocalTemp;
                case "Constant":
                    return Section.LocalConst;
                default:
                    return Section.None;
            }
        }

        /// <summary>
        /// At class level only Static and Constant members map to sections.
        /// </summary>
        Section GetClassLocalSectionByMemberName(string name)
        {
            switch (name)
            {
                case "Static":
                    return Section.ClassStatic;
                case "Constant":
                    return Section.ClassConst;
                default:
                    return Section.None;
            }
        }

        void PreFilterDefine(RefIDsAndTypes refIDsAndTypes, ICodeBlock codeBlock)
        {
            IIdentManagerExternal identManager = ((IIECPLObject)codeBlock).IdentManager;
            // The ids are collected with ToList before any removal, so the ref-ID set is not
            // changed while it is being enumerated. Removed ids are those whose ident
            // IsNotGlobalDBAddressable rejects.
            var idsToRemove = refIDsAndTypes.RefIDs().Where(id => !IsNotGlobalDBAddressable(identManager.Get(id))).ToList();
            foreach (int idToRemove in idsToRemove)
            {
                refIDsAndTypes.RemoveRefID(idToRemove);
            }
        }

        IDomainGridObjectCollection IDomainGridObjectFactory.GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            // Fails if the service is not attached, and then returns the live session collection,
            // so the grid shows whatever the current session holds.
            EnsureIsAttached();

            return NewSymbolCollection;
        }

        void IDomainGridObjectFactory.Initialize(string policy) { }

        /// <summary>
        /// Claims every item. Lookup and CreateSortCondition return null, so there is no lookup by
        /// id and no sort condition.
        /// </summary>
        bool IDomainGridObjectFactory.IsResponsibleForItem(IDomainGridObject item)
        {
            return true;
        }

        IDomainGridObject IDomainGridObjectFactory.Lookup(object context, object id)
        {
            return null;
        }

        object IDomainGridObjectFactory.CreateSortCondition(SortOrder[] sortOrders, object context, string policy)
        {
            return null;
        }
    }
}
