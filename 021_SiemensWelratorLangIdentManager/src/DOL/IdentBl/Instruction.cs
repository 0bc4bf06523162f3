using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.API.DBAccess;
using Siemens.Welrator.Lang.API.Model;
using Siemens.Welrator.Lang.API.Model.Blocks;
using Siemens.Welrator.Lang.API.PLInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.Tools;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Library;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;
using SplTypes = Siemens.Welrator.Lang.API.TypeSystem.SplTypes;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    #region

    using InstrIdentManager = Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager;

    #endregion

    /// <summary>
    ///   IDENT-Objekt für Bibliothekselemente
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("[Instruction] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class Instruction : Ident
        , IInstructionPrivate
        , IInstructionInternal
        , IInstruction
    {
        /// <summary>Instruction adapter manager for this instruction, including error handling & Co</summary>
        private InstructionAdaption m_InstructionAdaption;

        /// <summary>Instruction checker for this instruction, including error handling & Co</summary>
        private InstructionCheck m_InstructionCheck;

        /// <summary>Handles the interaction with cached library elements</summary>
        private LibraryElementServices m_LibraryElementServices;

        /// <summary>Handles the interaction with usages of this instruction</summary>
        private IInstructionUsages m_InstructionUsages;

        /// <summary>
        ///   the moment DBSourceIdent and DBInstanceIdent can not derived from Ident directly,
        ///   I implemented this helper to get access to InstructionData (it can be transformed to DBSourceData/DBInstanceData
        ///   respectively
        /// </summary>
        private TempInstructionData InstructionData
        {
            get { return (TempInstructionData) IdentData; }
        }

        /// <summary>Cache for FUB version: set on creation, modified upon first access to display string</summary>
        internal string DisplayVersionStringCache { get; set; }

        /// <summary>Provides on demand create functionality for the InstructionCheck-object</summary>
        private InstructionCheck InstructionCheck
        {
            get
            {
                return m_InstructionCheck ??
                  (m_InstructionCheck = new InstructionCheck(this, new LibraryVersionChecker(this)));
            }
        }

        /// <summary>Provides on demand create functionality for the InstructionAdaption-object</summary>
        private InstructionAdaption InstructionAdaption
        {
            get { return m_InstructionAdaption ?? (m_InstructionAdaption = new InstructionAdaption(this)); }
        }

        /// <summary>
        ///   The FUB constructor
        /// </summary>
        internal Instruction(TempInstructionData tempInstructionData)
          : base(tempInstructionData.TmpIdentData)
        {
            // set the specific ident business logic instance
            IdentBl = IdentBusinessLogics.Instruction;

            LibraryParameterInfo = ConvertArrayOfLibParameter(tempInstructionData.LibraryParameterInfo);
            TemplateParameterInfo = tempInstructionData.TemplateParameterInfo;

            IsUnpurgeableInternal = tempInstructionData.IsBuiltIn;

            DisplayVersionStringCache = null;
        }

        /// <summary>Checks if instance of the block could be in RAM only or shared in RAM and load memory</summary>
        /// <returns>true, if global instance could be used. Else false.</returns>
        public bool CanInstanceBeGlobal()
        {
            return InstructionData.InstanceGlobal;
        }

        /// <summary>Checks if instance of the block could be in RAM only or shared in RAM and load memory</summary>
        /// <returns>true, if local instance could be used. Else false.</returns>
        public bool CanInstanceBeLocal()
        {
            return InstructionData.InstanceLocal;
        }

        /// <summary>Get the default name for the instance</summary>
        /// <returns></returns>
        public string GetDefaultName()
        {
            return InstructionData.InstanceDefaultName;
        }

        /// <summary>Get SPL type from string with type name</summary>
        /// <param name="typeName">The type name. Elementary & string types should contain the complete length info.</param>
        /// <returns>The type object.</returns>
        public ISplSwType GetSoftwareType(string typeName)
        {
            EnsureNotInReadOnlyMode();

            // A null type name gives the undefined-operand type instead of an error.
            if (typeName == null)
            {
                return TypeSystemUtilities.CreateUndefOperandSoftwareType();
            }

            // The "NotChosen" placeholder is mapped to an error-class type with length 0 and the
            // display text "???"; it never reaches the PLC resolver.
            if (typeName == "NotChosen")
            {
                return SplTypes.GetCompatibilityWrapperFactory().CreateType(
                  Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.error, 0, "???");
            }

            // resolve the type.
            return ((InstrIdentManager) BaseIdentManagerPrivate).PLC.ResolveType(typeName);
        }

        /// <summary>Get the type of code generation</summary>
        /// <param name="paramName">List of parameter name</param>
        /// <param name="paramType">List of parameter type</param>
        /// <param name="operationName">List of user operations</param>
        /// <param name="operationType">List of user operation types</param>
        /// <param name="typeOfCompiler">Selected compiler type</param>
        /// <returns>Whether it is library function block (FB) or function (FC)</returns>
        public TypeOfCodeGeneration GetTypeOfCodeGeneration(
          IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType,
          string typeOfCompiler)
        {
            EnsureNotInReadOnlyMode();

            var codeBlock = LibElementServices.GetBlock(paramName, paramType, operationName, operationType, typeOfCompiler);

            if (codeBlock == null)
            {
                return TypeOfCodeGeneration.NONE;
            }
            // CodeBlockData is checked before IECPLSequence; if one object type matched both, it
            // would be reported as FUNCTION.
            if (codeBlock.GetObjectType().IsTypeOf(typeof (CodeBlockData).FullName))
            {
                return TypeOfCodeGeneration.FUNCTION;
            }
            if (codeBlock.GetObjectType().IsTypeOf(typeof (IECPLSequence).FullName))
            {
                return TypeOfCodeGeneration.FUNCTION_BLOCK;
            }
            return TypeOfCodeGeneration.NONE;
        }

        /// <summary>Returns true, if symbol information is required, else false</summary>
        public bool IsSymbolInformationRequired
        {
            get { return SymbolInformation.HasFlag(TypeOfSymbolInformation.SymbolInformationRequested); }
        }

        /// <summary>Returns true, if symbol information path is required, else false</summary>
        public bool IsSymbolInformationPathRequired
        {
            get { return SymbolInformation.HasFlag(TypeOfSymbolInformation.SymbolInformationPathRequested); }
        }

        /// <summary>Get the linked library proxy object.</summary>
        public ICoreObject GetLinkedLibraryProxy()
        {
            return Data.Proxy;
        }

        /// <summary>
        ///   Returns the library instruction of this instruction instance (this).
        /// </summary>
        /// <returns>The library instruction or null in case of TRef.</returns>
        public ICoreObject GetProjectLibraryInstruction()
        {
            EnsureNotInReadOnlyMode();

            var proxy = Data.Proxy;
            // Returns null for a TRef proxy as well as for a missing one, so callers cannot tell
            // the two cases apart.
            if (proxy == null || proxy.IsTRef)
            {
                return null;
            }
            return proxy.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
        }

        /// <summary>
        ///   Create new parameter info by changing the name of an existing parameter info.
        /// </summary>
        public ILibraryParameterInfo CreateNewLibraryParameterInfo(ILibraryParameterInfo libraryParameterInfo, string newName)
        {
            return new LibraryParameterInfo((ILibraryParameterInfoInternal) libraryParameterInfo, this)
            {Name = newName};
        }

        /// <summary>
        ///   Get the id of the library element.
        /// </summary>
        public PlcLibElementTypeId LibraryObjectId
        {
            get { return new PlcLibElementTypeId(InstructionData.LibraryObjId); }
        }

        #region Generic Properties

        /// <summary>
        ///   Parameter array with the parameter info.
        /// </summary>
        public ILibraryParameterInfo[] LibraryParameterInfo { get; private set; }

        /// <summary>
        ///   Tests whether this instruction instance has an instance (in case of extern) or if it's an FC (in case of built-in).
        /// </summary>
        public bool NeedsInstance()
        {
            // Both a non-null instance type and at least one allowed storage place, global or
            // local, are needed; a type with neither flag set needs no instance.
            return GetInstanceType() != null && (CanInstanceBeGlobal() || CanInstanceBeLocal());
        }

        /// <summary>
        ///   Create conflict info
        /// </summary>
        /// <param name="name"></param>
        /// <param name="reqVersion"></param>
        /// <returns>Set to true, if a display version is available. Otherwise false.</returns>
        public bool VersionConflictInfo(out string name, out string reqVersion)
        {
            EnsureNotInReadOnlyMode();

            name = Display;
            // An empty cached value counts as not cached, so an instruction with no display
            // version asks the library services again on each call.
            if (string.IsNullOrEmpty(DisplayVersionStringCache))
            {
                // A null from library services becomes string.Empty, so the out value is never
                // null.
                reqVersion = LibElementServices.GetDisplayVersion() ?? string.Empty;
                DisplayVersionStringCache = reqVersion;
            }
            else
            {
                reqVersion = DisplayVersionStringCache;
            }

            // True only when a non-empty version string is available.
            return !string.IsNullOrEmpty(reqVersion);
        }

        /// <summary>Template parameter for generic instruction</summary>
        public TemplateParameter[] TemplateParameterInfo { get; private set; }

        /// <summary>Delegate access to instruction usage class</summary>
        public IInstructionUsages InstructionUsages
        {
            get { return m_InstructionUsages ?? (m_InstructionUsages = new InstructionUsages(this)); }
        }

        /// <summary>
        ///   The usage mechanism goes beyond the limits of XRef. Instructions including it's parameters can be used to determine
        ///   boolean states on inputs & outputs or symbol characteristics.
        /// </summary>
        /// <param name="netId">Netid to verify</param>
        /// <param name="uId">Ulocalid to verify</param>
        /// <returns>Instruction usage object. It can be used to evaluate additional information</returns>
        public IInstructionUsage GetInstructionUsageForLocation(int netId, int uId)
        {
            InstructionUsageValue instructionUsageValue;
            // check if we have an instruction usage for this location. create one if necessary
            if (!InstructionUsages.TryGetInstructionUsageValue(netId, uId, out instructionUsageValue))
            {
                // For a FC/FMB usage as a local variable we will always fail, so we simply create an empty usage. Compliant to FBs/FUBs
                if (IsTemporaryIdent || GetUniqueXRefLocationForNetIdUId(netId, uId).HasValue)
                {
                    InstructionUsages.AddUsage(netId, uId);
                }
                else
                {
                    return null;
                }

                // The return value is ignored: AddUsage has just created the entry, so this lookup
                // is only expected to fill instructionUsageValue.
                InstructionUsages.TryGetInstructionUsageValue(netId, uId, out instructionUsageValue);
            }

            // Each call builds a new wrapper. The state is held in InstructionUsages, which is
            // shared, so wrappers for the same location see the same data.
            return new InstructionUsage(new InstructionUsageInitContainer
            {
                NetId = netId,
                UId = uId,
                InstructionUsages = InstructionUsages,
                LibraryElementServices = LibElementServices,
                TemplateParameterInfo = TemplateParameterInfo,
                PLC = BaseIdentManagerPrivate.PLC,
                CheckForReadOnlyMode = EnsureNotInReadOnlyMode,
                Transaction = GetTransaction(),
            });
        }

        /// <summary>
        ///   The version of the current version of the instruction.
        /// </summary>
        public PlcLibElementVersionId VersionId
        {
            get { return new PlcLibElementVersionId(InstructionData.Version); }
        }

        /// <summary>
        ///   Get library parameter infos after expand from a fub or a generic function
        /// </summary>
        /// <param name="paramName">Current names of the parameters of the instruction (that is, the names of the user
        ///   operands)</param>
        /// <param name="paramType">The types of parameters</param>
        /// <param name="cardinalityName">The subscript names of iterated ports</param>
        /// <param name="cardinalityValue">The value of subscript</param>
        /// <returns>parameter array</returns>
        public ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(
          string[] paramName, TypeClass[] paramType, string[] cardinalityName, int[] cardinalityValue)
        {
            EnsureNotInReadOnlyMode();

            // A null type array is passed on as a null ISplSwType array so the expander gets no
            // types, not an empty array.
            if (paramType == null)
            {
                return GetLibraryParameterInfosAfterExpand(paramName, (ISplSwType[]) null,
                  cardinalityName, cardinalityValue);
            }

            var convertTypes = new ISplSwType[paramType.Length];
            for (int i = 0; i < paramType.Length; ++i)
            {
                // Each TypeClass becomes a compatibility wrapper type, named by the enum value's
                // text, with the fixed length value 0xFF000000.
                convertTypes[i] =
                  SplTypes.GetCompatibilityWrapperFactory().CreateType(paramType[i], 0xFF000000u,
                    paramType[i].ToString());
            }

            return GetLibraryParameterInfosAfterExpand(paramName, convertTypes, cardinalityName, cardinalityValue);
        }

        /// <summary>
        ///   Get library parameter infos after expand from a fub or a generic function
        /// </summary>
        /// <param name="paramName">Current names of the parameters of the instruction (that is, the names of the user
        ///   operands)</param>
        /// <param name="paramType">The types of parameters</param>
        /// <param name="cardinalityName">The subscript names of iterated ports</param>
        /// <param name="cardinalityValue">The value of subscript</param>
        /// <returns>parameter array</returns>
        public ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(
          string[] paramName, ISplSwType[] paramType, string[] cardinalityName, int[] cardinalityValue)
        {
            EnsureNotInReadOnlyMode();

            return LibraryParameterInfoExpander.GetLibraryParameterInfosAfterExpand(
              CreateTypeTemplateParameterInfo,
              CreateNewLibraryParameterInfo,
              LibraryParameterInfo, TemplateParameterInfo,
              paramName, paramType, cardinalityName, cardinalityValue);
        }

        #endregion

        #region Specific Properties

        /// <summary>
        ///   FUB is not used and system relevant
        /// </summary>
        public bool IsTempBuiltInInstruction
        {
            // An ident whose RefId is zero or negative counts as unused; together with the
            // built-in flag it marks a temporary system instruction.
            get { return RefId <= 0 && InstructionData.IsBuiltIn; }
        }

        /// <summary>
        ///   Accessor method for this instruction ident library element services
        /// </summary>
        public ILibraryElementServicesPrivate LibElementServices
        {
            get
            {
                return m_LibraryElementServices ??
                  (m_LibraryElementServices = new LibraryElementServices(Target,
                    BaseIdentManagerPrivate.WorkingContext, CreateLibraryElementInitContainer()));
            }
        }

        /// <summary>
        ///   Accessor method for this instruction ident library element services (external API)
        /// </summary>
        ILibraryElementServices IInstruction.LibraryElementServices
        {
            get
            {
                EnsureNotInReadOnlyMode();

                return LibElementServices;
            }
        }

        /// <summary>
        ///   Accessor method for this instruction ident library element services (internal API)
        /// </summary>
        ILibraryElementServicesInternal IInstructionInternal.LibraryElementServices
        {
            get
            {
                EnsureNotInReadOnlyMode();

                return LibElementServices;
            }
        }

        /// <summary>
        ///   This method checks the existence of a library proxy for a given instruction
        /// </summary>
        /// <returns>Returns true if the proxy exists. Otherwise, the method returns false</returns>
        public bool CheckLinkToLibProxy()
        {
            var linkedObject = GetLinkedLibraryProxy();

            if (linkedObject == null)
            {
                // Only the temporary state is set here. A missing proxy and a TRef proxy give
                // different states so the two causes can be reported apart.
                TempIdentState = IdentStates.MissingReference;
                return false;
            }
            if (linkedObject.IsTRef)
            {
                TempIdentState = IdentStates.NotResolvableReference;
                return false;
            }

            return true;
        }

        #endregion

        #region ISplComponentExternal Members

        /// <summary>
        ///   The language specific name of the component (e.g. "R_TRIG").
        /// </summary>
        public string EntityName
        {
            get { return Name; }
        }

        /// <summary>
        ///   Returns always string.Empty for IEC. The value cannot be null.
        /// </summary>>
        public string Namespace
        {
            get { return string.Empty; }
        }

        #endregion

        #region overides Ident
        /// <summary>
        ///   Type-casted DataObject
        /// </summary>
        internal TempInstructionData Data
        {
            get { return (TempInstructionData) IdentData; }
        }
        #region Generic Properties

        /// <summary>
        ///   TypeOfSymbolInformation of this instruction
        /// </summary>
        public TypeOfSymbolInformation SymbolInformation
        {
            get { return Data.SymbolInformation; }
            set
            {
                Data.SymbolInformation = value;
                // Symbol information is stored with the static data, so it sets the HasStaticData
                // flag.
                DirtyAttributes.SetDirty(InstructionAttributes.HasStaticData);
            }
        }

        /// <summary>
        ///   Collection of instruction usages on all network and local variable locations.
        /// </summary>
        public IDictionary<InstructionUsageKey, InstructionUsageValue> InstructionUsageDictionary
        {
            get { return InstructionData.InstructionUsage; }
            set
            {
                InstructionData.InstructionUsage = value;
                DirtyAttributes.SetDirty(InstructionAttributes.HasXrefInformation);
            }
        }
        #endregion

        #region Specific Members

        /// <summary>
        ///   Get the instance type
        /// </summary>
        /// <returns>the data type</returns>
        internal string GetInstanceType()
        {
            return InstructionData.InstanceType;
        }

        /// <summary>
        ///   Gets the generic interface from library proxy
        /// </summary>
        /// <returns>True/False depending on whether the method successfully retrieved the generic interface or not</returns>
        internal bool GetIdentDataFromLibraryProxy()
        {
            // A missing or TRef proxy cannot supply the generic interface, so false tells the
            // caller nothing was loaded.
            var proxy = Data.Proxy;
            if (proxy == null || proxy.IsTRef)
            {
                return false;
            }
            var data = proxy.GetAttributeSet(typeof (IGenericInterfaceData)) as IGenericInterfaceData;
            if (data == null)
            {
                return false;
            }

            // The generic data is set first; FailSafe and symbol information are read after it,
            // through library services and the proxy link.
            SetGenericInterfaceData(data);
            FailSafe = LibElementServices.IsFailSafeElement();

            // Symbol information that is already set is kept; it is fetched from the project
            // library instruction only while it is None.
            SetSymbolInformation();

            return true;
        }

        /// <summary>
        ///   Adapt the instruction. If the instruction has a new version, than copy this
        ///   version to PNV, and merge the old instruction to this proxy. If the instruction
        ///   can not be adapted, but is imported from online blocks, this copies the
        ///   instruction to PNV. If the copy failed, the instructions returns false. It 
        /// </summary>
        /// <param name="mergedIdentList">Add to this list, instructions that have events and need to be merge</param>
        /// <returns>Return false, if the instruction has not been adapted.</returns>
        internal bool AdaptVersion(IList<IIdent> mergedIdentList)
        {
            // Returns true without doing anything unless the unsupported-version flag is set in
            // either the temporary or the stored state; only a flagged instruction is moved to
            // another version.
            if ((TempIdentState & IdentStates.UnsupportedVersion) == 0
                && (IdentState & IdentStates.UnsupportedVersion) == 0)
            {
                return true;
            }

            // Without a current version GUID nothing can be looked up, so this returns false and
            // leaves the ident registered in the dictionary.
            string versionString = LibElementServices.GetCurrentVersionGuidString();
            if (string.IsNullOrEmpty(versionString))
            {
                return false;
            }

            // new Guid throws FormatException if the library returns a non-empty string that is
            // not a GUID; that happens before this ident is removed.
            var version = new Guid(versionString);
            // Looks for an ident that already exists for the same library object at the current
            // version, so two idents for the same version are not created.
            IInstruction newInstruction = IdentManagerPrivate.GetInstruction((Guid) LibraryObjectId, version);

            // removes the old instruction.
            IdentDictionaryFacade.Remove(this);

            // From here on this ident is already removed from the dictionary; a false return from
            // this branch leaves it removed without a replacement.
            if (newInstruction == null)
            {
                var tmpProxy = LibElementServices.CopyProxyOfCurrentVersionToPnv();
                if (tmpProxy == null)
                {
                    return false;
                }

                // Locations.First() throws if this ident has no locations; the new instruction is
                // created at the first location, linked to the proxy just copied to PNV.
                newInstruction = ((IIdentFactory) IdentManagerPrivate.IdentFactory).CreateInstruction(Locations.First(),
                  tmpProxy);
            }

            // Both idents go into mergedIdentList so the caller can process the events of the new
            // instruction and of the old one that was merged into it.
            IdentManagerPrivate.MergeIdents(newInstruction, this, false);
            mergedIdentList.Add(newInstruction);
            mergedIdentList.Add(this);
            return true;
        }

        /// <summary>
        ///   Get the generic interface
        /// </summary>
        /// <returns>The generic interface data</returns>
        internal TempInstructionData GetGenericInterface()
        {
            return Data;
        }

        /// <summary>
        ///   Creates the initial container of this ident to transport identdata
        /// </summary>
        /// <returns></returns>
        private ILibraryElementInitContainer CreateLibraryElementInitContainer()
        {
            ICoreObject  projLibInstr = null;
            if (Data.Proxy != null)
            {
                // Resolved once, when the services object is built; only the proxy is read again
                // later through the delegate. SetLinkToProxy drops the services so the value is
                // rebuilt.
                projLibInstr = Data.Proxy.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
            }

            return new LibraryElementInitContainer
            {
              GetLibraryProxyDelegate = () => Data.Proxy,
              GenericInterface = InstructionData,
              LibraryElement = projLibInstr
            };
        }

        /// <summary>
        ///   Create new parameter info by changing the type of an existing parameter info.
        /// </summary>
        private ILibraryParameterInfo CreateTypeTemplateParameterInfo(ILibraryParameterInfo currentParameter,
          ISplSwType newOperandType)
        {
            return new LibraryParameterInfo((ILibraryParameterInfoInternal) currentParameter, this) {Type = newOperandType};
        }

        /// <summary>
        ///   Convert ArrayOfLibParameter
        /// </summary>
        /// <param name="arrayOfLibParameter"></param>
        /// <returns></returns>
        private ILibraryParameterInfo[] ConvertArrayOfLibParameter(ArrayOfLibParameter arrayOfLibParameter)
        {
            // A null parameter array gives an empty array, so LibraryParameterInfo is never null.
            if (arrayOfLibParameter == null)
            {
                return new ILibraryParameterInfo[0];
            }

            var libParameters = new ILibraryParameterInfo[arrayOfLibParameter.Count];
            for (var index = 0; index < arrayOfLibParameter.Count; index++)
            {
                libParameters[index] = new LibraryParameterInfo(arrayOfLibParameter[index], this);
            }

            return libParameters;
        }

        /// <summary>
        ///   Reset caches that contain version information.
        /// </summary>
        private void ResetCachesThatContainVersionInformation()
        {
            m_LibraryElementServices = null;
            m_InstructionUsages = null;
            m_InstructionCheck = null;
            m_InstructionAdaption = null;
        }

        /// <summary>
        /// Runs only while no symbol information is set, so a value that is already set is not
        /// overwritten.
        /// </summary>
        private void SetSymbolInformation()
        {
            if (SymbolInformation != TypeOfSymbolInformation.None)
            {
                return;
            }

            SymbolInformation =
              FetchSymbolInformation.GetSymbolInformationFromIecplInstructionData(GetProjectLibraryInstruction());
        }

        private Func<IDisposable> GetTransaction()
        {
            var identManagerExternal = BaseIdentManagerPrivate as IIdentManagerExternal;
            if (identManagerExternal != null)
            {
                return identManagerExternal.OpenTransaction;
            }

            return null;
        }

        #endregion

        /// <summary>
        ///   Copies the library proxy to the project if no valid proxy is linked; links the copy if no proxy was set.
        /// </summary>
        internal override void AdaptFromOnline(
          Func<BlockClass, int, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> func)
        {
            var proxy = GetLinkedLibraryProxy();

            // A linked proxy that is not a TRef is reused as it is, because the project library
            // already holds the same data.
            if (proxy != null && !proxy.IsTRef)
            {
                // reuse the projectlib data, data are equal
                return;
            }

            // Checked before the copy. A TRef proxy is still copied to PNV but is not relinked;
            // only a missing proxy is replaced by the copy.
            bool readProxy = (proxy == null);

            var proxyPnv = LibElementServices.CopyProxyToPnv();
            if (readProxy)
            {
                // use the new one
                SetLinkToProxy(proxyPnv);
            }
        }

        /// <summary>
        ///   This method calls all checks for this instruction instance.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // The external link is reloaded before checking, so the check runs against the current
            // proxy.
            ReloadLink_ToExternalObject();
            InstructionCheck.CheckInternal();
        }

        /// <summary>
        ///   Evaluation of events that are visible in Ident: now, the parameter name and type change (the count changes also, but
        ///   that will ignore)
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList,
          bool adaptDeep = false)
        {
            InstructionAdaption.AdaptInternal();
        }

        /// <summary>
        ///   Removes the ident from the super classes.
        /// </summary>
        internal override void RemoveIdent()
        {
            // The counters come from the library element, so the parts inside it that need symbol
            // information are counted even when this ident's own flags are not set.
            var counters = PLCLibrarySymbolInformation.GetIecplPartSymbolInformationValuesFromIecplInstructionData(InstructionData.LibElement);

            // Decrements at most once per counter, whether the need comes from this ident or from
            // its parts; an increment elsewhere has to follow the same rule for the counter to
            // stay balanced.
            if (IsSymbolInformationRequired || counters.IecplPartSymbolInformationRequired > 0)
            {
                ((InstrIdentManager) BaseIdentManagerPrivate).SetSymbolInformationCounter(BinaryCounter.Decrement);
            }
            if (IsSymbolInformationPathRequired || counters.IecplPartSymbolInformationPathRequired >0)
            {
                ((InstrIdentManager) BaseIdentManagerPrivate).SetSymbolInformationPathCounter(BinaryCounter.Decrement);
            }

            // The counters are updated before base removal, while InstructionData and the manager
            // are still reachable.
            base.RemoveIdent();
        }

        /// <summary>
        ///    Triggers changes of active elements out of queues
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<Notification.Broker.NotificationChangeTypes> changes,
                                                       Notification.Broker.Interfaces.IIdentEventDispatcher myEventDispatcher)
        {
            // The link is reloaded before events are processed, for the same reason as in
            // CheckInternal.
            ReloadLink_ToExternalObject();
            InstructionAdaption.AdaptTriggeredByEvent(myEventDispatcher);
        }

        /// <summary>
        ///   Copy data from the given ident. Resets the cached values of the FUB version and the library services.
        /// </summary>
        /// <param name="sourceIdent"></param>
        internal override void CopyDataFrom(Ident sourceIdent)
        {
            base.CopyDataFrom(sourceIdent);
            // The copied data may carry another proxy or version, so the cached version-dependent
            // helpers are dropped.
            ResetCachesThatContainVersionInformation();
        }

        /// <summary>
        ///   Get the iecpl instruction specific objects
        /// </summary>
        internal override ICoreObject GetExternalObject()
        {
            return Data.Proxy;
        }

        /// <summary>CoreXmlBlob with the calling interface of a block</summary>
        public CoreXmlBlob PlcArray
        {
            get { return InstructionData.PLCArray; }
        }

        /// <summary>
        ///   Set the new proxy. The errorflagTref will be reset.
        /// </summary>
        public void SetLinkToProxy(ICoreObject newProxy, bool synchronizeBl = false)
        {
            // Setting the same proxy again returns early, so the caches are not reset and the
            // ident is not marked dirty.
            var proxy = Data.Proxy;
            // No changes detected. Nothing to be done.
            if (proxy != null && proxy.Equals(newProxy))
            {
                return;
            }
            // The version has changed.
            ResetCachesThatContainVersionInformation();

            Data.Proxy = newProxy;

            // if the proxy is set from BL, the dirty-bit does not need to be set (let unset)
            if (!synchronizeBl)
            {
                // replacing a proxy will dirty the ident
                DirtyAttributes.SetDirty(GeneralIdentAttributes.None);
            }
        }

        /// <summary>
        ///   Set the GenericInterfaceData
        /// </summary>
        public void SetGenericInterfaceData(IGenericInterfaceData genericInterfaceData)
        {
            // Every generic field is copied inside one transaction, so a reader never sees, for
            // example, a new version with old parameters.
            using (BaseIdentManagerPrivate.Transaction())
            {
                InstructionData.LibraryObjId = genericInterfaceData.LibraryObjId;
                InstructionData.Version = genericInterfaceData.Version;
                InstructionData.TemplateParameter = genericInterfaceData.TemplateParameter;
                // TemplateParameterInfo and LibraryParameterInfo are derived copies held outside
                // InstructionData. They must be rebuilt here whenever the raw arrays change, or
                // the two will differ.
                TemplateParameterInfo =
                  IdentManagerInternalHelper.ConvertArrayOfTemplateParameter(InstructionData.TemplateParameter);

                InstructionData.LibParameter = genericInterfaceData.LibParameter;
                LibraryParameterInfo = ConvertArrayOfLibParameter(InstructionData.LibParameter);

                InstructionData.PLCArray = genericInterfaceData.PLCArray;

                InstructionData.InstanceType = genericInterfaceData.InstanceType;

                InstructionData.InstanceLocal = genericInterfaceData.InstanceLocal;
                InstructionData.InstanceDefaultName = genericInterfaceData.InstanceDefaultName;
                InstructionData.InstanceGlobal = genericInterfaceData.InstanceGlobal;

                // A single HasGenericInformation flag covers all the fields set above.
                DirtyAttributes.SetDirty(InstructionAttributes.HasGenericInformation);
            }
        }

        /// <summary>
        ///   Set the plc array.
        /// </summary>
        public void SetPlcArray(CoreXmlBlob plcArray)
        {
            using (BaseIdentManagerPrivate.Transaction())
            {
                InstructionData.PLCArray = plcArray;
                DirtyAttributes.SetDirty(InstructionAttributes.HasGenericInformation);
            }
        }

        #endregion

        #region Cross reference stuff

        /// <summary>
        /// Post-process an delete opetration. Revoke instruction usages
        /// </summary>
        /// <param name="deletedLocation">The deleted location</param>
        public override void PostProcessXRefDeleteOperation(CrossRefLocation deletedLocation)
        {
            // We hook-in for removing an access to update instruction usages
            InstructionUsages.RemoveUsage(deletedLocation.NetId, deletedLocation.UId);
            // We simply update the ident
            InstructionUsages.StoreUsagesOnIdent();
            base.PostProcessXRefDeleteOperation(deletedLocation);
        }

        /// <summary>
        /// Post-process an add opetration. Revoke instruction usages
        /// </summary>
        /// <param name="addedLocation">The added location</param>
        public override void PostProcessXRefAddOperation(CrossRefLocation addedLocation)
        {
            // We hook-in for adding an access to update instruction usages
            InstructionUsages.AddUsage(addedLocation.NetId, addedLocation.UId);
            base.PostProcessXRefAddOperation(addedLocation);
        }

        /// <summary>
        /// Add the cross reference location to the XRef data base.
        /// </summary>
        /// <param name="xrefLocation">Cross reference location to add to the XRef data base.</param>
        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Source and target are built the same way in AddLocationToXrefDataBase and
            // DeleteLocationFromXrefDataBase, so a delete matches the entry that was added.
            var source = new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(
                m_IdentManager.ExternalContext.ContextObject as Automation.Basics.Browsing.IBrowsable),
                m_IdentManager.ExternalContext.ContextObject, xrefLocation);

            // The target is the library proxy, which can be null, tagged as a block instance and
            // keyed by RefId.
            var target = new XrefObjectDescription(
                (Automation.XRef.Data.XRefObjectType) (Enum) SPLXRefObjectType.WELRATOR_IC_BLOCK_INSTANCE,
                GetExternalObject(), RefId);

            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.AddLocation(source, target,
                Automation.XRef.Data.XRefRelationType.Instantiation, usageKind, XRefUpdateContext.LengthValidation);
        }

        /// <summary>
        /// Delete the cross reference location from the XRef data base.
        /// </summary>
        /// <param name="xRefLocation">Cross reference location to delete from the XRef data base.</param>
        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xRefLocation)
        {
            var source = new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(
                m_IdentManager.ExternalContext.ContextObject as Automation.Basics.Browsing.IBrowsable),
                m_IdentManager.ExternalContext.ContextObject, xRefLocation);

            var target = new XrefObjectDescription(
                (Automation.XRef.Data.XRefObjectType) (Enum) SPLXRefObjectType.WELRATOR_IC_BLOCK_INSTANCE,
                GetExternalObject(), RefId);

            var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xRefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.DeleteLocation(source, target,
                Automation.XRef.Data.XRefRelationType.Instantiation, usageKind, XRefUpdateContext.LengthValidation);
        }


        #endregion

        #region Visitor pattern

        /// <summary>
        /// Accepts the visitor to an instruction
        /// </summary>
        /// <param name="tdv">visitor</param>
        public override void Accept(IIdentVisitor tdv)
        {
            tdv.Visit_Instruction(this);
        }

        #endregion
    }
}
