using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IDataTypeBlockInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeBlock;
using IDepDBBlockInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDepDBBlock;
using IIdentManagerInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
using IStructuredTagAccessInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentDepository
{
    /// <summary>
    ///     Class of the IdentDepository
    /// </summary>
    internal sealed class IdentDepository : BaseIdentManager, IDlc, IIdentDepository
    {
        #region Fields

        /// <summary>
        /// RefIdProvider for temporary (deposited) idents.
        /// </summary>
        private RefIdProvider m_RefIdProviderTemp;

        /// <summary>
        /// Managing the Xml import and export of idents. 
        /// </summary>
        private IIdentDepositoryXml m_IdentDepositoryXml;

        /// <summary>
        /// The member variable for the property TmpIdentManagerFactory.
        /// </summary>
        private ITmpIdentManagerFactory m_TmpIdentManagerFactory;

        #endregion

        private IdentDictionaryFacade MyIdentDictionaryFacade
        {
            // Null when IdentDictionaryFacade is not an IdentDictionaryFacade, such as the dummy
            // set in the constructor. Calls through this property would then fail.
            get { return IdentDictionaryFacade as IdentDictionaryFacade; }
        }

        /// <summary>
        /// Gets the TmpIdentManagerFactory.
        /// </summary>
        [SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Stryker disable once all: Disable reports here")]
        private ITmpIdentManagerFactory TmpIdentManagerFactory
        {
            get
            {
                return
                    m_TmpIdentManagerFactory ??
                    (m_TmpIdentManagerFactory =
                        WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.TmpIdentManagerFactory", true) as
                            ITmpIdentManagerFactory);
            }
        }

        #region LND Properties

		/// <summary>
		/// Issues the temporary ref ids for this store. It is replaced by Init and Purge.
		/// </summary>
		internal RefIdProvider RefIdProviderTemp
		{
			get
			{
				return m_RefIdProviderTemp;
			}
		}

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new <see cref="IdentDepository"/> instance. The constructor is used for the null object pattern.
        /// </summary>
        public IdentDepository() : base(NullIdentManagerContext.Null)
        {
            m_IdentManagerAlreadyDisposed = false;
            // A dummy dictionary is used until Init installs a real facade.
            IdentDictionaryFacade = new IdentDictionaryDummy(this);
        }
        #endregion

        #region IDlc Member

        /// <summary>
        /// Attaches the component to its environment using the specified DataSpace.
        /// The DataSpace is passed to the component framework (VelraRaManager).
        /// </summary>
        /// <param name="workingContext">Working context to use.</param>
        /// <returns>true if everything went well.</returns>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            // The type factory depends on the working context, so it must be created at attach
            // time.
            m_TypeFactory = new ImTypeFactory(SplTypes.GetTypeSystem(m_WorkingContext), SplTypes.CreateTypeConverter(workingContext));

            return true;
        }

        /// <summary>
        /// This method is called after Attach.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// This method is called before Detach()
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// Detaches from its environment - frees resources gained during Attach()
        /// and prepares the instance for destruction.
        /// </summary>
        public void Detach()
        {
            m_WorkingContext = null;
        }

        /// <summary>
        /// Clone creates and returns a copy of this instance
        /// </summary>
        /// <param name="workingContext">The DataSpace of the copy</param>
        /// <returns>A new instance of DLC</returns>
        public IDlc Clone(IWorkingContext workingContext)
        {
            // A clone starts empty and stores none of this instance's idents.
            IdentDepository clone = new IdentDepository();
            clone.Attach(workingContext);

            return (IDlc)clone;
        }

        /// <summary>
        /// This method tells frame work, if this component (this IDLC) can be removed.
        /// </summary>
        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.OK; }
        }

        /// <summary>
        /// Gets the name of this type.
        /// </summary>
        /// <value>Name of the class type.</value>
        public string ClassName
        {
            [DebuggerStepThrough]
            get
            {
                return GetType().Name;
            }
        }

        #endregion IDlc Member

		#region Depositing idents

		/// <summary>Stores a temporary <see cref="IIdent"/> instance.</summary>
		/// <param name="ident">The <see cref="IIdent"/> instance to be stored.</param>
		/// <exception cref="System.ArgumentNullException">If <paramref name="ident"/> is <see langword="null"/>.</exception>
		internal void StoreIdent(IIdent ident)
		{
			if (ident == null)
				throw new ArgumentNullException("ident");

			MyIdentDictionaryFacade.AddToRefIdDictionary(ident);
		}

		/// <summary>Releases the specified identifier.</summary>
		/// <param name="ident">The ident that should be released.</param>
		/// <exception cref="ArgumentNullException">If <paramref name="ident"/> is <see langword="null"/>.</exception>
		[SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Stryker disable once all: Disable mutation testing on tagreader feature")]
        public void ReleaseIdent(IIdent ident)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            // Dependent idents are removed first and the ident itself last. Each dependent is
            // removed by its RefId only, so a dependent that other deposited idents still share is
            // removed for them too.
            foreach (IIdent subIdent in ((IIdentInternal)ident).GetIdents_ThisIdent_DependsOn(true))
                MyIdentDictionaryFacade.RemoveFromRefIdDictionary(subIdent.RefId);

            MyIdentDictionaryFacade.RemoveFromRefIdDictionary(ident.RefId);
        }

		/// <summary>
		/// Gets an Xml exchange helper object which supports the import and export
		/// of the Depository.
		/// </summary>
        public IIdentDepositoryXml XmlExportImport
        {
            [SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Stryker disable once linq: Cannot replace ?? with ?: due to CreateXmlExportImportObject lazy loading")]
            get
            {
                return m_IdentDepositoryXml ?? (m_IdentDepositoryXml = new IdentDepositoryXml(this));
            }
        }

		/// <summary>Registers the specified parent.</summary>
		/// <param name="parent">The parent.</param>
		/// <exception cref="Siemens.Welrator.PlcLanguages.IdentManager.IdentManagerException">There is already a client registered at this IdentRepository. For the IdentDepository only one register at a time is allowed.</exception>
		[SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Stryker disable once linq: Cannot replace ?? with ?: due to CreateXmlExportImportObject lazy loading")]
        public IIdentManagerCookie Register(ICoreObject parent)
        {
            // Only one registration may be active at a time. A second Register call before the
            // first cookie is disposed throws instead of replacing the context.
            if (m_RegisterCookies != null)
            {
                throw new IdentManagerException("There is already a client registered at this IdentRepository. For the IdentDepository only one register at a time is allowed.");
            }

            // A null parent keeps the current Context and registers with it unchanged.
            if (parent != null)
            {
                IdentManagerContextInternalFactory factory = new IdentManagerContextInternalFactory();
                Context = factory.GetIdentManagerContextInternal_FromCoreObject(parent);
            }

            return Register(IdentManagerRegisterMode.ForNormalOperation);
        }

		/// <summary>
		/// Deposits a constant to the IdentDepository.
		/// </summary>
		/// <param name="display">Display string of the constant. E.g. the formatted value.</param>
		/// <param name="constValue">The data of a constant value</param>
		/// <param name="formatFlags">Controls how the constant value should be formatted</param>
		/// <returns>An IConstant instance or null in case the constant value contains a reserved type (TypeClass.@unknown).</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="constValue" /> is <see langword="null" />.</exception>
		public IConstant DepositConstant(string display, IInitInfo constValue, FormatFlags formatFlags)
        {
            if (constValue == null)
                throw new ArgumentNullException("constValue");

            // A constant of unknown type is not deposited. The caller gets null, and no temporary
            // ref id is drawn.
            if (constValue.DataType.Equals(TypeClass.unknown))
                return null;

            IImType swToUse;
            uint bitsizeToUse;
            OperandWidth operandWidth;

			IdentManagerInternalHelper.GetConstantAttributes(WorkingContext, display, constValue,
				out swToUse, out bitsizeToUse, out operandWidth);

			// RefIdTemp
			int refIdTemp = RefIdProviderTemp.GetNewRefId();

			// IIdent attributes
			TempIdentData identData = new TempIdentData(display, OperandScope.constVal, refIdTemp, false, 0);

			// IOperand attributes
			TempOperandData operandData = new TempOperandData(swToUse, 0, bitsizeToUse, identData);

			// IConstant data
			TempConstantData constantData = new TempConstantData(constValue, display, false,
				formatFlags, operandData);

			IdentBl.LiteralConstant internalConstant = new IdentBl.LiteralConstant(constantData);
			internalConstant.SetIdentManager(this);

			IConstant constant = new ConstantDeposit(internalConstant, this);
			StoreIdent(constant);
			return constant;
        }

		/// <summary>
		/// Deposits a DBBlock to the IdentManager.
		/// Caution: this DB may not exist in the lad/fld editors
		/// </summary>
		/// <param name="blockType">Type of the block.</param>
		/// <param name="blockNumber">The block number.</param>
		public IDBBlock DepositDbBlock(BlockClass blockType, int blockNumber)
		{
			TempIdentData identData = new TempIdentData(string.Empty, OperandScope.globalOp, RefIdProviderTemp.GetNewRefId(), false, 0);
			TempOperandData operandData = new TempOperandData(ImTypeFactory.CreateImTypeForBlockData(blockType, blockNumber), 0, TypeClass.blockDB.TypeToBitsize(), identData);
			TempTypeOperandData typeOperandData = new TempTypeOperandData(null, blockNumber, DateTime.MinValue, blockType, 0, Guid.Empty, Guid.Empty, 
				Guid.Empty, false, operandData);
			TempDBBlockData dbBlockData = new TempDBBlockData(DateTime.MinValue, false, false, false, typeOperandData );

            AufDBBlock internalDBBlock = new AufDBBlock(dbBlockData);
            internalDBBlock.SetIdentManager(this);

            IDBBlock dBBlock = new AufDBBlockDeposit(internalDBBlock, this);

            StoreIdent(dBBlock);
            return dBBlock;
        }

		/// <summary>Deposits a SimpleAccess to the IdentManager...</summary>
		/// <param name="range">The operand range.</param>
		/// <param name="bitAddress">The bit address.</param>
		/// <param name="width">The operand width.</param>
		/// <param name="simpleAccessModifier">The access modifier.</param>
		/// <exception cref="IdentManagerException">The OperandRange is local or TsL ==&gt; Please use InterfaceAccess instead of SimpleAccess !</exception>
		public ISimpleAccess DepositSimpleAccess(OperandRange range, uint bitAddress, OperandWidth width, SimpleAccessModifier simpleAccessModifier)
		{
			// Local and TsL ranges are rejected because those areas are deposited as interface
			// accesses.
			if (range == OperandRange.localOp || range == OperandRange.TsL)
				throw new IdentManagerException(
					"The OperandRange is local or TsL ==> Please use InterfaceAccess instead of SimpleAccess !");

			TypeClass simpleAccessType;
			// The simMem ranges use their own type class. Every other range derives an unordered
			// type from the width.
			switch (range)
			{
				case OperandRange.simMem:
					simpleAccessType = TypeClass.simMem;
					break;
				case OperandRange.simMemBit:
					simpleAccessType = TypeClass.simMemBit;
					break;
				default:
					simpleAccessType = width.WidthToUnorderedType();
					break;
			}

			SimpleAttributesStruct saAttr = ComputeSimpleAttributes(range, width, bitAddress, simpleAccessModifier, simpleAccessType, width.WidthToBitsize(), IdentStates.IsAccessed);

            return DepositSimpleAccessInternal(range, bitAddress, simpleAccessModifier, saAttr);
        }

		/// <summary>Deposits a SimpleAccess to the IdentManager...</summary>
		/// <param name="range">The operand range.</param>
		/// <param name="bitAddress">The bit address.</param>
		/// <param name="width">The operand width.</param>
		/// <param name="simpleAccessModifier">The access modifier.</param>
		/// <param name="type">The type.</param>
		public ISimpleAccess DepositSimpleAccess(OperandRange range, uint bitAddress, OperandWidth width, SimpleAccessModifier simpleAccessModifier, TypeClass type)
        {
            SimpleAttributesStruct saAttr = ComputeSimpleAttributes(range, width, bitAddress, simpleAccessModifier, type, width.WidthToBitsize(), IdentStates.IsAccessed);

            return DepositSimpleAccessInternal(range, bitAddress, simpleAccessModifier, saAttr);
        }


		/// <summary>Deposits a global (DB related) access to the idents repo.</summary>
		/// <param name="dbNumber">The source number.</param>
		/// <param name="absOffset">The absolute offset.</param>
		/// <param name="bitSize">The bit size.</param>
		/// <param name="dbArea">The KnowHow protection level to be used.</param>
		/// <param name="accessedType">The s/w type of the deposited ident.</param>
		/// <param name="modifier">[Optional] The modifier.</param>
		/// <param name="isByteBool">[Optional] If true, the deposited ident will mark as a boolean even if the storage size is 8 bits.</param>
		/// <returns>The deposited ident.</returns>
		/// <exception cref="ArgumentException">unknown dbArea</exception>
		public IGlobalAccess DepositGlobalAccess(int dbNumber, uint absOffset, uint bitSize, ParameterArea dbArea, TypeClass accessedType, AccessModifier modifier = AccessModifier.None, bool isByteBool = false)
		{
			// Only the iDB, ldDB and vdDB areas are accepted. Any other area throws before a DB
			// deposit or ref id is created.
			if (dbArea != ParameterArea.iDB && dbArea != ParameterArea.ldDB && dbArea != ParameterArea.vdDB)
				throw new ArgumentException("unknown dbArea");

			IDepDBBlockInternal dbBlock = DepositDepDBBlock(dbNumber);
			IImType swType = ImTypeFactory.CreateImTypeFromOperandTypeOldTypeSystem(accessedType);
			TempBlockAccessData data =
				ComputeGlobalAttributes(dbBlock, absOffset, swType, dbArea, bitSize, IdentStates.IsAccessed);
			// These two fields are written after the attributes are computed. The explicit
			// isByteBool argument therefore overrides the flag derived in
			// ComputeGlobalAttributes.
			data.IsByteBool = isByteBool;
			data.AccessModifier = modifier;
			IdentBl.GlobalAccess internalGlobalAccess = new IdentBl.GlobalAccess(data);
            internalGlobalAccess.SetIdentManager(this);

			IGlobalAccess globalAccess = new GlobalAccessDeposit(internalGlobalAccess, this);
			StoreIdent(globalAccess);
			return globalAccess;
		}

        /// <summary>
        /// Depostit an AbsoluteGlobalAccess in the Depository
        /// </summary>
        /// <param name="absGlobAcc">The global access, from which the AbsoluteGlobalAccess is created.</param>
        private IAbsoluteGlobalAccess DepositAbsoluteGlobalAccess(IAbsoluteGlobalAccess absGlobAcc)
        {
            var ret = DepositAbsoluteGlobalAccess(absGlobAcc.DBNumber, absGlobAcc.AbsOffset, absGlobAcc.Type, absGlobAcc.AccessedArea, absGlobAcc.BitSize, absGlobAcc.PenaltyBytes);
            ret.SetByteBoolFlag(absGlobAcc.IsByteBool);
            return ret;
        }

		/// <summary>Deposits an absolute global access to the idents repo.</summary>
		/// <param name="dbNumber">The source number.</param>
		/// <param name="absOffset">The absolute offset.</param>
		/// <param name="accessedType">The s/w type of the deposited ident.</param>
		/// <param name="dbArea">The KnowHow protection level to be used.</param>
		/// <param name="bitSize">The bit size.</param>
		/// <param name="penaltyBytes">The penalty bytes.</param>
		/// <returns>The deposited ident.</returns>
		/// <exception cref="ArgumentException">unknown dbArea</exception>
		public IAbsoluteGlobalAccess DepositAbsoluteGlobalAccess(int dbNumber, uint absOffset,
            ISplSwType accessedType, ParameterArea dbArea, uint bitSize, uint penaltyBytes)
        {
            return DepositAbsoluteGlobalArrayAccess(dbNumber, absOffset, accessedType, dbArea, bitSize, penaltyBytes, null, null);
        }

		/// <summary>Deposits an absolute global access to the idents repo.</summary>
		/// <param name="dbNumber">The target source number.</param>
		/// <param name="absOffset">The target absolute offset.</param>
		/// <param name="accessedType">The s/w type of the deposited ident.</param>
		/// <param name="dbArea">The target KnowHow protection level to be used.</param>
		/// <param name="bitSize">The target bit size.</param>
		/// <param name="penaltyBytes">The target penalty bytes.</param>
		/// <param name="subtype">The subtype.</param>
		/// <param name="bounds">The array bounds.</param>
		/// <returns>The deposited ident.</returns>
		/// <exception cref="ArgumentException">unknown dbArea</exception>
		/// <exception cref="InvalidOperationException">Can't create IAbsoluteGlobalAccess with accessedType: 'array' without providing the subtype and bounds</exception>
		public IAbsoluteGlobalAccess DepositAbsoluteGlobalArrayAccess(int dbNumber, uint absOffset,
			ISplSwType accessedType, ParameterArea dbArea, uint bitSize, uint penaltyBytes, ISplSwType subtype, IList<IDimension> bounds)
        {
            if (dbArea != ParameterArea.iDB && dbArea != ParameterArea.ldDB && dbArea != ParameterArea.vdDB)
                throw new ArgumentException("unknown dbArea");

            // An array access needs both subtype and bounds. A non-array type accepts null for
            // them.
            if (accessedType.TypeClass == TypeClass.array)
                if (subtype == null || bounds == null)
                    throw new InvalidOperationException("Can't create IAbsoluteGlobalAccess with accessedType: 'array' without providing the subtype and bounds");

            IImType swType = ImTypeFactory.CreateImTypeFromSplType(accessedType);

            IDepDBBlockInternal dbBlock = DepositDepDBBlock(dbNumber);
            TempBlockAccessData data = ComputeGlobalAttributes(dbBlock, absOffset, swType, dbArea, bitSize, IdentStates.IsAbsAccessed);
			IdentBl.AbsoluteGlobalAccess internalAbsGlobalAccess = new IdentBl.AbsoluteGlobalAccess(new TempAbsoluteGlobalAccessData(penaltyBytes, data, subtype, bounds));
            internalAbsGlobalAccess.SetIdentManager(this);

			IAbsoluteGlobalAccess absGlobalAccess = new AbsoluteGlobalAccessDeposit(internalAbsGlobalAccess, this);
			StoreIdent(absGlobalAccess);
			return absGlobalAccess;
		}

        /// <summary>
        /// Deposits a global (DB related) access to the idents repo.
        /// </summary>
        /// <param name="member">The block interface member of the data block whose currently assigned source DB will be used.</param>
        /// <returns>The deposited ident.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="member" /> is null.</exception>
        /// <exception cref="System.ArgumentException">If the overhanded <paramref name="member" /> is not part of a data block.</exception>
        public IGlobalAccess DepositGlobalAccess(IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // The member must belong to a data block. Otherwise the method fails before a
            // temporary ident manager is created.
            ICoreObject dataBlock = GetDataBlockContainingThisMember(member);
            if (dataBlock == null)
                throw new ArgumentException("Overhanded member is not part of a data block.", "member");

            IIdentManagerInternal identManager = GetTempIdentManagerProxy();
            // The global access is created in a temporary ident manager and copied into this store
            // while that registration is still open. Only the deposited copy escapes the using
            // block.
            using (identManager.Register(IdentManagerRegisterMode.ForNormalOperation))
            {
                IGlobalAccess tempGlobalAccess = identManager.IdentFactory.CreateGlobalAccess(null, dataBlock, member);
                return DepositGlobalAccess(tempGlobalAccess);
            }
        }

        /// <summary>
        /// Deposits a interface access to the idents repo.
        /// </summary>
        /// <param name="absOffset">An absolute aggress to be accessed.</param>
        /// <param name="type">The s/w type of the deposited ident.</param>
        /// <param name="bitsize">Total access size in bits.</param>
        /// <param name="parameterArea">The KnowHow protection level to be used.</param>
        /// <param name="section">The block interface section to be used.</param>
        /// <param name="isByteBool">If true, the deposited ident will mark as a boolean even if the storage size is 8 bits.</param>
        /// <returns>
        /// The deposited ident.
        /// </returns>
        [Obsolete("Please use DepositInterfaceAccess(uint absOffset, OperandSoftwareType type, ...).")]
        public IInterfaceAccess DepositInterfaceAccess(uint absOffset, TypeClass type, uint bitsize, ParameterArea parameterArea,
                                                       Section section, bool isByteBool)
        {
            InterfaceAttributesStruct iAAttr = ComputeInterfaceAttributes(absOffset, type, bitsize, parameterArea, section, isByteBool);

            return DepositInterfaceAccess(iAAttr, null);
        }

        /// <summary>
        /// Deposits a interface access to the idents repo.
        /// </summary>
        /// <param name="absOffset">An absolute aggress to be accessed.</param>
        /// <param name="type">The s/w type of the deposited ident.</param>
        /// <param name="bitsize">Total access size in bits.</param>
        /// <param name="parameterArea">The KnowHow protection level to be used.</param>
        /// <param name="section">The block interface section to be used.</param>
        /// <param name="isByteBool">If true, the deposited ident will mark as a boolean even if the storage size is 8 bits.</param>
        /// <returns>
        /// The deposited ident.
        /// </returns>
        public IInterfaceAccess DepositInterfaceAccess(uint absOffset, ISplSwType type, uint bitsize, ParameterArea parameterArea,
                                                       Section section, bool isByteBool)
        {
            IImType swType = ImTypeFactory.CreateImTypeFromSplType(type);
            InterfaceAttributesStruct iAAttr = ComputeInterfaceAttributes(absOffset, swType, bitsize, parameterArea, section, isByteBool);

            return DepositInterfaceAccess(iAAttr, null);
        }

        /// <summary>
        /// Deposits a interface access to the idents repo.
        /// </summary>
        /// <param name="absOffset">An absolute aggress to be accessed.</param>
        /// <param name="width">Total access size in bits.</param>
        /// <param name="parameterArea">The KnowHow protection level to be used.</param>
        /// <returns>
        /// The deposited ident.
        /// </returns>
        public IInterfaceAccess DepositInterfaceAccess(uint absOffset, OperandWidth width, ParameterArea parameterArea)
        {
            InterfaceAttributesStruct iAAttr = ComputeInterfaceAttributes(absOffset, width, parameterArea, false);
            return DepositInterfaceAccess(iAAttr, null);
        }

		/// <summary>
		/// Deposits a NativeIdent data to the IdentDepository.
		/// </summary>
		/// <param name="operandType">s/w type of the operand of the ident</param>
		/// <param name="location">location of the ident</param>
		/// <param name="scope">Scope of the ident</param>
		/// <param name="slotNumber">slot number of the OB</param>
		/// <returns>The deposited ident</returns>
		public INativeIdent DepositNativeIdent(TypeClass operandType, Location location, OperandScope scope, int slotNumber)
		{
			// The display text is built from the slot number, scope and location names, so
			// deposits of the same slot share one display string.
			string pointerDisplay = string.Format("\"NativeIdent {0}: {1} {2}", slotNumber, System.Enum.GetName(typeof(OperandScope), scope), System.Enum.GetName(typeof(Location), location));

            IImType swType = ImTypeFactory.CreateImTypeFromOperandTypeOldTypeSystem(operandType);
			TempIdentData identData = new TempIdentData(pointerDisplay, scope, RefIdProviderTemp.GetNewRefId(), false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, (uint)swType.BitSize, identData);
            TempStorageData storageData = new TempStorageData(0, false, operandData);
            TempNativeIdentData nativeIdentData = new TempNativeIdentData(location, (uint)slotNumber, false, true, storageData);

            IdentBl.NativeIdent internalNativeIdent = new IdentBl.NativeIdent(nativeIdentData);
			internalNativeIdent.SetIdentManager(this);

			INativeIdent nativeIdent = new NativeIdentDeposit(internalNativeIdent, this);
			StoreIdent(nativeIdent);
			return nativeIdent;
		}

		/// <summary>
		/// Deposits a NativeRegister data to the IdentDepository.
		/// </summary>
		/// <param name="register">The Register</param>
		/// <param name="operandType">s/w type of the operand of the ident</param>
		/// <returns>The deposited ident</returns>
		public INativeRegister DepositNativeRegister(RegisterName register, TypeClass operandType)
		{
            IImType swType = ImTypeFactory.CreateImTypeFromOperandTypeOldTypeSystem(operandType);
			TempIdentData identData = new TempIdentData(register.ToString(), OperandScope.local, RefIdProviderTemp.GetNewRefId(), false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, (uint)swType.BitSize, identData);
            TempStorageData storageData = new TempStorageData(0, false, operandData);
            TempNativeRegisterData nativeRegisterData = new TempNativeRegisterData(register, storageData);

            IdentBl.NativeRegister internalNativeRegister = new IdentBl.NativeRegister(nativeRegisterData);
			internalNativeRegister.SetIdentManager(this);

			INativeRegister nativeRegister = new NativeRegisterDeposit(internalNativeRegister, this);
			StoreIdent(nativeRegister);
			return nativeRegister;
		}

		/// <summary>Deposits a NativeIndirect data to the IdentDepository.</summary>
		/// <param name="pointerScope">The scope of the pointer</param>
		/// <param name="pointerNumber">number of the slot</param>
		/// <param name="pointerLocation">location of the slots (p or d)</param>
		/// <param name="pointerOffset">offset of the slot (in bytes)</param>
		/// <param name="granted">true if the slot is accessed in accordance with the KnowHow protection of the current block</param>
		/// <param name="typeSafe">true if the slot is type conform accessed</param>
		/// <returns>The deposited ident</returns>
		public INativeIndirect DepositNativeIndirect(OperandScope pointerScope, int pointerNumber,
			Location pointerLocation, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
		{
			// default literalId for general pointer without slot ident
			return DepositNativeIndirectInternal(pointerScope, pointerNumber, pointerLocation, pointerOffset, 0, granted, typeSafe, parentSpecificStatement);
		}

		/// <summary>Deposits a NativeIndirect data to the IdentDepository.</summary>
		/// <param name="pointerScope">The scope of the pointer</param>
		/// <param name="pointerNumber">number of the slot</param>
		/// <param name="slotLocation">location of the slots (p or d)</param>
		/// <param name="slotScope">The scope of the slot</param>
		/// <param name="slotNumber">slot number of the AnyPointer</param>
		/// <param name="granted">true if the slot is accessed in accordance with the KnowHow protection of the current block</param>
		/// <param name="typeSafe">true if the slot is type conform accessed</param>
		/// <param name="parentSpecificStatement">The parent specific statement.</param>
		/// <returns>
		/// The deposited ident
		/// </returns>
		public INativeIndirect DepositNativeIndirect(OperandScope pointerScope, int pointerNumber, Location slotLocation,
			OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
		{
			TypeClass type = IdentManagerInternalHelper.LocationToOperandType(slotLocation);
            var nativeIdent = DepositNativeIdent(type, slotLocation, slotScope, slotNumber);
            // The slot is deposited first so that the indirect can refer to the slot's ref id. The
            // pointer location is then fixed to ad with offset 0.
            return DepositNativeIndirectInternal(pointerScope, pointerNumber, Location.ad, 0, nativeIdent.RefId, granted, typeSafe, parentSpecificStatement);
		}

		/// <summary>Deposits a VirtualResource ident</summary>
		/// <param name="type">The IECPL type of the resource</param>
		/// <param name="location">The location of the resource</param>
		/// <param name="bitSize">The resource bit size</param>
		/// <param name="widestMemberBitSize">Widest member bit size</param>
		/// <param name="parameterArea">The parameter area of the resource</param>
		/// <param name="member">The top level member of the block interface, which contains this resource as a virtual child member</param>
		/// <param name="number">The index of the resource in its scope</param>
		/// <returns>Deposited virtual resource</returns>
		public IVirtualResource DepositVirtualResource(ISplSwType type, Location location, uint bitSize, uint widestMemberBitSize, ParameterArea parameterArea, IMemberContainer member, uint number)
		{
			IImType swType = ImTypeFactory.CreateImTypeFromSplType(type);
			TempIdentData identData = new TempIdentData(IdentBl.VirtualResource.BuildName(number, location, OperandScope.local), OperandScope.local, RefIdProviderTemp.GetNewRefId(), false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, bitSize, identData);
            TempStorageData storageData = new TempStorageData(0, false, operandData);
			TempNativeIdentData nativeData = new TempNativeIdentData(location, number, false, false, storageData);
			TempVirtualResourceData internalVirtualResourceData = new TempVirtualResourceData(parameterArea, member, widestMemberBitSize, nativeData);

			IdentBl.VirtualResource internalVirtualResource = new IdentBl.VirtualResource(internalVirtualResourceData);
			internalVirtualResource.SetIdentManager(this);

			IVirtualResource virtualResource = new VirtualResourceDeposit(internalVirtualResource, this);
			StoreIdent(virtualResource);
			return virtualResource;
		}

		/// <summary>Deposits the given constant to the temporary repository and assigns it a temporary ref ID.</summary>
		/// <param name="constant">The constant to be deposited.<br /></param>
		/// <returns>Deposited constant</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="constant" /> is <see langword="null" />.</exception>
		public IConstant DepositConstant(IConstant constant)
		{
			if (constant == null)
				throw new ArgumentNullException("constant");

			#region Temporary Ref-ID failover
			int refIdTemp = RefIdProviderTemp.GetNewRefId();
			#endregion

			IImType swType = ImTypeFactory.CreateImTypeFromSplType(constant.Type);

            TempIdentData identData = new TempIdentData(constant.Display(), OperandScope.constVal, refIdTemp, false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, constant.BitSize, identData);
			TempConstantData constantData = new TempConstantData(constant.ConstantValue, constant.Display(), false,
				constant.FormatFlags, operandData);

			IdentBl.LiteralConstant internalConstant = new IdentBl.LiteralConstant(constantData);
			internalConstant.SetIdentManager(this);

			IConstant iConstant = new ConstantDeposit(internalConstant, this);
			StoreIdent(iConstant);
			return iConstant;
		}

		/// <summary>Deposits the given <see cref="SimpleAccess" /> to the temporary repository and assigns it a temporary ref ID.</summary>
		/// <param name="simpleAccess">The simple access that should be deposited.<br /></param>
		/// <returns>Deposited simple access</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="simpleAccess" /> is <see langword="null" />.</exception>
		public ISimpleAccess DepositSimpleAccess(ISimpleAccess simpleAccess)
		{
			if (simpleAccess == null)
				throw new ArgumentNullException("simpleAccess");

			SimpleAttributesStruct saAttr = ComputeSimpleAttributes(simpleAccess.Range, simpleAccess.Width, simpleAccess.AbsOffset, simpleAccess.SimAccModifier, simpleAccess.Type.TypeClass, simpleAccess.BitSize, simpleAccess.IdentState, simpleAccess.Name);

            return DepositSimpleAccessInternal(simpleAccess.Range, simpleAccess.AbsOffset, simpleAccess.SimAccModifier, saAttr);
		}

		internal IStructuredTagAccessInternal DepositStructuredTagAccess(IStructuredTagAccessInternal structuredTagAccess)
		{
			if (structuredTagAccess == null)
				throw new ArgumentNullException("structuredTagAccess");

            // Sub-DataTypeBlock
            IDataTypeBlockInternal subDataTypeBlockInternalToUse = structuredTagAccess.GetDataTypeBlock();

            // Substitute inner DataTypeBlock.
            IDataTypeBlockInternal subDataTypeBlockInternal = subDataTypeBlockInternalToUse == null ? null : DepositDataTypeBlock(subDataTypeBlockInternalToUse); // deposited sub datatype block ref id (may be different from that of the original!)


            // IIdent
            RefIdProvider refIdProvider = RefIdProviderTemp; // use "temp RefId provider" for dereferenced idents!
			int refIdTemp = refIdProvider.GetNewRefId();

			// WelratorStorage
			IImType swType = ImTypeFactory.CreateImTypeFromSplType(structuredTagAccess.Type);
			TempIdentData identData = new TempIdentData(structuredTagAccess.Name, structuredTagAccess.Scope,
				refIdTemp, structuredTagAccess.FailSafe, 0);

			// The operand keeps the data type reference id of the original inner block, while the
			// structured data uses the deposited block's id.
			TempOperandData operandData = new TempOperandData(swType, subDataTypeBlockInternalToUse == null ? 0 : subDataTypeBlockInternalToUse.DataTypeReference?.RefId ?? 0, structuredTagAccess.BitSize, identData);
			TempStorageData storageData = new TempStorageData(structuredTagAccess.ParentSpecificStatement,
				structuredTagAccess.IsByteBool, operandData);
			TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(structuredTagAccess.AbsOffset,
				structuredTagAccess.IdPath, structuredTagAccess.Section, structuredTagAccess.AccessedArea,
				structuredTagAccess.AccessModifier,
				new IAccessObject[]{ new AccessObject(string.Empty,
								null,
								DerefFlags.none)},
				structuredTagAccess.IsSymbolicOnly,
				structuredTagAccess.IsReadOnly, structuredTagAccess.Accessibility, storageData);

			// SimpleAccess
			TempSimpleAccessData simpleAccessData = new TempSimpleAccessData(structuredTagAccess.Range, structuredTagAccess.ModificationTime, structuredTagAccess.SimAccModifier, structuredTagAccess.TagBL?.GetCoreObject(), welratorStorageData);

            // StructuredTagAccessData
            TempStructuredTagAccessData structuredTagAccessData = new TempStructuredTagAccessData(subDataTypeBlockInternal == null ? 0 : subDataTypeBlockInternal.RefId, simpleAccessData);

			return DepositStructuredTagAccess(structuredTagAccessData, structuredTagAccess);
		}

		internal IStructuredTagAccessInternal DepositStructuredTagAccess(TempStructuredTagAccessData data, ISimaticStorage originalIdent = null)
		{
			IdentBl.StructuredTagAccess internalStructuredTagAccess = new IdentBl.StructuredTagAccess(data);
			internalStructuredTagAccess.SetIdentManager(this);

			// If the original ident is set, clone its AccessObjects now.
			if (originalIdent != null)
				internalStructuredTagAccess.AccessObjects = CloneAccessObjects(originalIdent, internalStructuredTagAccess);

			IStructuredTagAccessInternal structuredTagAccess = new StructuredTagAccessDeposit(internalStructuredTagAccess, this);
			StoreIdent(structuredTagAccess);
			return structuredTagAccess;
		}

		internal IStructuredTagAccessInternal DepositStructuredTagAccess(BlockClass blockType, int blockNumber, uint absOffset, uint bitSize, TypeClass accessedType, AccessModifier modifier, OperandRange range, SimpleAccessModifier simpleAccModifier)
		{
		    IDataTypeBlockInternal dataTypeBlockInternal = DepositDataTypeBlock(blockType, blockNumber);

            // RefIdTemp
            int refIdTemp = RefIdProviderTemp.GetNewRefId();

			// WelratorStorage
			IImType swType = ImTypeFactory.CreateImTypeFromOperandTypeOldTypeSystem(accessedType);
			TempIdentData identData = new TempIdentData(string.Empty, OperandScope.globalOp, refIdTemp, false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, bitSize, identData);
            TempStorageData storageData = new TempStorageData(0, false, operandData);
            TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(absOffset, (string)null,
                Section.Code, ParameterArea.iDB, modifier,
                new IAccessObject[]{ new AccessObject(string.Empty,
                                null,
                                DerefFlags.none)},
                false,
                false, Accessibility.Accessible, storageData);

			// SimpleAccess
			TempSimpleAccessData simpleAccessData = new TempSimpleAccessData(range, DateTime.MinValue, simpleAccModifier, null, welratorStorageData);

            // StructuredTagAccessData
            TempStructuredTagAccessData structuredTagAccessData = new TempStructuredTagAccessData(dataTypeBlockInternal.RefId, simpleAccessData);

            return DepositStructuredTagAccess(structuredTagAccessData);
		}

		internal IDataTypeBlockInternal DepositDataTypeBlock(IDataTypeBlockInternal dataTypeBlock)
		{
            if (dataTypeBlock == null)
				throw new ArgumentNullException("dataTypeBlock");

		    #region RefId
            int refIdTemp = RefIdProviderTemp.GetNewRefId(); // use "temp RefId provider" for dereferenced idents!
		    #endregion

			IImType swType = ImTypeFactory.CreateImTypeFromSplType(dataTypeBlock.Type);
			TempIdentData identData = new TempIdentData(dataTypeBlock.Name, dataTypeBlock.Scope, refIdTemp, dataTypeBlock.FailSafe, 0);
            TempOperandData operandData = new TempOperandData(swType, dataTypeBlock.DataTypeReference == null ? 0 : dataTypeBlock.DataTypeReference.RefId, dataTypeBlock.BitSize, identData);
            TempTypeOperandData typeOperandData = new TempTypeOperandData(dataTypeBlock.GetBlock(), dataTypeBlock.Number, dataTypeBlock.StructureModified, dataTypeBlock.BlockType, 0, dataTypeBlock.TypeGUID, dataTypeBlock.VersionGUID, (dataTypeBlock as ITypeOperandPrivate)?.TrackingGuid ?? Guid.Empty, (dataTypeBlock as ITypeOperandPrivate)?.HasNamespace ?? false, operandData);

            #region DataTypeBlock
            TempDataTypeBlockData dataTypeBlockData = new TempDataTypeBlockData(dataTypeBlock.InterfaceModified, typeOperandData);
			#endregion

            return DepositDataTypeBlock(dataTypeBlockData);
		}

		internal IDataTypeBlockInternal DepositDataTypeBlock(TempDataTypeBlockData data)
		{
            IdentBl.DataTypeBlock internalDataTypeBlock = new IdentBl.DataTypeBlock(data);
            internalDataTypeBlock.SetIdentManager(this);

            IDataTypeBlockInternal dataTypeBlock = new DataTypeBlockDeposit(internalDataTypeBlock, this);
            StoreIdent(dataTypeBlock);
            return dataTypeBlock;
        }

		internal IDataTypeBlockInternal DepositDataTypeBlock(BlockClass blockType, int blockNumber)
		{
			int refIdTemp = RefIdProviderTemp.GetNewRefId();
			TempIdentData identData = new TempIdentData(string.Empty, OperandScope.globalOp, refIdTemp, false, 0);
			IImType swType = ImTypeFactory.CreateImTypeForBlockData(blockType, blockNumber);
			TempOperandData operandData = new TempOperandData(swType, 0, (uint)swType.BitSize, identData);
			TempTypeOperandData typeOperandData = new TempTypeOperandData(null, blockNumber, DateTime.MinValue, blockType, 0, Guid.Empty, Guid.Empty, 
				Guid.Empty, false, operandData);
			TempDataTypeBlockData dataTypeBlockData = new TempDataTypeBlockData(DateTime.MinValue, typeOperandData);

            return DepositDataTypeBlock(dataTypeBlockData);
        }

		/// <summary>@see IIdentDepository</summary>
		/// <param name="globalAccess">The ident.<br /></param>
		/// <returns>Deposited global access</returns>
		public IGlobalAccess DepositGlobalAccess(IGlobalAccess globalAccess)
		{
			if (globalAccess == null)
				throw new ArgumentNullException("globalAccess");

		    #region DataBlock
		    // The data block is looked up in the source ident's own manager by DBRefID. If that
		    // lookup fails, a new DB deposit is built from the DB number alone. If it succeeds,
		    // the found block is cloned into this store so the access refers to a local ref id.
		    IDepDBBlockInternal dataBlock = globalAccess.IdentManager.Get(globalAccess.DBRefID) as IDepDBBlockInternal;
		    dataBlock = dataBlock == null ? DepositDepDBBlock(globalAccess.DBNumber) : DepositDepDBBlock(dataBlock);
            int dataBlockRefId = dataBlock.RefId;
		    #endregion

			// RefIdTemp
			int refIdTemp = RefIdProviderTemp.GetNewRefId();
			IImType swType = ImTypeFactory.CreateImTypeFromSplType(globalAccess.Type);

			TempIdentData identData = new TempIdentData(globalAccess.Name, globalAccess.Scope, refIdTemp, globalAccess.FailSafe, globalAccess.IdentState);

			TempOperandData operandData = new TempOperandData(swType,
				(globalAccess.DataTypeReference == null) ? 0 : globalAccess.DataTypeReference.RefId,
				globalAccess.BitSize, identData);

			TempStorageData storageData = new TempStorageData(globalAccess.ParentSpecificStatement,
				globalAccess.IsByteBool, operandData);

			TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(globalAccess.AbsOffset,
				globalAccess.IdPath, globalAccess.Section, globalAccess.AccessedArea, globalAccess.AccessModifier, null,
				globalAccess.IsSymbolicOnly,
				globalAccess.IsReadOnly, globalAccess.Accessibility, storageData);

			IdentBl.GlobalAccess internalGlobalAccess = new IdentBl.GlobalAccess(new TempBlockAccessData(dataBlockRefId, welratorStorageData));

			internalGlobalAccess.SetIdentManager(this);
			// Access objects are cloned after SetIdentManager, so the deposited index idents and
			// the clone end up in the same store.
			internalGlobalAccess.AccessObjects = CloneAccessObjects(globalAccess, internalGlobalAccess);

			GlobalAccessDeposit cloned = new GlobalAccessDeposit(internalGlobalAccess, this);
			StoreIdent(cloned);
			return cloned;
		}

		/// <summary>Deposits a new interface access.</summary>
		/// <param name="interfaceAccess">The interface access to be deposited.<br /></param>
		/// <returns>
		/// The deposited <see cref="IInterfaceAccess" /> instance.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="interfaceAccess" /> is <see langword="null" />.</exception>
		public IInterfaceAccess DepositInterfaceAccess(IInterfaceAccess interfaceAccess)
		{
			if (interfaceAccess == null)
				throw new ArgumentNullException("interfaceAccess");

			InterfaceAttributesStruct iAAttr = ComputeInterfaceAttributes(interfaceAccess.AbsOffset,
                    interfaceAccess.Width, interfaceAccess.AccessedArea, interfaceAccess.IsByteBool);
			// The attributes are derived from the width first, and then type, size, section and
			// offsets are overwritten from the source access.
			iAAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromSplType(interfaceAccess.Type);
			iAAttr.BaseAttributes.BitSize = interfaceAccess.BitSize;
			iAAttr.Section = interfaceAccess.Section;
			iAAttr.RelOffset = interfaceAccess.RelOffset;
            iAAttr.BaseAttributes.AccessObjects = interfaceAccess.AccessObjects;

			return DepositInterfaceAccess(iAAttr, interfaceAccess);
		}

		/// <summary>Deposits the given <see cref="NamedValueTypeIdent"/> to the temporary repository and assigns it a temporary ref ID.</summary>
		/// <param name="namedValueTypeIdent">The named value type that should be deposited.<br /></param>
		/// <returns>Deposited named value type</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="namedValueTypeIdent"/> is <see langword="null" />.</exception>
		public INamedValueTypeIdent DepositNamedValueTypeIdent(INamedValueTypeIdent namedValueTypeIdent)
		{
			if (namedValueTypeIdent == null)
				throw new ArgumentNullException("namedValueTypeIdent");

			int refIdTemp = RefIdProviderTemp.GetNewRefId();
			IImType swType = ImTypeFactory.CreateImTypeFromSplType(namedValueTypeIdent.Type);

			var identData = IdentModelDataProvider.CreateTempIdentData(namedValueTypeIdent.Name, OperandScope.globalOp, refIdTemp, false, namedValueTypeIdent.IdentState);
			TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(swType, null, namedValueTypeIdent.BitSize, identData);
            var namedValueData = IdentModelDataProvider.CreateTempNamedValueTypeIdentData(namedValueTypeIdent.TypeRId, namedValueTypeIdent.DefaultValue, namedValueTypeIdent.SourceDefaultValue, ((INamedValueTypeIdentInternal)namedValueTypeIdent).AccessQualifier, operandData);

            IdentBl.NamedValueTypeIdent internalNamedValueTypeIdent = new IdentBl.NamedValueTypeIdent(namedValueData);
			internalNamedValueTypeIdent.SetIdentManager(this);

			INamedValueTypeIdent nvTypeIdent = new NamedValueTypeIdentDeposit(internalNamedValueTypeIdent, this);
			StoreIdent(nvTypeIdent);
			return nvTypeIdent;
		}

		/// <summary>Deposits the given <see cref="INamedValueIdent" /> to the temporary repository and assigns it a temporary ref ID.</summary>
		/// <param name="namedValueIdent">The named value constantthat should be deposited.<br /></param>
		/// <returns>Deposited named value that contains a constant</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="namedValueIdent"/> is <see langword="null" />.</exception>
		public INamedValueIdent DepositNamedValueIdent(INamedValueIdent namedValueIdent)
		{
			if (namedValueIdent == null)
				throw new ArgumentNullException("namedValueIdent");

			int refIdTemp = RefIdProviderTemp.GetNewRefId();

			int namedValueTypeId = namedValueIdent.NamedValueTypeRefId;
			string namedValueName = namedValueIdent.NamedValueTypeName;

		    // A NamedValueTypeRefId of 0 means the value has no type ident. In that case the
		    // original id and name are kept. Otherwise the type is deposited as well, and the copy
		    // points at the deposited type's ref id and name.
		    if (namedValueIdent.NamedValueTypeRefId != 0)
		    {
		        // If Get returns something that is not an INamedValueTypeIdent, nvtIdent is null
		        // and DepositNamedValueTypeIdent throws ArgumentNullException.
		        INamedValueTypeIdent nvtIdent = namedValueIdent.IdentManager.Get(namedValueIdent.NamedValueTypeRefId) as INamedValueTypeIdent;
                IIdent depositedIdent = (IIdent) DepositNamedValueTypeIdent(nvtIdent);
                namedValueTypeId = depositedIdent.RefId;
		        namedValueName = depositedIdent.Name;
		    }

			IImType swType = ImTypeFactory.CreateImTypeFromSplType(namedValueIdent.Type);

			var identData = IdentModelDataProvider.CreateTempIdentData(namedValueIdent.Name, OperandScope.globalOp, refIdTemp, false, namedValueIdent.IdentState);
			TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(swType, null, namedValueIdent.BitSize, identData);
			TempConstantData constantData = IdentModelDataProvider.CreateTempConstantData(namedValueIdent.ConstantValue, namedValueIdent.Display(), false,
				namedValueIdent.FormatFlags, operandData);
			var namedValueData = IdentModelDataProvider.CreateTempNamedValueConstantData(namedValueName, namedValueTypeId, constantData);

			IdentBl.NamedValueIdent internalNamedValueIdent = new IdentBl.NamedValueIdent(namedValueData);
			internalNamedValueIdent.SetIdentManager(this);

			INamedValueIdent namedValConstant = new NamedValueIdentDeposit(internalNamedValueIdent, this);
			StoreIdent(namedValConstant);
			return namedValConstant;
		}

		/// <summary>Deposits the given ident to the temporary repository and assigns it a temporary ref ID.</summary>
		/// <param name="ident">The ident.<br /></param>
		/// <returns>Deposited ident</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="ident"/> is <see langword="null" />.</exception>
		/// <exception cref="IdentManagerException">CreateIdent not offered for this type: +ident.GetType()</exception>
		public IIdent DepositIdent(IIdent ident)
		{
			if (ident == null)
				throw new ArgumentNullException("ident");

            // The order of these type tests matters because an ident can implement several of
            // these interfaces. A named value is tested before IConstant, a structured tag access
            // before ISimpleAccess, and an absolute global access before IGlobalAccess. Moving a
            // more general test earlier would send the ident to the wrong deposit method.
            if (ident is INamedValueIdent)
                return DepositNamedValueIdent((INamedValueIdent) ident);

			if (ident is IConstant)
				return DepositConstant((IConstant)ident);

			if (ident is IStructuredTagAccessInternal)
				return DepositStructuredTagAccess((IStructuredTagAccessInternal)ident);

			if (ident is ISimpleAccess)
				return DepositSimpleAccess((ISimpleAccess)ident);

            if (ident is IAbsoluteGlobalAccess)
                return DepositAbsoluteGlobalAccess((IAbsoluteGlobalAccess)ident);

			if (ident is IGlobalAccess)
				return DepositGlobalAccess((IGlobalAccess)ident);

			if (ident is IInterfaceAccess)
				return DepositInterfaceAccess((IInterfaceAccess)ident);

			if (ident is IExpression)
				return DepositExpression((IExpression)ident);

			if (ident is INamedValueTypeIdent)
				return DepositNamedValueTypeIdent((INamedValueTypeIdent)ident);

			// Exact type comparisons are used here, so subclasses of Ident or WelratorStorage that
			// are not caught above fall through to the exception.
			if (ident.GetType() == typeof(IdentBl.Ident))
				return DepositUnspecifiedIdent(ident);

			if (ident.GetType() == typeof(IdentBl.SimaticStorage))
				return DepositWelratorStorage(ident as IWelratorStoragePrivate);

			throw new IdentManagerException("CreateIdent not offered for this type:" + ident.GetType());
		}        

		/// <summary>
		/// Either initializes a new DepDBDeposit, seen below, or attempts to find
		/// it in the store and returns that if it exists.
		/// </summary>
		internal DepDBBlockDeposit CreateDepDbDeposit(int dbNumber, string dbName)
		{
			// We have to lookup the corresponding DB deposit, since WelratorStorage.Clone() creates a complete clone of the corresponding BlockInterface,
			// and if there is a DBBlock in it, we also have to create a corresponding DB deposit, otherwise external identManager instances, which are
			// registered at this deposited IDepDBBlock, will not know about it.
			DepDBBlockDeposit depDb = FindDepositDepDb(dbName, dbNumber);
			if (depDb != null)
				return depDb;

			// Otherwise create a new one.
			IImType swType = ImTypeFactory.CreateImTypeForBlockData(BlockClass.DB, dbNumber);
			TempIdentData identData = new TempIdentData(dbName, OperandScope.globalOp, RefIdProviderTemp.GetNewRefId(), false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, TypeClass.blockDB.TypeToBitsize(), identData);
			TempTypeOperandData typeOperandData = new TempTypeOperandData(null, dbNumber, DateTime.MinValue, BlockClass.DB, 0, Guid.Empty, Guid.Empty, 
				Guid.Empty, false, operandData);
			TempDBBlockData tempData = new TempDBBlockData(DateTime.MinValue, false, false, false, typeOperandData);

			IdentBl.DepDBBlock internalDepDb = new IdentBl.DepDBBlock(tempData);
			internalDepDb.SetIdentManager(this);

			DepDBBlockDeposit depDB = new DepDBBlockDeposit(internalDepDb, this);
			StoreIdent(depDB);
			return depDB;
		}
		#endregion

        #region Misc methods

        /// <summary>
        /// Clears the idents in the IdentDepository.
        /// </summary>
        protected override void Init()
        {
            IdentDictionaryFacade = new IdentDictionaryFacade(false);
            // Init starts a fresh dictionary and a fresh provider. Unlike Purge, it does not carry
            // the previous id sequence forward.
            m_RefIdProviderTemp = RefIdProvider.ForTemporaryIdents(IdentExists);
        }

        /// <summary>
        /// Purges the whole repository.
        /// </summary>
        public override void Purge()
        {
            // Purge returns the last ref id in use. It is handed to the new provider so ids issued
            // after a purge keep counting up and do not reuse numbers given out before it.
            int refId = IdentDictionaryFacade.Purge();
            // The provider is rebuilt before ActRefId is set, so the continuation applies to the
            // new provider and not to the one that was dropped.
            m_RefIdProviderTemp = RefIdProvider.ForTemporaryIdents(IdentExists);
            m_RefIdProviderTemp.ActRefId = refId; // Continue temp ref id sequence
        }

        /// <summary>
        /// Gets the data block containing this member.
        /// </summary>
        /// <param name="member">The member to search for the data block.</param>
        /// <returns>The data block containging this member, or null if this member belongs to no data block or there was nothing known about this member.</returns>
        private static ICoreObject GetDataBlockContainingThisMember(IMember member)
        {
            // Returns null when the member's block is not an IDataBlock.
            IBusinessLogicObject parentBL = member.MemberView.BlockBL as IBusinessLogicObject;
            IDataBlock parentDataBlock = parentBL as IDataBlock;
            return parentDataBlock == null ? null : parentDataBlock.CoreObject;
        }

        /// <summary>
        /// Deposits a SimpleAccess to the idents repo.
        /// </summary>
        /// <param name="range">The operand range.</param>
        /// <param name="address">The bit address.</param>
        /// <param name="simAccModifier">The access modifier.</param>
        /// <param name="simAccAttr">All attributes of the simple access.</param>
        /// <returns>
        /// The deposited ident.
        /// </returns>
        private ISimpleAccess DepositSimpleAccessInternal(OperandRange range, uint address, SimpleAccessModifier simAccModifier, SimpleAttributesStruct simAccAttr)
        {
            // RefIdTemp
            int refIdTemp = RefIdProviderTemp.GetNewRefId();

            // IIdent attributes
            TempIdentData identData = new TempIdentData(simAccAttr.BaseAttributes.Name, OperandScope.globalOp, refIdTemp, simAccAttr.BaseAttributes.FailSafe, simAccAttr.BaseAttributes.IdentState);

            // IOperand attributes
            TempOperandData operandData = new TempOperandData(simAccAttr.BaseAttributes.SwType, 0, simAccAttr.BaseAttributes.BitSize, identData);

            // IStorage attributes
            TempStorageData storageData = new TempStorageData(simAccAttr.BaseAttributes.ParentSpecificStatement, false, operandData);

            // IWelratorStorage attributes
            TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(address,
                (string)null,
                Section.Code,
                IdentManagerInternalHelper.SimpleAccessRange2ParameterArea(range),
                AccessModifier.None,
                null,
                simAccAttr.BaseAttributes.CoreObject != null,
                simAccAttr.IsReadOnly,
                simAccAttr.BaseAttributes.Accessibility,
                storageData);

            IdentBl.SimpleAccess internalSimpleAccess = new IdentBl.SimpleAccess(new TempSimpleAccessData(range, simAccAttr.ModifiedTime, simAccModifier, null, welratorStorageData));
            internalSimpleAccess.SetIdentManager(this);

            ISimpleAccess simpleAccess = new SimpleAccessDeposit(internalSimpleAccess, this);
            StoreIdent(simpleAccess);
            return simpleAccess;
        }

		/// <summary>
		/// Computes the <see cref="SimpleAccess"/> attributes.
		/// </summary>
		/// <param name="expectedType">The type of the ident to be computed.</param>
		/// <param name="bitSize">Size of the simple access in bits.</param>
		/// <param name="identState">The <see cref="IdentStates"/> of the ident to be computed.</param>
		/// <param name="range">The <see cref="OperandRange" /> of the ident to be computed.</param>
		/// <param name="bitAddress">The bit address.</param>
		/// <param name="width">The width of the ident to be computed.</param>
		/// <param name="modifier">Modifier for the access type of the ident to be computed.</param>
		/// <param name="name">[Optional] The name of the ident to be computed.</param>
		private SimpleAttributesStruct ComputeSimpleAttributes(OperandRange range, OperandWidth width, uint bitAddress, SimpleAccessModifier modifier, TypeClass expectedType, uint bitSize, IdentStates identState, string name = "")
        {
            SimpleAttributesStruct tmpSimpleAttributes;
            // saAttr is initialised with only AbsOffset. Every other field is set below or keeps
            // its default value.
            SimpleAttributesStruct saAttr = tmpSimpleAttributes = new SimpleAttributesStruct { BaseAttributes = { AbsOffset = bitAddress } }; // workaround in IF

            // Default type assignment
            saAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromOperandType(expectedType);

            // Save the name mangled from the outside world. Will be erased later by Core later.
            saAttr.BaseAttributes.Name = name;

            // Set bitsize.
            saAttr.BaseAttributes.BitSize = bitSize;

            // Set accessibility to "accessible" for all SimpleAccesses.
            saAttr.BaseAttributes.Accessibility = Accessibility.Accessible;

            // Default mod time
            saAttr.ModifiedTime = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow;
            saAttr.IsReadOnly = false;

            saAttr.BaseAttributes.ParentSpecificStatement = IdentManagerInternalHelper.OperandRangeToParentSpecificStatement(range);

            saAttr.BaseAttributes.FailSafe = false;

            // Only the Type_Safe modifier can set IsTypeSafe. Peripheral input and output get it
            // only on a classic PLC and only for bit width. For example, a word access to
            // peripheral input stays without IsTypeSafe, while the same access to a memory area
            // gets it.
            if (modifier == SimpleAccessModifier.Type_Safe)
            {
                // Set the type conformity depending on program mode:
                //  - for every area except peripheral input and peripheral output,
                //  - and only when accessing bit operands if accessing peripheral input and peripheral output on a classic PLC

                if ((range != OperandRange.peripheralInput && range != OperandRange.peripheralOutput) || (IsClassicPLC && width == OperandWidth.bit))
                    saAttr.BaseAttributes.IdentState |= IdentStates.IsTypeSafe;
            }

            // The caller's state is OR-ed in after the type-safety flag, so both flags stay set.
            saAttr.BaseAttributes.IdentState |= identState;
            return saAttr;
        }

		/// <summary>Deposits a DepDB to the <see cref="IIdentDepository" />.</summary>
		/// <param name="dbNumber">The DB number of the data block you wish to Deposit.</param>
		/// <returns>The deposited <see cref="DepDBBlock" /></returns>
		private IDepDBBlockInternal DepositDepDBBlock(int dbNumber)
		{
            IdentStates foundIdentState;
            ICoreObject coreObject = null;
            // A core object is used only when exactly one DB matches. With none or several
            // matches, the attributes fall back to defaults derived from the number.
            IList<ICoreObject> coreObjects = IdentManagerInternalHelper.FindBlock(Target, HasOnlineParent, BlockClass.DB, dbNumber, false, false, out foundIdentState);
            if ((coreObjects != null) && (coreObjects.Count == 1))
            {
                coreObject = coreObjects[0];
            }

            TypeOperandAttributesStruct tOAttr = ComputeBlockAttributes(coreObject, BlockClass.DB, dbNumber);
			// Deposited DB names get the prefix Dep followed by a quote. Name is always empty from
			// ComputeBlockAttributes, so the display name is just that prefix.
			TempIdentData identData = new TempIdentData("Dep\"" + tOAttr.Name, OperandScope.globalOp,
				tOAttr.RefIdTemp, tOAttr.FailSafe, 0);
			TempOperandData operandData = new TempOperandData(tOAttr.SwType, tOAttr.DataTypeReference == null ? 0 : tOAttr.DataTypeReference.RefId,
				0, identData);
			TempTypeOperandData typeOperandData = new TempTypeOperandData(coreObject, tOAttr.Number, tOAttr.StructureModified, tOAttr.BlockType, tOAttr.CreationId,
				tOAttr.TypeObjectId, tOAttr.VersionId, tOAttr.TrackingGuid, tOAttr.HasNamespace, operandData);
			TempDBBlockData dbData = new TempDBBlockData(tOAttr.InterfaceModified, tOAttr.ReadOnly, tOAttr.Unlinked,
                tOAttr.NonRetain,
			    typeOperandData);

			DepDBBlock internalDepDB = new DepDBBlock(dbData);
			internalDepDB.SetIdentManager(this);

			IDepDBBlockInternal depDB = new DepDBBlockDeposit(internalDepDB, this);
			StoreIdent(depDB);
			return depDB;
		}

		private IDepDBBlockInternal DepositDepDBBlock(IDepDBBlockInternal dataTypeRef)
		{
			#region DataBlock
			// The source block's core object is carried over, while the GUIDs are reset to empty.
			ICoreObject dataTypeReferenceCoreObject = dataTypeRef.GetBlock();
            #endregion

            IImType swType = ImTypeFactory.CreateImTypeFromSplType(dataTypeRef.Type);
			TempIdentData identData = new TempIdentData("Dep\"" + dataTypeRef.Name, OperandScope.globalOp,
				RefIdProviderTemp.GetNewRefId(), dataTypeRef.FailSafe, 0);
			TempOperandData operandData = new TempOperandData(swType, dataTypeRef.DataTypeReference == null ? 0 : dataTypeRef.DataTypeReference.RefId, dataTypeRef.BitSize, identData);
			TempTypeOperandData typeOperandData = new TempTypeOperandData(dataTypeReferenceCoreObject,
				dataTypeRef.Number, dataTypeRef.StructureModified, dataTypeRef.BlockType, 0,
				Guid.Empty, Guid.Empty, Guid.Empty, (dataTypeRef as ITypeOperandPrivate)?.HasNamespace ?? false, operandData);
			TempDBBlockData dbData = new TempDBBlockData(dataTypeRef.InterfaceModified, dataTypeRef.ReadOnly, dataTypeRef.Unlinked,
                ((IDepDBBlockPrivate)dataTypeRef).NonRetain,
				typeOperandData);

			DepDBBlock internalDepDB = new DepDBBlock(dbData);
			internalDepDB.SetIdentManager(this);

			IDepDBBlockInternal depDB = new DepDBBlockDeposit(internalDepDB, this);
			StoreIdent(depDB);
			return depDB;
		}

		/// <summary>
		/// Computes the <see cref="DepDBBlock"/> attributes.
		/// </summary>
		/// <param name="blockObject">The core object of the block to be computed.</param>
		/// <param name="blockType">Type of the block.</param>
		/// <param name="blockNumber">The block number.</param>
		private TypeOperandAttributesStruct ComputeBlockAttributes(ICoreObject blockObject, BlockClass blockType, int blockNumber)
        {
            IIECPLObject iecPlObject = null;
            string name = string.Empty;
            long creationId = 0;
            DateTime structureModified = DateTime.MinValue;
            DateTime interfaceModified = DateTime.MinValue;
			DateTime parameterModified = DateTime.MinValue;
            bool readOnly = false;
            bool unlinked = false;
            bool nonRetain = false;
            bool hasNamespace = false;
            ushort symbolInformationRequested = 0;
            uint symbolInformationPathRequested = 0;
            Guid trackingGuid = new Guid();

            IImType swType = ImTypeFactory.CreateImTypeForBlockData(blockType, blockNumber);

            // Block details are read only for a present object that is not a TRef. Otherwise the
            // default type built from the block type and number is used.
            if ((blockObject != null) && !blockObject.IsTRef)
			{
				iecPlObject = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(blockObject) as IIECPLObject;
                if (iecPlObject != null)
				{
                    swType = ImTypeFactory.CreateImTypeSpecific(swType.TypeClass, iecPlObject.Name, iecPlObject.BlockInterface.TypeRId);
					creationId = iecPlObject.CreationID;
                    trackingGuid = BlockInterfaceHelper.GetTrackingGuid(iecPlObject, IdentPersistence.Temporary);

					IBlock block = iecPlObject as IBlock;
                    if (block != null)
                    {
                        readOnly = block.GetBlockAttribute(BlockAttribute.Readonly);
						unlinked = block.GetBlockAttribute(BlockAttribute.Unlinked);
						nonRetain = block.GetBlockAttribute(BlockAttribute.NonRetain);
						IPlusCodeBlock dataBlock = block as IPlusCodeBlock;
                        if (dataBlock != null)
                        {
                            symbolInformationRequested = (ushort)dataBlock.SymbolInformationRequested;
                            symbolInformationPathRequested = (uint)dataBlock.SymbolInformationPathRequested;
                        }
                    }

                    IIECPLTimeStamps timeStamps = iecPlObject.TimeStamps;
                    structureModified = timeStamps.StructureModified;
                    interfaceModified = timeStamps.InterfaceModified;
					parameterModified = timeStamps.ParameterModified;

                    var namespaceEntity = DlcExtensions.GetService<INamespaceEntity>(iecPlObject);
                    if (namespaceEntity != null)
                    {
                        hasNamespace = !string.IsNullOrEmpty(namespaceEntity.Namespace);
                    }
                }
			}
			else
			{
				// Symbolic datablocks can't be accessed without being linked
				swType = ImTypeFactory.CreateImTypeForBlockData(blockType, blockNumber);
			}

            // Each call draws a new temporary ref id. The DB deposit built from these attributes
            // uses that id.
            return new TypeOperandAttributesStruct
			{
                RefIdTemp = RefIdProviderTemp.GetNewRefId(),
                Name = name,
                StructureModified = structureModified,
                InterfaceModified = interfaceModified,
				ParameterModified = parameterModified,
                BlockType = iecPlObject != null ? iecPlObject.Blocktype : blockType,
                SwType = swType,
                DataTypeReference = null,
                CreationId = creationId,
				TrackingGuid = trackingGuid,
                Number = blockNumber,
                ReadOnly = readOnly,
                Unlinked = unlinked,
                NonRetain = nonRetain,
                SymbolInformationRequested = symbolInformationRequested,
                SymbolInformationPathRequested = symbolInformationPathRequested,
				HasNamespace = hasNamespace
            };
        }


        /// <summary>
        /// Clones the access-object chain of a stored ident onto its deposited copy. Every index
        /// ident referenced by RefIdIndices is looked up in the original's ident manager and
        /// deposited here as well, so the cloned chain holds temporary ref ids from this store
        /// instead of ids from the source manager. Returns null when the original is null or has no
        /// access objects.
        /// </summary>
        private IAccessObject[] CloneAccessObjects(ISimaticStorage originalWelratorStorage, ISimaticStorage clonedWelratorStorage)
        {
            if (originalWelratorStorage?.BaseAccessObjects == null)
                return null;

            // Capacity is preset to the original count because exactly one clone is added per
            // original entry.
            List<IAccessObject> clonedAccessObjects = new List<IAccessObject>(originalWelratorStorage.BaseAccessObjects.Length);

            foreach (AccessObject originalAccessObject in originalWelratorStorage.BaseAccessObjects)
            {
                int[] internalVariableIndexRefIds = null;
                if (originalAccessObject.RefIdIndices != null)
                {
                    internalVariableIndexRefIds = new int[originalAccessObject.RefIdIndices.Length];
                    for (int i = 0; i < originalAccessObject.RefIdIndices.Length; i++)
                    {
                        int iecVariableIndexRefId = originalAccessObject.RefIdIndices[i];
                        var iecVariableIndex = originalWelratorStorage.IdentManager.Get(iecVariableIndexRefId);
                        // Deposits through DepositIdent, so an index that is itself a storage with
                        // indices recurses back into CloneAccessObjects. The cloned index gets a
                        // fresh temporary ref id, which can differ from the original id.
                        var clonedIECVariableIndex = DepositIdent(iecVariableIndex);
                        internalVariableIndexRefIds[i] = clonedIECVariableIndex.RefId;
                    }
                }

                // The last argument binds the new access object to the cloned storage, not to the
                // original one.
                AccessObject clonedAccessObject = new AccessObject(originalAccessObject.Name, 
                                                              internalVariableIndexRefIds,
                                                              originalAccessObject.ImType,
                                                              originalAccessObject.ArrayImType,
                                                              originalAccessObject.RelBitOffset,
                                                              originalAccessObject.ElementBitSize,
                                                              originalAccessObject.DerefFlagsValue,
                                                              clonedWelratorStorage);

                clonedAccessObjects.Add(clonedAccessObject);
            }

            return clonedAccessObjects.ToArray();
        }

        private IInterfaceAccess DepositInterfaceAccess(InterfaceAttributesStruct interfaceAccAttr, IInterfaceAccess originalInterfaceAccess)
        {
            // IIdent attributes
            TempIdentData identData = new TempIdentData(interfaceAccAttr.BaseAttributes.Name, OperandScope.bData, RefIdProviderTemp.GetNewRefId(), interfaceAccAttr.BaseAttributes.FailSafe, 0);
            TempOperandData operandData = new TempOperandData(interfaceAccAttr.BaseAttributes.SwType, 0, interfaceAccAttr.BaseAttributes.BitSize, identData);
            TempStorageData storageData = new TempStorageData(interfaceAccAttr.BaseAttributes.ParentSpecificStatement, interfaceAccAttr.BaseAttributes.IsByteBool, operandData);
            TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(interfaceAccAttr.BaseAttributes.AbsOffset, interfaceAccAttr.IdPath, 
                                                        interfaceAccAttr.Section, interfaceAccAttr.AccessedArea, AccessModifier.None, null, false,
                                                        interfaceAccAttr.IsReadOnly, interfaceAccAttr.BaseAttributes.Accessibility, storageData);
            
            // InterfaceAccessData
            IdentBl.InterfaceAccess interfaceAccess = new IdentBl.InterfaceAccess(new TempInterfaceAccessData(interfaceAccAttr.RelOffset, interfaceAccAttr.ParaNum, welratorStorageData));
            interfaceAccess.SetIdentManager(this);

            // A deposit built from attributes rebinds the given access objects to the new access.
            // A copy of an existing access clones them and deposits their index idents.
            var accessObjects = originalInterfaceAccess == null ?
                                    IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(interfaceAccAttr.BaseAttributes.AccessObjects, interfaceAccess) :
                                    CloneAccessObjects(originalInterfaceAccess, interfaceAccess);

            interfaceAccess.AccessObjects = accessObjects;

            IInterfaceAccess iIntAccess = new InterfaceAccessDeposit(interfaceAccess, this);
            StoreIdent(iIntAccess);

            return iIntAccess;
        }

        private INativeIndirect DepositNativeIndirectInternal(OperandScope pointerScope, int pointerNumber, Location pointerLocation, uint pointerOffset,
            int slotIdentRefId, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
			// With a slot ident, the pointer type is unknown, because the type is carried by the
			// slot. Without one (slotIdentRefId 0), the type follows the pointer location.
			IImType swType = ImTypeFactory.CreateImTypeFromOperandTypeOldTypeSystem((slotIdentRefId == 0) ?
				IdentManagerInternalHelper.LocationToOperandType(pointerLocation) : TypeClass.unknown);
			TempIdentData identData = new TempIdentData(string.Empty, pointerScope,
				RefIdProviderTemp.GetNewRefId(), false, 0);
			TempOperandData operandData = new TempOperandData(swType, 0, (uint)swType.BitSize, identData);
            TempStorageData storageData = new TempStorageData(parentSpecificStatement, false, operandData);
            TempNativeIdentData nativeIdentData = new TempNativeIdentData(pointerLocation, (uint)pointerNumber, false, true, storageData);
			TempNativeIndirectData nativeIndirectData = new TempNativeIndirectData(granted, typeSafe, slotIdentRefId,
				pointerOffset, nativeIdentData);

			IdentBl.NativeIndirect internalNativeIndirect = new IdentBl.NativeIndirect(nativeIndirectData);
			internalNativeIndirect.SetIdentManager(this);

            INativeIndirect nativeInd = new NativeIndirectDeposit(internalNativeIndirect, this);
			StoreIdent(nativeInd);
			return nativeInd;
		}

		/// <summary>
		/// Computes the <see cref="InterfaceAccess"/> attributes.
		/// </summary>
		/// <param name="absOffset">The absolute offset.</param>
		/// <param name="width">The ident width.</param>
		/// <param name="parameterArea">The KnowHow protection level to be used.</param>
		/// <param name="isByteBool">If true, the returned ident will mark as a boolean even if the storage size is 8 bits.</param>
		private InterfaceAttributesStruct ComputeInterfaceAttributes(uint absOffset, OperandWidth width, ParameterArea parameterArea,
														  bool isByteBool)
		{
		    IImType type;
		    // uint.MaxValue stands for an undefined bit size. It stays in place when no type can
		    // be built from the width, and the undefined type is used instead.
		    uint bitSize = uint.MaxValue; // ImBitSize is undefined for client operand
		    if (ImTypeFactory.TryCreateImTypeFromWidth(width, out type))
		        bitSize = (uint)type.BitSize;
		    else
		        type = ImTypeFactory.CreateUndefType();
			return ComputeInterfaceAttributes(absOffset, type.TypeClass, bitSize, parameterArea, Section.Code, isByteBool);
		}

        private InterfaceAttributesStruct ComputeInterfaceAttributes(uint absOffset, TypeClass type, uint bitSize, ParameterArea parameterArea,
												  Section section, bool isByteBool)
		{
            IImType swType = ImTypeFactory.CreateImTypeFromOperandType(type);
            return ComputeInterfaceAttributes(absOffset, swType, bitSize, parameterArea, section, isByteBool);
        }

		/// <summary>
		/// Computes the <see cref="InterfaceAccess"/> attributes.
		/// </summary>
		/// <param name="absOffset">An absolute aggress to be accessed.</param>
		/// <param name="swtype">The s/w type of the deposited ident.</param>
		/// <param name="bitSize">Total access size in bits.</param>
		/// <param name="parameterArea">The KnowHow protection level to be used.</param>
		/// <param name="section">The block interface section to be used.</param>
		/// <param name="isByteBool">If true, the returned ident will mark as a boolean even if the storage size is 8 bits.</param>
		/// <returns>
		/// The interface access attributes.
		/// </returns>
		private static InterfaceAttributesStruct ComputeInterfaceAttributes(uint absOffset, IImType swtype, uint bitSize, ParameterArea parameterArea,
												  Section section, bool isByteBool)
		{
		    InterfaceAttributesStruct iAAttr = new InterfaceAttributesStruct
                                                    {
                                                        BaseAttributes =
                                                            {
                                                                SwType = swtype,
                                                                BitSize = bitSize,
                                                                AbsOffset = absOffset,
                                                                IdentState = IdentStates.IsAccessed,
                                                                IsByteBool = isByteBool,
                                                                Name = string.Empty,
                                                                FailSafe = false,
                                                                Accessibility = Accessibility.Accessible,
                                                                CoreObject = null,
                                                                AccessObjects = null,
                                                                HasIndex = HasIndex.NONE,
                                                                ParentSpecificStatement = ParentSpecificStatement.None
                                                            },
                                                        AccessedArea = parameterArea,
                                                        Section = section,
                                                        IdPath = null,
                                                        ParaNum = 0,
                                                        RelOffset = 0,
                                                        IsReadOnly = false
                                                    };

		    return iAAttr;
		}

        // von IdentFactory hierher (ehem. IdentFactory.CreateGlobalAttributes
        private TempBlockAccessData ComputeGlobalAttributes(IDepDBBlockInternal depDB, uint absOffset, IImType accessedType, ParameterArea dbArea, uint bitSize, IdentStates identState)
        {
            // RefIdTemp
            int refIdTemp = RefIdProviderTemp.GetNewRefId();

            // IIdent attributes
            bool isByteBool = accessedType.IsBoolType && (dbArea == ParameterArea.ldDB || dbArea == ParameterArea.vdDB) && (bitSize == 8); // @3/RLoEmd010545

            bool symbolicOnly = false;
            ICoreObject block = depDB.GetBlock();
            // A block is treated as symbolic only when its core object exists and the helper
            // reports it as such. With no block object, symbolicOnly stays false.
            if (block != null && IdentManagerInternalHelper.IsSymbolicOnlyBlock(block))
            {
                symbolicOnly = true;
            }

            TempIdentData identData = new TempIdentData(string.Empty, OperandScope.globalOp, refIdTemp, false, identState);
            TempOperandData operandData = new TempOperandData(accessedType, 0, bitSize, identData);
            TempStorageData storageData = new TempStorageData(0, isByteBool, operandData);
            TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(
                        absOffset,
                        (string)null,
                        Section.Code,
                        dbArea,
                        AccessModifier.None,
                        null,
                        symbolicOnly,
                        false,
                        Accessibility.Accessible,
                        storageData);

            // The access links to the DB deposit only through its ref id.
            return new TempBlockAccessData(depDB.RefId, welratorStorageData);
        }

        private IExpression DepositExpression(IExpression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            // RefIdTemp
            int refIdTemp = RefIdProviderTemp.GetNewRefId();

            // IIdent attributes
            IImType type = ImTypeFactory.CreateImTypeFromSplType(expression.Type);
            TempIdentData identData = new TempIdentData(expression.Name, expression.Scope, refIdTemp, expression.FailSafe, 0);
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(type, expression.DataTypeReference, expression.BitSize, identData);

            Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Expression internalExpression = new Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Expression(IdentModelDataProvider.CreateTempExpressionData(expression.BRIVOBEX_UID, null, operandData));
            internalExpression.SetIdentManager(this);

            IExpression iExpression = new ExpressionDeposit(internalExpression, this);
            StoreIdent(iExpression);
            return iExpression;
        }

        /// <summary>Deposits the given <see cref="IIdent"/> to the temporary repository and assigns it a temporary ref ID.</summary>
        /// <param name="ident">The ident that should be released.<br /></param>
        /// <returns>Deposited ident</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="ident"/> is <see langword="null" />.</exception>
        private IIdent DepositUnspecifiedIdent(IIdent ident)
		{
			if (ident == null)
				throw new ArgumentNullException("ident");

			// RefIdTemp
			int refIdTemp = RefIdProviderTemp.GetNewRefId();

			// IIdent attributes
			IdentBl.Ident internalIdent = new IdentBl.Ident(new TempIdentData(ident.Name, ident.Scope, refIdTemp, ident.FailSafe, 0));
			internalIdent.SetIdentManager(this);

			IIdent iIdent = new IdentDeposit(internalIdent, this);
			StoreIdent(iIdent);
			return iIdent;
		}

        private IStorage DepositWelratorStorage(IWelratorStoragePrivate ident)
        {
            if (ident == null)
                throw new ArgumentNullException("ident");

            int refIdTemp = RefIdProviderTemp.GetNewRefId();
            IImType swType = ImTypeFactory.CreateImTypeFromSplType(ident.Type);
            TempIdentData identData = new TempIdentData(ident.Name, ident.Scope, refIdTemp, ident.FailSafe, 0);
            TempOperandData operandData = new TempOperandData(swType, 0, ident.BitSize, identData);
            TempStorageData storageData = new TempStorageData(ident.ParentSpecificStatement, ident.IsByteBool, operandData);
            TempSimaticStorageData welratorStorageData = new TempSimaticStorageData(ident.AbsOffset, ident.IdPath, ident.Section, ident.AccessedArea,
                                                         ident.AccessModifier, null, ident.IsSymbolicOnly, ident.IsReadOnly, ident.Accessibility, storageData);

            IdentBl.SimaticStorage internalWelratorStorage = new IdentBl.SimaticStorage(welratorStorageData);
            internalWelratorStorage.SetIdentManager(this);
            internalWelratorStorage.AccessObjects = CloneAccessObjects(ident, internalWelratorStorage);

            SimaticStorageDeposit clonedStorage = new SimaticStorageDeposit(internalWelratorStorage, this);
            StoreIdent(clonedStorage);
            return clonedStorage;
        }

        #endregion

        [SuppressMessage("Code Quality", "IDE0079:Remove unnecessary suppression", Justification = "Stryker disable once linq: Cannot replace ?? with ?: due to lazily evaluated TmpIdentManagerFactory object.")]
		private IIdentManagerInternal GetTempIdentManagerProxy()
        {
			// Each call creates a new temporary ident manager for the current Target.
			return TmpIdentManagerFactory.CreateInstance(Target) as IIdentManagerInternal;
        }

        public DepDBBlockDeposit FindDepositDepDb(string dbName, int dbNumber)
        {
            foreach (IIdent ident in IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IDepDBBlockInternal), false))
            {
                // The name is compared case-insensitively with the invariant culture, and the
                // number must match exactly.
                if ((ident is DepDBBlockDeposit) &&
                        (string.Compare(dbName, ident.Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0) &&
                        ((DepDBBlockDeposit)ident).Number == dbNumber)
                    return ident as DepDBBlockDeposit;
            }
            return null;
        }
    }
}
