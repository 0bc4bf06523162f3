using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.InterfaceData;
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Instruction;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// This class provides various services involving library elements.
    /// The class doesn't hold states. All given data has to be given as parameters.
    /// Benefit is that the object can be passed independend of the used processes.
    /// Encapsulate functions and save coding.
    /// </summary>
    internal class LibraryElementServices : ILibraryElementServicesPrivate, ILibraryElementServicesInternal, ILibraryElementServices
    {

        private readonly ICoreObject m_Target;

        private readonly TempInstructionData m_GenericInterface;

        private readonly IWorkingContext m_WorkingContext;

        private ICoreObject m_TempSysLibBlock;

        private readonly bool m_HasOnlineParent;

        private readonly Func<ICoreObject> m_GetLibraryProxyDelegate;

        internal LibraryElementServices(ICoreObject target, IWorkingContext workingContext, ILibraryElementInitContainer libraryElementInitContainer)
        {
            m_Target = target;
            // Captured once at construction; an online target later decides whether the proxy's
            // linked instruction may be used directly.
            m_HasOnlineParent = target.IsOnlineObject();
            m_WorkingContext = workingContext;
            m_GenericInterface = libraryElementInitContainer.GenericInterface;
            m_GetLibraryProxyDelegate = libraryElementInitContainer.GetLibraryProxyDelegate;
            // A library element passed in here is used from then on by every lookup and is never
            // refreshed.
            m_TempSysLibBlock = libraryElementInitContainer.LibraryElement;
        }

        /// <summary>
        /// Convenient Access to LibraryService
        /// </summary>
        public VELVOTROLibraryServiceInternal LibraryService
        {
            get
            {
                return WorkingContextExtensionFacade.Instance.GetCommonService<VELVOTROLibraryServiceInternal>(m_WorkingContext);
            }
        }

        public ILibraryVersionServiceInternal LibraryVersionService
        {
            get
            {
                return (ILibraryVersionServiceInternal)WorkingContextExtensionFacade.Instance.GetCommonService<ILibraryVersionService>(m_WorkingContext);
            }
        }

        /// <summary>
        /// Indicates whether the ENO is deactivatable.
        /// </summary>
        public bool EnoIsDeactivateable
        {
            get
            {
                // Without generic interface data the ENO is reported as not deactivatable rather
                // than raising.
                if (m_GenericInterface == null)
                {
                    return false;
                }

                return LibraryService.GetIsEnoDeactivateableFromPLCArray(m_GenericInterface, m_Target);
            }
        }

        /// <summary>
        /// Indicates whether the block requests symbol information.
        /// </summary>
        public bool IsSymbolInformationRequired
        {
            get
            {
                // Flags are read from the library element, which may be resolved and cached on
                // first access.
                return FetchSymbolInformation.GetSymbolInformationFromIecplInstructionData(GetLibraryElement()).HasFlag(TypeOfSymbolInformation.SymbolInformationRequested);
            }
        }

        /// <summary>
        /// Indicates whether the block requests a symbol information path.
        /// </summary>
        public bool IsSymbolInformationPathRequired
        {
            get
            {
                return FetchSymbolInformation.GetSymbolInformationFromIecplInstructionData(GetLibraryElement()).HasFlag(TypeOfSymbolInformation.SymbolInformationPathRequested);
            }
        }

        /// <summary>
        /// True, if all elements within EN chain have POUENO.
        /// </summary>
        public bool EnEno
        {
            get
            {
                return GetEnEno();
            }
        }

        /// <summary>
        /// True if all objects within EN chain have POUENO.
        /// </summary>
        /// <returns>True when POUENO, false if not or namespace is wrong.</returns>
        public bool GetEnEno()
        {
            if (m_GenericInterface == null)
            {
                return false;
            }

            return LibraryService.GetEnEno(m_GenericInterface, m_Target);
        }

        /// <summary>
        /// This function returns the negative one for a template cardinality, if the template cardinality is not set. 
        /// Else it receive the number of cardinality.
        /// The function selects the right cardinality, depending on the type of the template parameter.
        /// </summary>
        /// <param name="templateCardinalityName">Name of the free parameter</param>
        /// <param name="typeOfCompiler">The type of compiler to filter code blocks</param>
        /// <returns>Number of cardinality.</returns>
        public int GetTemplateCardinality(string templateCardinalityName, string typeOfCompiler)
        {
            return GetTemplateCardinalityInternal(templateCardinalityName, null, null, null, null, typeOfCompiler);
        }
        
        /// <summary>
        /// This function returns the negative one for a template cardinality, if the template cardinality isn't set. 
        /// Else it recieve the number of cardinality.
        /// The function selects the right cardinality, depensing on the type of the template parameter.
        /// </summary>
        /// <param name="templateCardinalityName">Name of the template parameter</param>
        /// <param name="paramName">Interface part names</param>
        /// <param name="paramType">Interface part types</param>
        /// <param name="operationName">Operation part names</param>
        /// <param name="operationType">Operation part types</param>
        /// <param name="typeOfCompiler">The type of compiler to filter code blocks</param>
        /// <returns>Number of cardinality or -1</returns>
        public int GetTemplateCardinality(string templateCardinalityName, IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            return GetTemplateCardinalityInternal(templateCardinalityName, paramName, paramType, operationName, operationType, typeOfCompiler);
        }

        /// <summary>
        /// Check, if a templatecardinality is set.
        /// </summary>
        /// <param name="templateCardinalityName">Name of the free parameter</param>
        /// <param name="typeOfCompiler">The type of compiler to filter code blocks</param>
        /// <returns>true, if template cardinality is Set</returns>
        public bool IsCardinalitySetInPlcArray(string templateCardinalityName, string typeOfCompiler)
        {
            // Any cardinality of zero or more counts as set; only the -1 sentinel means unset.
            return GetTemplateCardinalityInternal(templateCardinalityName, null, null, null, null, typeOfCompiler) >= 0;
        }

        /// <summary>
        /// This function returns the required types for the given parameter name1 or parameter name2 according to the list of condition types of parameter name 2.
        /// When a filter code block is given, all defined types are filtered for those, which are supported by the code block.
        /// If no type is left afterwards, the search of a defined type for parameter name1 is continued with the types of parameter name2.
        /// </summary>
        /// <param name="templateParameterName1">The given parameter name to search for conditional types.</param>
        /// <param name="templateParameterName2">The other given parameter name to search for conditional types.</param>
        /// <param name="templateParameterTyp2">The type of the other given parameter</param>
        /// <param name="typeOfCompiler">The type of Compiler, can be null, whitespace or string.Empty</param>
        /// <returns>A conditional type list or null.</returns>
        public IList<ISplSwType> GetTemplateParameterTypes(string templateParameterName1, string templateParameterName2, string templateParameterTyp2, string typeOfCompiler)
        {
            return GetTemplateParameterTypesInternal(templateParameterName1, templateParameterName2, templateParameterTyp2, null, typeOfCompiler);
        }

        /// <summary>
        /// Provides the types, which are allowed for a given parameter of the used block.
        /// </summary>
        /// <param name="templateParameterName">Name of the given parameter</param>
        /// <param name="typeOfCompiler">The type of Compiler, can be null, whitespace or string.Empty</param>
        /// <returns>List of allowed types or null (independend from the code block)</returns>
        public IList<ISplSwType> GetTemplateParameterTypes(string templateParameterName, string typeOfCompiler)
        {
            return GetTemplateParameterTypesInternal(templateParameterName, null, null, null, typeOfCompiler);
        }

        /// <summary>
        /// Provides the types, which are allowed for a given parameter of the used block and for a given code block.
        /// </summary>
        /// <param name="templateParameterName">Name of the given parameter</param>
        /// <param name="codeBlockName">Function block where condition is filtered</param>
        /// <param name="typeOfCompiler">The type of Compiler, can be null, whitespace or string.Empty</param>
        /// <returns>List of allowed types or null for the given code block</returns>
        public IList<ISplSwType> GetTemplateParameterTypesForCodeBlockAndCompilerType(string templateParameterName, string codeBlockName, string typeOfCompiler = null)
        {
            return GetTemplateParameterTypesInternal(templateParameterName, null, null, codeBlockName, typeOfCompiler);
        }

        /// <summary>
        /// This method reads the parameter of a template.
        /// </summary>
        /// <param name="codeBlockName">Function block where conditions is filtered</param>
        public IList<string> GetTypeOfCompilerForCodeBlock(string codeBlockName)
        {
            if (m_GenericInterface == null)
            {
                return new List<string>();
            }

            return LibraryService.GetTypeOfCompilerForCodeBlock(codeBlockName, m_GenericInterface, VersionGuid.ToString(), m_Target);
        }

        /// <summary>
        /// This function returns the operations, which are supported by a code block
        /// </summary>
        /// <param name="templateOperationName">Operation name</param>
        /// <param name="codeBlockName">filter code element, operations are filtered by the supported code blocks</param>
        /// <returns>Operations, which are supported by a code block</returns>
        public IList<string> GetTemplateOperationsForCodeBlock(string templateOperationName, string codeBlockName)
        {
            return GetTemplateOperationsInternal(templateOperationName, codeBlockName, null);
        }

        /// <summary>
        /// This function returns the operations, which are supported by a compiler type.
        /// </summary>
        /// <param name="templateOperationName">Operation name</param>
        /// <param name="typeOfCompiler">Filter compiler operations</param>
        /// <returns>Operations, which are supported by a compiler type</returns>
        public List<string> GetTemplateOperations(string templateOperationName, string typeOfCompiler)
        {
            return GetTemplateOperationsInternal(templateOperationName, null, typeOfCompiler);
        }

        /// <summary>
        /// This method reads the private compiler of the PLCArray.
        /// </summary>
        public IList<string> GetPrivateCompiler()
        {
            if (m_GenericInterface == null)
            {
                return new List<string>();
            }

            return LibraryService.GetPrivateCompiler(m_GenericInterface, m_Target);
        }
        /// <summary>
        /// Version Property
        /// </summary>
        public string DisplayVersion
        {
            get
            {
                return GetDisplayVersion();
            }
        }

        /// <summary>
        /// Returns DisplayVersion of GenericInterface
        /// </summary>
        /// <returns>DisplayVersion</returns>
        public string GetDisplayVersion()
        {
            return LibraryService.GetDisplayVersion(VersionGuid);
        }

        public bool ParentVersionConflictInfo(out string parentName, out string reqVersion)
        {
            return LibraryService.GetFirstVersionConflictOfDependantElements(m_Target, TypeGuid, VersionGuid, out parentName, out reqVersion );
        }

        /// <summary>
        /// Provides the FillWord of the current library element.
        /// </summary>
        /// <returns>FillWord of the current library element or null, if the library element is broken.</returns>
        public string GetFillWord()
        {
            ICoreObject libraryElement = GetLibraryElement();

            if (libraryElement != null)
            {
                return libraryElement.GetFillWord();
            }

            return null;
        }

        /// <summary>
        /// Provides the DLCServiceID of the current library element.
        /// </summary>
        /// <returns>DLCServiceID(GlobalID) of the current library element or null, if the library element is broken.</returns>
        public string GetDlcServiceId()
        {
            ICoreObject libraryElement = GetLibraryElement();

            if (libraryElement == null)
            {
                return null;
            }

            return libraryElement.GetDlcServiceID();
        }



        /// <summary>
        /// Gets the data type name.
        /// </summary>
        /// <param name="paramName">Interface parts</param>
        /// <param name="paramType">Interface Types</param>
        /// <param name="operationName">Operation parts</param>
        /// <param name="operationType">Operation Types</param>
        /// <param name="typeOfCompiler">The type(s) of Compiler, can be null, whitespace or string.Empty</param>
        /// <returns>Addressed data type name</returns>
        public string GetDataTypeName(IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            // Returns null rather than an empty string when there is no interface data or no
            // reference node.
            return m_GenericInterface != null ? GetDataTypeNameString(m_GenericInterface, paramName, paramType, operationName, operationType, typeOfCompiler) : null;
        }

        /// <summary>
        /// Provides the default name of the given part in the types multi language.
        /// </summary>
        /// <param name="partName">The given partName</param>
        /// <returns>The default name or null if not found</returns>
        public MultiLanguageString GetDefaultName(string partName)
        {
            if (partName == null)
            {
                return null;
            }

            // Assumes the content service always returns a library info element for this version
            // guid; a null result there throws.
            return WorkingContextExtensionFacade.Instance.GetCommonService<ILibraryContentService>(m_WorkingContext).GetLibraryInfoElement(VersionGuid).GetDBDefaultName(partName);
        }


        public IList<DataTypeConditions> GetDataTypeConditions(IList<string> paramNamesList, IList<ISplSwType> paramTypesList, IList<string> operationNamesList, IList<string> operationTypesList, string typeOfCompiler, string paramNameToLookup)
        {
            return m_GenericInterface != null
                       ? GetDataTypeConditions(m_GenericInterface, paramNamesList, paramTypesList, operationNamesList, operationTypesList, typeOfCompiler, paramNameToLookup)
                       : new List<DataTypeConditions>();
        }

        /// <summary>
        /// This method copies the current version to the project and provides that instance or null if it could not be copied.
        /// </summary>
        /// <param name="paramName">the name list of the parameter</param>
        /// <param name="paramType">the type list of the parameter</param>
        /// <param name="operationName">the name list of the operation</param>
        /// <param name="operationType">the type list of the operation</param>
        /// <param name="typeOfCompiler">The type(s) of Compiler, can be null, whitespace or string.Empty</param>
        /// <param name="copyBlockToPnv">A flag indicating if to copy the CodeBlock to the PnV</param>
        /// <returns>The copied CodeBlock or null.</returns>
        public ICoreObject GetCodeBlock(IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler, bool copyBlockToPnv)
        {
            ICoreObject codeBlock = GetBlock(paramName, paramType, operationName, operationType, typeOfCompiler);

            // Only code block data is returned; any other part kind found for these parameters
            // yields null.
            if (codeBlock == null || !codeBlock.IsCodeBlockData())
            {
                return null;
            }
            if (copyBlockToPnv)
            {
                // If copying fails, the caller still gets the library block rather than null.
                return CopyLibraryBlockToProject(codeBlock) ?? codeBlock;
            }
            return codeBlock;
        }

        /// <summary>
        /// This is a special method to update libraries for e.g. multiple CPUs
        /// This method FIRST search for the exact same CodeBlock (based on the Version Id)
        /// inside the given Project!
        /// If the exact same (version) block is found -> no copy process is necessary and the block
        /// will not be updated!
        /// In all other cases the method falls back to the behavior of the old methods:
        /// 1. Check if the given CodeBlock contains original part name -> GetBlock -> CopyLibraryPartToTarget
        /// 2. GetBlock -> CopyLibraryPartToTarget
        /// </summary>
        /// <param name="originalPartName">the original part name to call inside a FP</param>
        /// <param name="templateParameter">three lists of all necessary data for GetBlock to find the right part</param>
        /// <param name="typeOfCompiler">The type(s) of Compiler, can be null, whitespace or string.Empty</param>
        /// <returns>True if an updated has been performed, otherwise false</returns>
        public bool CopyCurrentCodeBlockToTarget(string originalPartName, ITemplateParameterLists templateParameter, string typeOfCompiler)
        {
            VELVOTROLibraryServiceInternal libraryService = LibraryService;
            // Starts from the linked library proxy, but drops it if it is not a valid object or if
            // its stored version does not check out as Ok for the original part name.
            ICoreObject lib = m_GetLibraryProxyDelegate.Invoke();
            if (!CoreExtensionFacade.Instance.IsValidObject(lib))
            {
                lib = null;
            }
            else if (libraryService.CheckElementVersion(m_Target, TypeGuid, VersionGuid, originalPartName) != LVSDefines.VersionCheckResult.Ok)
            {
                lib = null;
            }

            if (lib == null)
            {
                // Falls back to searching by type guid ("GUID:" prefix), which finds the type
                // regardless of version, unlike the "VGUID:" search used by CopyProxyToPnv.
                string search = "GUID:" + TypeGuid.ToString();
                lib = libraryService.FindAndCopyLibraryType(search, m_Target, LibraryElementNamespace.Standard, false);
                if (lib == null)
                {
                    return false;
                }
            }
            
            // The part is first looked up by its original name in the proxy; only when that fails
            // and template parameters are given is it resolved from the instruction by data types
            // and operations.
            ICoreObject codeBlock = libraryService.GetPartFromPnvInstructionProxy(lib, originalPartName, m_Target);
            if (codeBlock == null && templateParameter != null)
            {
                ICoreObject instr = lib.GetInstructionFromProxy();
                codeBlock = libraryService.GetPartFromIECPLInstruction(instr, templateParameter.DataTypeNames, templateParameter.DataTypeValues, templateParameter.OperationNames, templateParameter.OperationValues, typeOfCompiler, m_Target);
                if (codeBlock == null)
                {
                    return false;
                }
            }

            // If no part was found by name and no template parameters were given, codeBlock is
            // still null at this point.
            if (!codeBlock.IsCodeBlockData())
            {
                return false;
            }

            ICoreObject result = libraryService.CopyLibraryPartToProject(codeBlock, lib, m_Target, false);
            // Reports success only when the copied block carries exactly this element's version
            // guid, so a copy that resolved to a different version counts as failure.
            return result != null && result.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId == VersionGuid;
        }

        /// <summary>
        /// Get CodeBlock of the instruction refrenced by this ILibraryElement
        /// </summary>
        /// <param name="paramName">the name list of the parameter</param>
        /// <param name="paramType">the type list of the parameter</param>
        /// <param name="operationName">the name list of the operation</param>
        /// <param name="operationType">the type list of the operation</param>
        /// <param name="typeOfCompiler">The type(s) of Compiler, can be null, whitespace or string.Empty</param>
        /// <returns><see cref="ICoreObject"/> Will be a block node (FB, FC, etc.) which means EPCL_Block is not the base class</returns>
        public ICoreObject GetBlock(IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            ICoreObject libraryElement = GetLibraryElement();

            if (libraryElement == null)
            {
                return null;
            }   

            return LibraryService.GetPartFromIECPLInstruction(libraryElement, paramName, paramType, operationName, operationType, typeOfCompiler, m_Target);
        }

        /// <summary>
        /// Copies the proxy of the current library element version to the project.
        /// </summary>
        /// <returns>The copied proxy or the proxy in the project if the versions are same. in error case null</returns>
        public ICoreObject CopyProxyToPnv()
        {
            // "VGUID:" searches for this exact version, while CopyProxyOfCurrentVersionToPnv uses
            // the type guid and so is not tied to one version.
            string search = "VGUID:" + VersionGuid.ToString();
            return LibraryService.FindAndCopyLibraryType(search, m_Target, LibraryElementNamespace.Standard, false);
        }

        /// <summary>
        /// Copies the proxy of the current library element version to the project.
        /// </summary>
        /// <returns>The copied proxy or the proxy in the project if the versions are same. in error case null</returns>
        public ICoreObject CopyProxyOfCurrentVersionToPnv()
        {
            string search = "GUID:" + TypeGuid.ToString();
            return LibraryService.FindAndCopyLibraryType(search, m_Target, LibraryElementNamespace.Standard, false);
        }

        /// <summary>
        /// Returns the plctype of this library element version.
        /// Plctype-variation of GetIecplInstruction, should not exist in a few years
        /// </summary>
        /// <returns>null or fbt recordtype-instance</returns>
        public VELVOTROLibraryElement GetPlcType()
        {
            return LibraryService.FindPlcTypeByVersionGuid(VersionGuid, m_Target);
        }

        /// <summary>
        /// Is the current instruction a FailSafeElement or not.
        /// </summary>
        /// <returns>True if FailSafe otherwise false</returns>
        public bool IsFailSafeElement()
        {
            // "F" is the type marker tested for fail-safe instructions; a broken element simply
            // gives false unless GetType throws on null.
            return PLCLibraryUtilities.GetType(GetLibraryElement()) == "F";
        }

        /// <summary>
        /// Provides the version guid for the last stored version
        /// </summary>
        /// <returns>String containing the version guid</returns>
        public string GetCurrentVersionGuidString()
        {
            return LibraryVersionService.GetStoredElementVersionGuidByTypeGuid(m_Target, TypeGuid);
        }

        public bool IsCostumerForbiddenInstructionCall()
        {
            return LibraryService.IsCostumerForbiddenInstructionCall(m_GetLibraryProxyDelegate.Invoke());
        }

        public ICoreObject GetPartFromPnvInstructionProxy(string partName)
        {
            return LibraryService.GetPartFromPnvInstructionProxy(m_GetLibraryProxyDelegate.Invoke(), partName, m_Target);
        }

        /// <summary>
        /// returns the version Guid of the realy used library block
        /// </summary>
        public Guid GetVersionIdOfLinkedProxy()
        {
            ICoreObject coreObject = m_GetLibraryProxyDelegate.Invoke();
            // A missing or TRef proxy yields Guid.Empty, which callers can compare against to
            // detect "no linked version".
            if (coreObject == null || coreObject.IsTRef)
            {
                return default(Guid);
            }

            return coreObject.GetAttributeSet<IGenericInterfaceData>().Version;
        }
        /// <summary>
        /// Checks whether the current instruction could be replaced by the new selected instruction part.
        /// </summary>
        /// <param name="instructionPartName">part name of the new block</param>
        /// <returns>True if the current instruction could be replaced by the new selected instruction part; otherwise false</returns>
        public bool IsCompatibleInstructionPart(string instructionPartName)
        {
            // An empty part name can never be compatible; otherwise only an exact VersionFitting
            // result counts, and Ok does not.
            if (instructionPartName.IsNullOrEmpty())
            {
                return false;
            }

            return LibraryService.CheckElementVersion(m_Target, TypeGuid, VersionGuid, instructionPartName) == LVSDefines.VersionCheckResult.VersionFitting;
        }
            
        /// <summary>
        /// Standard get of version guid
        /// </summary>
        internal Guid VersionGuid
        {
            get
            {
                // Throws NullReferenceException when no generic interface data was given; methods
                // that might run without it check m_GenericInterface first.
                return m_GenericInterface.Version;
            }
        }

        /// <summary>
        /// Standard get of type guid
        /// </summary>
        internal Guid TypeGuid
        {
            get
            {
                return m_GenericInterface.LibraryObjId;
            }
        }

        /// <summary>
        /// This function returns the operations, which are supported by a code block or compiler type
        /// </summary>
        /// <param name="templateOperationName">Operation name</param>
        /// <param name="codeBlockName">Filter code element, reduce operations to the supported code blocks</param>
        /// <param name="typeOfCompiler">Filter the operations by the supported operations of the compiler</param>
        /// <returns>Operations, which are supported by a code block, or compiler type</returns>
        internal List<string> GetTemplateOperationsInternal(string templateOperationName, string codeBlockName, string typeOfCompiler)
        {
            if (m_GenericInterface == null)
            {
                return new List<string>();
            }

            return LibraryService.GetTemplateOperations(m_GenericInterface, templateOperationName, codeBlockName, typeOfCompiler, VersionGuid.ToString(), m_Target);
        }

        private int GetTemplateCardinalityInternal(string templateCardinalityName, IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            // Without generic interface data no cardinality can be read; -1 is the "not set" value
            // that IsCardinalitySetInPlcArray tests with >= 0.
            if (m_GenericInterface == null)
            {
                return -1;
            }

            // These casts require the caller to pass List<string> and List<ISplSwType> (or null)
            // for the parameter names and types; any other IList implementation throws
            // InvalidCastException here.
            return LibraryService.GetTemplateCardinality(m_GenericInterface, templateCardinalityName, (List<string>)paramName, (List<ISplSwType>)paramType, operationName,
                                                                     operationType, typeOfCompiler, m_Target);
        }


        private List<ISplSwType> GetTemplateParameterTypesInternal(string templateParameterName1, string templateParameterName2, string templateParameterTyp2, string filterCodeBlock, string typeOfCompiler)
        {
            if (m_GenericInterface == null)
            {
                return new List<ISplSwType>();
            }

            return LibraryService.GetTemplateParameterTypes(m_GenericInterface, templateParameterName1, templateParameterName2, templateParameterTyp2, filterCodeBlock, m_Target, typeOfCompiler,
                                                        GetLibraryElement());
        }

        private ICoreObject GetLibraryElement()
        {
            // Once set, either by the constructor or by an earlier lookup, the cached element
            // always wins and the proxy is never consulted again for this object.
            if (m_TempSysLibBlock != null)
            {
                return m_TempSysLibBlock;
            }

            ICoreObject coreObject = m_GetLibraryProxyDelegate.Invoke();
            // The proxy's linked instruction is used directly only when the proxy exists, is not a
            // TRef and the target is not online, or whenever a system library is being created; in
            // that last case a null proxy still returns null instead of falling back to the
            // version lookup.
            if ((coreObject != null && !coreObject.IsTRef && !m_HasOnlineParent) || LibraryHelper.WorkingWithinCreateSysLib(m_WorkingContext))
            {
                // Caches the linked instruction so later calls return it without invoking the
                // proxy delegate again; a null proxy yields null and leaves the cache empty.
                return coreObject != null ? m_TempSysLibBlock = coreObject.GetLinkedObject(InstructionData.IsDerivedFrom) : null;
            }

            // Otherwise the library type is looked up by version guid; if it is found its object
            // is cached, else the proxy's linked instruction is returned uncached, so the lookup
            // is retried on the next call.
            VELVOTROLibraryElement type = LibraryService.FindPlcTypeByVersionGuid(VersionGuid, m_Target);
            return type != null ? m_TempSysLibBlock = type.CoreObject : coreObject?.GetLinkedObject(InstructionData.IsDerivedFrom);
        }

        private static XmlNode GetDataTypeCondNode(XmlNode node, string typeName)
        {
            XmlAttribute nameAttribute = node.Attributes["Name"];
            if ((typeName == null) || (nameAttribute == null))
            {
                return null;
            }

            // Compared case-insensitively with the invariant culture, so "in1" matches "IN1"
            // regardless of the current UI culture.
            return string.Compare(nameAttribute.Value, typeName, true, CultureInfo.InvariantCulture) != 0 ? null : node;
        }

        private IList<DataTypeConditions> GetDataTypeConditions(IGenericInterfaceData genIf, IList<string> paramNameList, IList<ISplSwType> paramTypeList, IList<string> operationNameList,
            IList<string> operationTypeList, string typeOfCompiler, string paramNameToLookup)
        {
            List<DataTypeConditions> retList = new List<DataTypeConditions>();

            // Without parameter names no reference node can be resolved, so an empty list rather
            // than null is returned, matching the public overload.
            if (paramNameList == null)
            {
                return retList; // empty retList
            }

            XmlNode n = LibraryService.GetReferenceNode(genIf, paramNameList, paramTypeList, operationNameList, operationTypeList, typeOfCompiler, m_Target);

            if (n == null || !n.HasChildNodes)
            {
                return retList; // empty retList
            }

            // A "BlockReference" root means only its TypeSelector children are searched; for any
            // other root every child node is examined.
            bool isCurrentConditionScheme = ("BlockReference" == n.Name);

            // find TypeSelector-node
            XmlNode childNode = GetConditionNodeOfChildNode(paramNameList, paramNameToLookup, n, isCurrentConditionScheme);
            if (childNode == null)
            {
                return retList; // empty retList
            }

            // check if node has Conditions Attribute
            XmlAttribute conditionsAttribute = childNode.Attributes["Conditions"];
            if (conditionsAttribute == null)
            {
                return retList; // empty retList
            }

            // The Conditions attribute holds space-separated enum names parsed case-insensitively,
            // e.g. "A B" gives two entries; a doubled space yields an empty token and any unknown
            // name makes Enum.Parse throw.
            string[] conditions = conditionsAttribute.Value.Split(' ');
            retList.AddRange(conditions.Select(cond => (DataTypeConditions)System.Enum.Parse(typeof(DataTypeConditions), cond, true)));

            return retList;
        }

        private static XmlNode GetConditionNodeOfChildNode(IList<string> paramNameList, string paramNameToLookUp, XmlNode childNode, bool isCurrentConditionScheme)
        {
            XmlNode conditionNode = null;
            foreach (XmlNode grandChildNode in childNode.ChildNodes)
            {
                if (isCurrentConditionScheme && "TypeSelector" != grandChildNode.Name)
                {
                    continue;
                }

                conditionNode = GetConditionNodeOfGrandChildNode(paramNameList, paramNameToLookUp, grandChildNode);
                if (conditionNode != null)
                {
                    break;
                }
            }
            return conditionNode;
        }

        /// <summary>
        /// Returns the first child whose Name attribute matches one of the parameter names
        /// case-insensitively; when paramNameToLookUp is given, only a match whose list entry
        /// equals it exactly (case-sensitive) is kept, so other matches are discarded.
        /// </summary>
        private static XmlNode GetConditionNodeOfGrandChildNode(IList<string> paramNameList, string paramNameToLookUp, XmlNode grandChildNode)
        {
            XmlNode conditionNode = null;
            foreach (string parameterName in paramNameList)
            {
                conditionNode = GetDataTypeCondNode(grandChildNode, parameterName);
                if (conditionNode == null)
                {
                    continue;
                }
                // look explictly for a specific parameter?
                if(paramNameToLookUp == null || parameterName == paramNameToLookUp)
                {
                    break;
                }
                // Clears a match that belongs to a different parameter so the loop does not return
                // it if no later name matches.
                conditionNode = null;
            }
            return conditionNode;
        }

        private string GetDataTypeNameString(IGenericInterfaceData genIf, IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            XmlNode n = LibraryService.GetReferenceNode(genIf, paramName, paramType, operationName, operationType, typeOfCompiler, m_Target);

            if (n == null)
            {
                return null;
            }
            // Assumes the reference node always has a Data attribute; if it is missing this throws
            // NullReferenceException.
            string res = n.Attributes["Data"].Value;

            // method is only used for calculating real result from FbtRef (instances overtake the type of the reference)
            switch (res)
            {
                case "None":
                    return null;
                case "Block_SDT":
                case "Block_UDT":
                case "FBTRef":
                    // For block data types and FB type references the concrete name is in
                    // DataName, because instances take over the type of the reference; "None" maps
                    // to null and every other value is already the type name.
                    return n.Attributes["DataName"].Value;
                default:
                    return res;
            }
        }

        // Copies CodeBlock from ProxyInstance into Project and returns Block from project
        private ICoreObject CopyLibraryBlockToProject(ICoreObject libraryBlock)
        {
            // block already inside project data -> return block
            if (IecplUtilitiesFacade.Instance.IsScopeProject(libraryBlock))
            {
                return libraryBlock;
            }
            // real call -> break
            ICoreObject proxy = m_GetLibraryProxyDelegate.Invoke();

            // A missing, TRef or deleted proxy cannot serve as copy source; returning null makes
            // GetCodeBlock fall back to the library block itself.
            if (proxy == null || proxy.IsTRef || proxy.IsDeleted)
            {
                return null;
            }

            return LibraryService.CopyLibraryPartToProject(libraryBlock, proxy, m_Target, false);
        }
    }
}
