/*
 * Manages the controller blocks that the RSE logic generates and owns. It validates proposed block
 * names and numbers against the project and against the stored RSE settings, and finds existing
 * RSE blocks by number, name, subtype, language and header data. It renames and re-protects those
 * blocks after generation, and creates, checks or deletes the diagnostic status DB. Most public
 * methods take an IRSEIecplFacade, which turns core objects into business logic blocks, and an
 * IRseSettingsProxy, which holds the configured names, numbers and last-generation time stamps;
 * UpdateBlockData writes those time stamps and CheckIfBlocksAreModified later compares against
 * them. Init must run before any lookup because the services come from the provider it stores, and
 * DeleteTADB or GenerateTADB must store the working context before the lazily loaded library and
 * system folder services are used. Event registrations are kept as BlockCookie objects in one
 * shared list, which Dispose clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.__res;
using Siemens.Welrator.RSE.Interfaces;
using ErrorInfo = Siemens.Welrator.Rse.ErrorInfo;
using IRSEIecplFacade = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IRSEIecplFacade;
using IConfiguration = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IConfiguration;
using IFeedbackLog = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IFeedbackLog;
using IRseSettingsProxy = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IRseSettingsProxy;
using IRseInstanceData = Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic.IRseInstanceData;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.Rse.Logic.Services;

/// <summary>
/// Service to access IBlockService and DiagnoseService
/// </summary>
public class RseBlockService : IRseBlockService, IDisposable
{
    #region Constructor

    /// <summary>
    /// Builds the four localized messages once from resource ids, using the assembly file name and
    /// the General resource base name; CheckBlockNumber and CheckBlockName later fill their
    /// placeholders with string.Format. The cookie list is created here and, being readonly, stays
    /// the same instance for registration, unregistration and Dispose.
    /// </summary>
    public RseBlockService()
    {
        m_AktiveEventCookies = new List<BlockCookie>();
        m_EmptyBlockNumberNotValid = new MultiLanguageString("GeneralError_EmptyBlockNumberNotValid",
                                                             Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                                                             General.ResourceManager.BaseName);
        m_BlockNumberOutOfRange = new MultiLanguageString("GeneralError_BlockNumberOutOfRange",
                                                          Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                                                          General.ResourceManager.BaseName);

        m_BlockNameToLong = new MultiLanguageString("GeneralError_BlockNameToLong",
                                                    Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                                                    General.ResourceManager.BaseName);
        m_BlockNameContainsNotAllowedCharacter = new MultiLanguageString("GeneralError_BlockNameContainsNotAllowedCharacter",
                                                                         Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                                                                         General.ResourceManager.BaseName);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Block number that DeleteTADB and GenerateTADB look up and write into the settings, and the
    /// fallback of GetRseDiagnosticStatusDBNumber when the hardware cache holds no value.
    /// </summary>
    public static int DefaultDiagnosticStatusDBNumber => 65534;

    #endregion

    #region AddIn Code

    #region Variables

    /// <summary>
    /// Id of the hardware configuration basics facade.
    /// </summary>
    internal const string HwcnBasicsFacade = "Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade";

    /// <summary>
    /// Password used for the know-how protection of the RSE blocks.
    /// </summary>
    private const string KnowHowPassword = "<know-how-password>";

    /// <summary>
    /// Reference to the service provider.
    /// </summary>
    private IServiceProvider m_ServiceProvider;

    /// <summary>
    /// Reference to the block service. 
    /// Will be loaded lazy, because the TIA service only works, when a project and a 
    /// controller are created.
    /// </summary>
    private IBlockService m_LazyLoadedBlockService;

    /// <summary>
    /// Reference to the block service.
    /// </summary>
    private IBlockService BlockService 
    {
        // Resolves the block service on first use and caches it. A null result is not cached, so
        // the next access asks the provider again. The getter needs Init to have stored
        // m_ServiceProvider first.
        get
        {
            if (m_LazyLoadedBlockService == null)
            {
                m_LazyLoadedBlockService = (IBlockService)m_ServiceProvider.GetService(typeof(IBlockService));
            }
            return m_LazyLoadedBlockService;
        }
    }

    /// <summary>
    /// Reference to the block service.
    /// </summary>
    private IBlockService m_BlockService;

    /// <summary>
    /// Reference to the knowhead service.
    /// </summary>
    private IKnowHowProtectionService m_KnowHowService;

    /// <summary>
    /// Type property service.
    /// </summary>
    private ITypePropertyService m_TypePropertyService;

    /// <summary>
    /// Hwcn meta service.
    /// </summary>
    private IHwcnMetaService m_HwcnMetaService;

    /// <summary>
    /// Is the block number emtpty.
    /// </summary>
    private readonly MultiLanguageString m_EmptyBlockNumberNotValid;

    /// <summary>
    /// Is out of range.
    /// </summary>
    private readonly MultiLanguageString m_BlockNumberOutOfRange;

    /// <summary>
    /// Block name too long.
    /// </summary>
    private readonly MultiLanguageString m_BlockNameToLong;

    /// <summary>
    /// Block name contains not allowed character.
    /// </summary>
    private readonly MultiLanguageString m_BlockNameContainsNotAllowedCharacter;

    /// <summary>
    /// List of event cookies
    /// </summary>
    private readonly List<BlockCookie> m_AktiveEventCookies;

    /// <summary>
    /// The status of the class. False if it's not disposed, else true.
    /// </summary>
    private bool m_Disposed;

    /// <summary>
    /// PLC library service.
    /// </summary>
    private VELVOTROLibraryService m_PLCLibraryService;

    /// <summary>
    /// Id for PLC library service.
    /// </summary>
    private const string m_sDlcServiceId_PLCLibraryService = "BlockLogic.PLCLibraryService";
    #endregion

    /// <summary>
    /// Determines whether the given object may be printed. RSE managed blocks are not printable.
    /// </summary>
    /// <param name="browsable">The object to print.</param>
    /// <returns>True, if the object is printable; otherwise false.</returns>
    public static bool IsPrintable(IBrowsable browsable)
    {
        // Starts as printable; only the two RSE cases below clear the flag, so objects that are
        // not core objects or have no type info stay printable.
        bool isPrintable = true;
        IObjectTypeInfo objectTypeInfo = null;
        ICoreObject coreObject = browsable as ICoreObject;
        if (coreObject != null)
        {
            objectTypeInfo = coreObject.GetObjectType();
        }

        if (objectTypeInfo != null)
        {
            string typeName = objectTypeInfo.Name;
            // A data block is withheld from printing only when RSE is its responsible client and
            // its business logic block is know-how protected; an unprotected RSE data block still
            // prints.
            if (DnnModule.EqualWithInvariantCulture("DataBlockData", typeName))
            {
                if (coreObject != null)
                {
                    // Responsibility is read from the IMakeData attribute set; a block without
                    // that set stays printable.
                    var makeData = (IMakeData)coreObject.GetAttributeSet(typeof(IMakeData));
                    if (makeData != null)
                    {
                        string responsibleClient = makeData.ResponsibleClient;
                        if (DnnModule.EqualWithInvariantCulture("RSE", responsibleClient))
                        {
                            var block = (IBlock)IecplUtilities.GetIECPLObject(coreObject);
                            if (block != null && ((IIECPLObject)block).IsKnowHowProtected)
                            {
                                isPrintable = false;
                            }
                        }
                    }
                }
            }
            else if (DnnModule.EqualWithInvariantCulture("CodeBlockData", typeName))
            {
                // A code block with RSE as responsible client is withheld from printing regardless
                // of its protection state.
                if (coreObject != null)
                {
                    var makeData = (IMakeData)coreObject.GetAttributeSet(typeof(IMakeData));
                    if (makeData != null)
                    {
                        string responsibleClient = makeData.ResponsibleClient;
                        if (DnnModule.EqualWithInvariantCulture("RSE", responsibleClient))
                        {
                            isPrintable = false;
                        }
                    }
                }
            }
        }
        return isPrintable;
    }

    /// <summary>
    /// Init Service
    /// </summary>
    /// <param name="serviceProvider">Service Provider</param>
    public void Init(IServiceProvider serviceProvider)
    {
        // Throws on a null provider before anything is stored. The four services are fetched once
        // here and may be null if the provider lacks them; m_TypePropertyService and
        // m_HwcnMetaService are null-checked where used. m_BlockService feeds the RSE block lookup
        // in SetKnowHowProtection, while the other lookups go through the lazily resolved
        // BlockService property.
        m_ServiceProvider = serviceProvider ?? throw new ArgumentNullException("serviceProvider");
        m_BlockService = (IBlockService)serviceProvider.GetService(typeof(IBlockService));
        m_KnowHowService = (IKnowHowProtectionService)serviceProvider.GetService(typeof(IKnowHowProtectionService));
        m_TypePropertyService = (ITypePropertyService)serviceProvider.GetService(typeof(ITypePropertyService));
        m_HwcnMetaService = (IHwcnMetaService)serviceProvider.GetService(typeof(IHwcnMetaService));
    }

    /// <summary>
    /// Validates the block Name.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="settingsProxy">Proxy for RSE settings persistency.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockName">Name of the block.</param>
    /// <param name="maxBlockNameLength">Maximum length of the block name.</param>
    /// <param name="rseBlockClassType">Type of the rse block class.</param>
    /// <param name="dbType">Type of the db.</param>
    /// <param name="errorInfo">Information describing the error.</param>
    /// <returns>true if it succeeds, false if it fails.</returns>
    public bool ValidateBlockName(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuCoreObject,
                                  string blockName, int maxBlockNameLength, RseBlockClassType rseBlockClassType, DBType dbType, out ErrorInfo errorInfo)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        // errorInfo starts as NoError with an empty description, and each later stage runs only
        // while the state is still NoError, so an earlier failure keeps its message.
        errorInfo = new ErrorInfo
        {
            ErrorState = ErrorState.NoError,
            ErrorDescription = string.Empty
        };

        // A null or empty name fails here; CheckBlockName is then skipped, which matters because
        // it throws on a null name.
        if (blockName == null || blockName.Length == 0)
        {
            if (errorInfo != null)
            {
                errorInfo.ErrorDescription = new MultiLanguageString(
                    "GeneralError_EmptyBlockNameNotValid",
                    Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                    General.ResourceManager.BaseName).ToString(CultureInfo.InvariantCulture);

                errorInfo.ErrorState = ErrorState.Error;
            }
        }

        if (errorInfo is { ErrorState: ErrorState.NoError })
        {
            // Length and double-quote checks; CheckBlockName overwrites both state and
            // description, with NoError when the name passes.
            CheckBlockName(blockName, maxBlockNameLength, errorInfo);
        }

        if (errorInfo is { ErrorState: ErrorState.NoError })
        {
            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = string.Empty;

            string messageId;
            // Looks the name up in the project and against the names stored in the settings for
            // the other RSE slots; see IsBlockNameUsable for how Reusable, CreateNew and NotUsable
            // are decided.
            ValueUsable valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, rseBlockClassType, dbType,
                                                      blockName, out messageId);
            if (valUsable == ValueUsable.NotUsable)
            {
                // messageId names a resource string chosen by IsBlockNameUsable; the block name is
                // passed as its format argument, so the message can quote the clashing name.
                errorInfo.ErrorDescription = new MultiLanguageString(messageId,
                                                                     Path.GetFileNameWithoutExtension(typeof(RseBlockService).Assembly.CodeBase),
                                                                     General.ResourceManager.BaseName, blockName).ToString(CultureInfo.InvariantCulture);
                errorInfo.ErrorState = ErrorState.Error;
            }

            if (valUsable == ValueUsable.NotUsable && errorInfo is { ErrorState: ErrorState.NoError })
            {
                errorInfo.ErrorDescription = new MultiLanguageString("GeneralError_BlockNameIsUsed",
                    Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase), General.ResourceManager.BaseName).ToString(CultureInfo.InvariantCulture);
                errorInfo.ErrorState = ErrorState.Error;
            }
        }

        // Returns true for NoError and any other non-error state; only ErrorState.Error yields
        // false.
        return errorInfo is not { ErrorState: ErrorState.Error };
    }

    /// <summary>
    /// Validates the block number.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="settingsProxy">Proxy for RSE settings persistency.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="rseBlockClassType">Type of the rse block class.</param>
    /// <param name="dbType">Type of the db.</param>
    /// <param name="errorInfo">Information describing the error.</param>
    /// <returns>true if it succeeds, false if it fails.</returns>
    public bool ValidateBlockNumber(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuCoreObject,
                                    int blockNumber, RseBlockClassType rseBlockClassType, DBType dbType, out ErrorInfo errorInfo)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        int iMinBlockNumber;
        int iMaxBlockNumber;
        // The allowed range comes from the controller type's property for DB, FB or FC, falling
        // back to 1..2047 when the property or the service is missing.
        GetMinMaxBlockNumber(cpuCoreObject, rseBlockClassType, out iMinBlockNumber, out iMaxBlockNumber);

        // Pure range check first: -1 is treated as an empty entry, and anything outside the
        // inclusive range fails, e.g. 3000 with range 1..2047 gives the out-of-range text with 1
        // and 2047 filled in. Only a number inside the range goes on to the project lookup.
        bool returnValue = CheckBlockNumber(settingsProxy, blockNumber, iMinBlockNumber, iMaxBlockNumber, out errorInfo);
        if (returnValue)
        {
            string messageId;
            // Checks whether a block already sits at this number in the project and whether
            // another RSE slot in the settings uses the same number.
            ValueUsable valUsable = IsBlockNumberUsable(rseIecplFacade, settingsProxy, cpuCoreObject, rseBlockClassType, dbType,
                                                        blockNumber, out messageId);

            if (valUsable == ValueUsable.NotUsable)
            {
                returnValue = false;
                if (errorInfo != null)
                {
                    // The resource text for messageId is formatted with the block number, so the
                    // message can name it.
                    errorInfo.ErrorDescription = new MultiLanguageString(messageId,
                                                                         Path.GetFileNameWithoutExtension(typeof(RseBlockService).Assembly.CodeBase),
                                                                         General.ResourceManager.BaseName, blockNumber).ToString(CultureInfo.InvariantCulture);
                    if (errorInfo != null)
                    {
                        errorInfo.ErrorState = ErrorState.Error;
                    }
                }
            }
            else
            {
                // A usable number still returns ErrorState.Information, with iMinBlockNumber and
                // iMaxBlockNumber formatted into the ValidateInformation_ValueRange text taken
                // from the RseBusinessLogic assembly, so callers can show the allowed range; the
                // return value stays true. Other ValueUsable values leave errorInfo as
                // CheckBlockNumber set it.
                switch (valUsable)
                {
                    case ValueUsable.Usable:
                    case ValueUsable.CreateNew:
                    case ValueUsable.Reusable:
                        var rangemessageId = new MultiLanguageString("ValidateInformation_ValueRange",
                            Path.GetFileNameWithoutExtension(
                                typeof(RseBusinessLogic).Assembly.CodeBase),
                            General.ResourceManager.BaseName).ToString(CultureInfo.InvariantCulture);
                        if (errorInfo != null)
                        {
                            errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture,
                                                                       rangemessageId,
                                                                       iMinBlockNumber,
                                                                       iMaxBlockNumber);
                        }
                        if (errorInfo != null)
                        {
                            errorInfo.ErrorState = ErrorState.Information;
                            returnValue = true;
                        }
                        break;
                }
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Gets minimum and maximum block number using the configured environment.
    /// </summary>
    /// <param name="cpuCoreObject"></param>
    /// <param name="rseBlockClassType"></param>
    /// <param name="iMinBlockNumber"></param>
    /// <param name="iMaxBlockNumber"></param>
    private void GetMinMaxBlockNumber(IRSECoreObject cpuCoreObject, RseBlockClassType rseBlockClassType, out int iMinBlockNumber, out int iMaxBlockNumber)
    {
        string sProperty;
        // Each block class has its own range property on the controller type; any other class,
        // such as OB, passes an empty property name to the lookup.
        if (rseBlockClassType == RseBlockClassType.DB)
            sProperty = "IecplDBNumbers";
        else if (rseBlockClassType == RseBlockClassType.FB)
            sProperty = "IecplFBNumbers";
        else if (rseBlockClassType == RseBlockClassType.FC)
            sProperty = "IecplFCNumbers";
        else
            sProperty = "";

        IConfigBaseData attributeSet = null;
        if (cpuCoreObject != null)
        {
            // The controller's configuration attributes give its configured type name and version,
            // which GetConfigObjectType resolves to the type info the property lookup needs.
            attributeSet = (IConfigBaseData)((ICoreObject)cpuCoreObject.TheObject).GetAttributeSet(typeof(IConfigBaseData));
        }
        IConfigObjectTypeInfo configObjectTypeInfo = GetConfigObjectType(attributeSet);

        // Without the type property service, or when TryGetProperty finds no range for this type,
        // the range falls back to 1..2047.
        if (m_TypePropertyService != null)
        {
            if (m_TypePropertyService.TryGetProperty<IRangeEntry<int>>(configObjectTypeInfo, sProperty, out IRangeEntry<int> rangeEntry))
            {
                iMinBlockNumber = rangeEntry.MinValue;
                iMaxBlockNumber = rangeEntry.MaxValue;
            }
            else
            {
                iMinBlockNumber = 1;
                iMaxBlockNumber = 2047;
            }
        }
        else
        {
            iMinBlockNumber = 1;
            iMaxBlockNumber = 2047;
        }
    }

    private IConfigObjectTypeInfo GetConfigObjectType(IConfigBaseData attributeSet)
    {
        IConfigObjectTypeInfo ret;
        if (attributeSet is not null && m_HwcnMetaService is not null)
        {
            // The version string is parsed by NameVersion and copied part by part into a
            // DlcVersion, the form the meta service expects.
            var vCurrentVersion = NameVersion.CreateVersionFromString(attributeSet.ConfigObjectTypeVersion);
            var vTypeVersion = new DlcVersion(vCurrentVersion.Major,
                                              vCurrentVersion.Minor,
                                              vCurrentVersion.Build,
                                              vCurrentVersion.Revision);
            ret = m_HwcnMetaService.GetConfigObjectTypeInfo(attributeSet.ConfigObjectTypeName, vTypeVersion);
            if (ret is null)
            {
                vTypeVersion = new DlcVersion(vCurrentVersion.Major, vCurrentVersion.Minor, vCurrentVersion.Build, -1);
                ret = m_HwcnMetaService.GetConfigObjectTypeInfo(attributeSet.ConfigObjectTypeName, vTypeVersion);
                if (ret is null)
                {
                    vTypeVersion = new DlcVersion(vCurrentVersion.Major, vCurrentVersion.Minor, -1, -1);
                    ret = m_HwcnMetaService.GetConfigObjectTypeInfo(attributeSet.ConfigObjectTypeName, vTypeVersion);
                    if (ret is null)
                    {
                        vTypeVersion = new DlcVersion(vCurrentVersion.Major, -1, -1, -1);
                        ret = m_HwcnMetaService.GetConfigObjectTypeInfo(attributeSet.ConfigObjectTypeName, vTypeVersion);
                        if (ret is null)
                        {
                            vTypeVersion = new DlcVersion(-1, -1, -1, -1);
                            ret = m_HwcnMetaService.GetConfigObjectTypeInfo(attributeSet.ConfigObjectTypeName, vTypeVersion);
                        }
                    }
                }
            }
        }
        else
        {
            ret = null;
        }

        return ret;
    }

    /// <summary>
    /// Validates the numbers and names of all RSE blocks.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="rseSection">The section whose block is not usable.</param>
    /// <returns>true if all blocks are usable, false otherwise.</returns>
    public bool ValidateRseBlockNumbersAndNames(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuCoreObject, out RseSection rseSection)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }
        if (settingsProxy == null)
        {
            throw new ArgumentNullException("settingsProxy");
        }
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        // valUsable starts as Usable so that, with the diagnostic status DB disabled, the block
        // checks below still run.
        rseSection = RseSection.None;
        ValueUsable valUsable = ValueUsable.Usable;
        string messageId;

        // The diagnostic status DB is checked first and only when enabled, name before number; a
        // failure there skips every other block and reports RseSection.DiagnosticStatusDB.
        if (settingsProxy.UseDiagnosticStatusDB)
        {
            valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.DiagnosticStatusDB,
                                          settingsProxy.DiagnosticStatusDBName, out messageId);
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNumberUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.DiagnosticStatusDB,
                                                settingsProxy.DiagnosticStatusDBNumber, out messageId);
            }
        }

        if (valUsable == ValueUsable.NotUsable)
        {
            rseSection = RseSection.DiagnosticStatusDB;
        }
        else
        {
            // Fixed order: FB name, FB number, FC name, FC number, DB name, DB number, global DB
            // name, global DB number. Each check runs only while no earlier one returned
            // NotUsable, so the first failure ends the chain and sets RseSection.Blocks. The
            // message ids are discarded; only the section reaches the caller.
            valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.FB, DBType.None, settingsProxy.FBBlockName, out messageId);
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNumberUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.FB, DBType.None, settingsProxy.FBBlockNumber, out messageId);
            }
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.FC, DBType.None, settingsProxy.FCBlockName, out messageId);
            }
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNumberUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.FC, DBType.None, settingsProxy.FCBlockNumber, out messageId);
            }
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.DB, settingsProxy.DBBlockName, out messageId);
            }
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNumberUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.DB, settingsProxy.DBBlockNumber, out messageId);
            }
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.GlobalDB, settingsProxy.GlobalDBBlockName, out messageId);
            }
            if (valUsable != ValueUsable.NotUsable)
            {
                valUsable = IsBlockNumberUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.GlobalDB, settingsProxy.GlobalDBBlockNumber, out messageId);
            }
            if (valUsable == ValueUsable.NotUsable)
            {
                rseSection = RseSection.Blocks;
            }
        }

        // Reusable and CreateNew count as success along with Usable.
        return valUsable != ValueUsable.NotUsable;
    }

    /// <summary>
    /// Check if one or more RSE blocks are modified outside of the RSE project.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="plcCoreObject"></param>
    /// <param name="rseSettings"></param>
    /// <returns>true if a block was modified</returns>
    public bool CheckIfBlocksAreModified(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettings)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        if (rseSettings == null)
        {
            throw new ArgumentNullException("rseSettings");
        }

        // Blocks are checked in the order FB, FC, DB, global DB, diagnostic status DB, and each
        // later check runs only while nothing has been found, so the remaining lookups are skipped
        // once a change is known.
        bool isStatusModified = false;
        // With isSFM true a block found by number must be in RSE language or carry RSE header
        // data, else GetCodeBlock scans for one. A missing block counts as modified, as does a
        // modified stamp that differs from the one SetTimestampsInSettings stored, or a name that
        // is empty or differs from the configured one.
        IBlock fbBlock = GetFBBlock(rseIecplFacade, plcCoreObject, rseSettings.FBBlockNumber, true);
        IsBlockModified(fbBlock, rseSettings.FBBlockName, rseSettings.TimeStampOfLastFB, ref isStatusModified);

        if (!isStatusModified)
        {
            IBlock fcBlock = GetFCBlock(rseIecplFacade, plcCoreObject, rseSettings.FCBlockNumber, true);
            IsBlockModified(fcBlock, rseSettings.FCBlockName, rseSettings.TimeStampOfLastFC, ref isStatusModified);
        }

        if (!isStatusModified)
        {
            // GetDBBlock only returns a know-how protected DB with the DB49 header markers;
            // anything else comes back null and counts as modified through CheckIfBlockIsModified.
            IBlock dbBlock = GetDBBlock(rseIecplFacade, plcCoreObject, rseSettings.DBBlockNumber);
            IsBlockModified(dbBlock, rseSettings.DBBlockName, rseSettings.TimeStampOfLastDB, ref isStatusModified);
        }

        if (!isStatusModified)
        {
            // The global DB is compared by name through the name-only overload; its time stamp is
            // matched against every stored global DB stamp in the loop below.
            IBlock globalDbBlock = GetGlobalDBBlock(rseIecplFacade, plcCoreObject, rseSettings.GlobalDBBlockNumber, rseSettings.GlobalDBBlockName, true);
            IsBlockModified(globalDbBlock, rseSettings.GlobalDBBlockName, ref isStatusModified);
            // The flag turns true as soon as one stored stamp equals the block's modified stamp;
            // the status counts as modified when no stamp matches, which includes an empty stamp
            // list or a missing block, since CheckIfBlockIsModified returns true for null.
            // Example: stored stamps t1 and t2 with block stamp t2 give a match and no change;
            // block stamp t3 matches neither and sets the status.
            bool isGlobalDBModified = false;
            foreach (DateTime lastOne in rseSettings.TimeStampsOfLastGlobalDBs)
            {
                isGlobalDBModified |= !CheckIfBlockIsModified(globalDbBlock, lastOne);
            }
            isStatusModified |= !isGlobalDBModified;
        }

        if (!isStatusModified)
        {
            // See IsWebBlockModified for how the presence and name of this DB are judged against
            // the UseDiagnosticStatusDB setting.
            IBlock webDbBlock = GetWebDBBlock(rseIecplFacade, plcCoreObject);
            IsWebBlockModified(webDbBlock, rseSettings.UseDiagnosticStatusDB, rseSettings.DiagnosticStatusDBName, ref isStatusModified);
        }

        return isStatusModified;
    }

    /// <summary>
    /// Determines whether [is web block modified] [the specified webDB block].
    /// </summary>
    /// <param name="webDbBlock">The WEB DB block.</param>
    /// <param name="useDiagnosticStatusDb"></param>
    /// <param name="diagnosticStatusDbName"></param>
    /// <param name="isModified">Set to true if the block is modified.</param>
    private void IsWebBlockModified(IBlock webDbBlock, bool useDiagnosticStatusDb, string diagnosticStatusDbName, ref bool isModified)
    {
        // When the diagnostic status DB is in use, a missing block, an empty name or a name other
        // than the configured one counts as modified; when it is not in use, any existing one
        // counts as modified. The flag is only ever set, never cleared.
        if (useDiagnosticStatusDb)
        {
            if (webDbBlock == null)
            {
                isModified = true;
                return;
            }
            string name = webDbBlock.Name;
            if (string.IsNullOrEmpty(name))
            {
                isModified = true;
                return;
            }

            isModified |= (name != diagnosticStatusDbName);
        }
        else
        {
            isModified |= (webDbBlock != null);
        }
    }

    /// <summary>
    /// Name-only check: a missing block leaves the flag as it was, while an empty or different name
    /// sets it. The flag is never cleared, so the caller's earlier result survives.
    /// </summary>
    private void IsBlockModified(IBlock block, string blockName, ref bool isModified)
    {
        if (block != null)
        {
            string name = block.Name;
            if (string.IsNullOrEmpty(name))
            {
                isModified = true;
                return;
            }
            if (name != blockName)
            {
                isModified |= true;
            }
        }
    }

    /// <summary>
    /// Like the name-only overload, but first ORs in the time stamp check, so here a missing block
    /// does set the flag.
    /// </summary>
    private void IsBlockModified(IBlock block, string blockName, DateTime timeStampOfLastBlock, ref bool isModified)
    {
        isModified |= CheckIfBlockIsModified(block, timeStampOfLastBlock);
        if (block != null)
        {
            string name = block.Name;
            if (string.IsNullOrEmpty(name))
            {
                isModified = true;
                return;
            }
            if (name != blockName)
            {
                isModified |= true;
            }
        }
    }

    /// <summary>
    /// Check if all blocks of RSE are deleted.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="plcCoreObject"></param>
    /// <param name="rseSettings"></param>
    /// <returns>complete RSE was deleted</returns>
    public bool CheckIfBlocksAreDeleted(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettings)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        if (rseSettings == null)
        {
            throw new ArgumentNullException("rseSettings");
        }

        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }
        // Bitwise OR of one presence bit per block; all five lookups run because | does not
        // short-circuit. The result is true only when none of FB, FC, DB, global DB and diagnostic
        // status DB is found, e.g. a remaining FC alone makes it false.
        int result = 0;
        result |= ((GetFBBlock(rseIecplFacade, plcCoreObject, rseSettings.FBBlockNumber, true) != null) ? 1 : 0)
            | ((GetFCBlock(rseIecplFacade, plcCoreObject, rseSettings.FCBlockNumber, true) != null) ? 1 : 0)
            | ((GetDBBlock(rseIecplFacade, plcCoreObject, rseSettings.DBBlockNumber) != null) ? 1 : 0)
            | ((GetGlobalDBBlock(rseIecplFacade, plcCoreObject, rseSettings.GlobalDBBlockNumber, rseSettings.GlobalDBBlockName, true) != null) ? 1 : 0)
            | ((GetWebDBBlock(rseIecplFacade, plcCoreObject) != null) ? 1 : 0);
        return result == 0;
    }

#pragma warning disable 0618
    /// <summary>
    /// Updates the block data.
    /// </summary>
    /// <param name="instanceData">Object containing the RSE run-time data.</param>
    /// <param name="globalDBs">The global DB's.</param>
    /// <param name="ob85Name"></param>
    /// <param name="usedSharedDBNumbers"></param>
    /// <param name="rseSettingsproxy">Object to read the properties from RSE settings object. </param>
    /// <returns>true if it succeeds, false if it fails.</returns>
    public bool UpdateBlockData(IRseInstanceData instanceData, List<IDataBlock> globalDBs, string ob85Name, List<int> usedSharedDBNumbers, IRseSettingsProxy rseSettingsproxy)
    {
        if (instanceData == null)
        {
            throw new ArgumentNullException("instanceData");
        }

        // instanceData serves as the IECPL facade and as the source of both the settings and the
        // controller object.
        IRSEIecplFacade rseIecplFacade = instanceData;
        IRseSettingsProxy rseSettings = instanceData.SettingsProxy;
        IRSECoreObject cpuCoreObject = instanceData.CpuCoreObject;

        // IsRSEKnowHowProtected returns true, so each rename below goes through
        // SetBlockNameLanguageAndSubtype, which also sets the language and the subtype string for
        // the block kind.
        bool rseKHP = IsRSEKnowHowProtected();

        // Lookups use the configured numbers; the PROFIBUS and PROFINET DBs are looked up only
        // when their settings flags are set, otherwise they stay null and are skipped below.
        ICodeBlock fbBlock = GetFBBlock(rseIecplFacade, cpuCoreObject, rseSettings.FBBlockNumber, true);
        ICodeBlock fcBlock = GetFCBlock(rseIecplFacade, cpuCoreObject, rseSettings.FCBlockNumber, true);
        IDataBlock dbBlock = GetDBBlock(rseIecplFacade, cpuCoreObject, rseSettings.DBBlockNumber);
        IDataBlock profibusDbBlock = rseSettings.ProfibusDPDB ? GetDBBlock(rseIecplFacade, cpuCoreObject, rseSettings.PBBlockNumber) : null;
        IDataBlock profinetDbBlock = rseSettings.ProfiNetIODB ? GetDBBlock(rseIecplFacade, cpuCoreObject, rseSettings.PNBlockNumber) : null;
        IDataBlock diagnosticStatusDBBlock;
        // The diagnostic status DB is brought up to date (number, sub-component size, recompile,
        // subtype) before it is renamed further down.
        if (rseSettings.UseDiagnosticStatusDB)
        {
            diagnosticStatusDBBlock = GetWebDBBlock(rseIecplFacade, cpuCoreObject);
            UpdateDiagnosticStatusDb(diagnosticStatusDBBlock, rseSettings);
        }
        else
        {
            diagnosticStatusDBBlock = null;
        }

        if (fbBlock != null)
        {
            if (rseKHP)
            {
                // The FB gets language RSE and subtype FB; the FC and DB that follow get FC and
                // DB.RSE49 in the same way.
                SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)fbBlock).CoreObject),
                    rseSettings.FBBlockName, ProgrammingLanguage.RSE, "FB");
            }
            else
            {
                fbBlock.SetEntityName(rseSettings.FBBlockName);
                fbBlock.CompileMake();
            }
            _ = fbBlock.CurrentChangeState;
        }
        if (fcBlock != null)
        {
            if (rseKHP)
            {
                SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)fcBlock).CoreObject),
                    rseSettings.FCBlockName, ProgrammingLanguage.RSE, "FC");
            }
            else
            {
                fcBlock.SetEntityName(rseSettings.FCBlockName);
                fcBlock.CompileMake();
            }
            _ = fcBlock.CurrentChangeState;

        }
        if (dbBlock != null)
        {
            if (rseKHP)
            {
                SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)dbBlock).CoreObject),
                    rseSettings.DBBlockName, ProgrammingLanguage.RSE, "DB.RSE49");
            }
            else
            {
                dbBlock.SetEntityName(rseSettings.DBBlockName);
                dbBlock.CompileMake();
            }
            _ = dbBlock.CurrentChangeState;

        }
        // Each global DB gets a distinct name. Starting from the first usable name of the series
        // Base, Base_1, Base_2 from SearchFreeGlobalDbName, the suffix grows while the name was
        // already handed out in this call or the project reports it NotUsable. Example with base
        // GDB and two DBs: the first gets GDB; for the second the search again yields GDB, which
        // is in usedGlobalDbNames, so it becomes GDB_1.
        if (globalDBs != null && globalDBs.Count > 0)
        {
            List<string> usedGlobalDbNames = new List<string>(globalDBs.Count);
            foreach (IDataBlock globalDB in globalDBs)
            {
                string newDBName = SearchFreeGlobalDbName(instanceData, instanceData.CpuCoreObject, rseSettings);
                int iNameIndex = 0;
                while (usedGlobalDbNames.Contains(newDBName) ||
                       IsBlockNameUsable(instanceData, rseSettings, instanceData.CpuCoreObject, RseBlockClassType.DB, DBType.GlobalDB, newDBName, out _) == ValueUsable.NotUsable)
                {
                    iNameIndex++;
                    newDBName = rseSettings.GlobalDBBlockName + "_" + iNameIndex.ToString(CultureInfo.InvariantCulture);
                }
                usedGlobalDbNames.Add(newDBName);
                if (rseKHP)
                {
                    // Global DBs get language RSE and subtype DB.RSE5X.
                    SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)globalDB).CoreObject),
                        newDBName, ProgrammingLanguage.RSE, "DB.RSE5X");
                }
                else
                {
                    globalDB.SetEntityName(newDBName);
                    globalDB.CompileMake();
                }
                _ = globalDB.CurrentChangeState;
            }
        }

        if (profibusDbBlock != null)
        {
            if (rseKHP)
            {
                // The PROFIBUS, PROFINET and diagnostic status DBs keep language KOP and get
                // subtypes DB.RSE125, DB.RSE126 and DB.RSE127.
                SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)profibusDbBlock).CoreObject),
                    rseSettings.PBBlockName, ProgrammingLanguage.KOP, "DB.RSE125");
            }
            else
            {
                profibusDbBlock.SetEntityName(rseSettings.PBBlockName);
                profibusDbBlock.CompileMake();
            }
            _ = profibusDbBlock.CurrentChangeState;
        }
        if (profinetDbBlock != null)
        {
            if (rseKHP)
            {
                SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)profinetDbBlock).CoreObject),
                    rseSettings.PNBlockName, ProgrammingLanguage.KOP, "DB.RSE126");
            }
            else
            {
                profinetDbBlock.SetEntityName(rseSettings.PNBlockName);
                profinetDbBlock.CompileMake();
            }
            _ = profinetDbBlock.CurrentChangeState;

        }
        if (diagnosticStatusDBBlock != null)
        {
            if (rseKHP)
            {
                SetBlockNameLanguageAndSubtype(rseIecplFacade, new RSECoreObject(((IBusinessLogicObject)diagnosticStatusDBBlock).CoreObject),
                    rseSettings.DiagnosticStatusDBName, ProgrammingLanguage.KOP, "DB.RSE127");
            }
            else
            {
                diagnosticStatusDBBlock.SetEntityName(rseSettings.DiagnosticStatusDBName);
                diagnosticStatusDBBlock.CompileMake();
            }
            _ = diagnosticStatusDBBlock.CurrentChangeState;
        }

        // Buildup OB85 name and folder to generate.
        SetNameOfAndFolderForOB85(instanceData, ob85Name, cpuCoreObject);

        // Stores the new modified stamps after all renames and compiles, so
        // CheckIfBlocksAreModified later compares against this final state; missing blocks are
        // stored as DateTime.MinValue.
        SetTimestampsInSettings(rseSettings, fbBlock, fcBlock, dbBlock, globalDBs, profibusDbBlock, profinetDbBlock);

        // True only when FB, FC and DB were found and at least one global DB was passed; the
        // PROFIBUS, PROFINET and diagnostic DBs do not affect the result.
        return fbBlock != null && dbBlock != null && fcBlock != null && globalDBs != null && globalDBs.Count > 0;
    }

    /// <summary>
    /// Updates the number and the sub component size of the diagnostic status DB. If something has changed,
    /// the DB is compiled again. Afterwards the subtype of the DB is set.
    /// </summary>
    /// <param name="diagnosticStatusDb">The diagnostic status database.</param>
    /// <param name="settingsProxy">The settings proxy.</param>
    private void UpdateDiagnosticStatusDb(IDataBlock diagnosticStatusDb, IRseSettingsProxy settingsProxy)
    {
        // hasModified collects three reasons to recompile: a change state other than Latest, a
        // block number that differs from the settings, and a sub-component array size that
        // differs.
        bool hasModified = false;

        if (diagnosticStatusDb != null)
        {
            if (diagnosticStatusDb.CurrentChangeState != ChangeState.Latest)
            {
                hasModified = true;
            }

            ICoreObject coreObject = ((IBusinessLogicObject)diagnosticStatusDb).CoreObject;

            if (coreObject != null)
            {
                var attributeSet = coreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                if (attributeSet != null)
                {
                    //Name is set by the calling function. Only number is set here.
                    var gbt = (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
                    if (gbt is not null)
                    {
                        // Only the number is written here; the name is set by the caller.
                        if (gbt.Number != settingsProxy.DiagnosticStatusDBNumber)
                        {
                            gbt.Number = settingsProxy.DiagnosticStatusDBNumber;
                            hasModified = true;
                        }
                    }

                    // GetDB127SubComponentSize reads the current upper bound from the block text
                    // (-1 when not found), and SetDB127SubComponentSize rewrites the array type in
                    // the interface; it returns false when the member is absent, which then adds
                    // nothing to hasModified.
                    int iDB127SubComponentSize = settingsProxy.DB127SubComponentSize;
                    if (GetDB127SubComponentSize(diagnosticStatusDb) != iDB127SubComponentSize)
                    {
                        hasModified |= SetDB127SubComponentSize(diagnosticStatusDb, iDB127SubComponentSize);
                    }

                    // Before compiling, the subtype is stepped to INVISIBLE and then to DB; the
                    // check after the compile sets DB.RSE127 again, so whenever the attribute set
                    // exists the block leaves this method with that subtype.
                    if (hasModified)
                    {
                        attributeSet.Subtype = "INVISIBLE";
                        attributeSet.Subtype = "DB";
                        diagnosticStatusDb.CompileMake();
                    }

                    if (!DnnModule.EqualWithInvariantCulture("DB.RSE127", attributeSet.Subtype))
                    {
                        attributeSet.Subtype = "DB.RSE127";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the static section for the SubComponent struct and retypes its U_SubComponentFault
    /// child to a byte array of the requested length, e.g. 16 gives Array[1..16] of Byte. Returns
    /// true when that member was found and retyped, false if the block is null or the member is
    /// missing.
    /// </summary>
    private static bool SetDB127SubComponentSize(IDataBlock diagnosticStatusDb, int iDB127SubComponentSize)
    {
        IBlock diagnosticStatusDbBlock = diagnosticStatusDb;
        bool bRC = false;
        if (diagnosticStatusDbBlock != null)
        {
            IMemberContainer staticVariables = MemberViewUtils.GetBlockInterfaceSection(diagnosticStatusDbBlock, Section.Static);
            foreach (IMember member in staticVariables)
            {
                string name = member.Name;
                if (DnnModule.EqualWithInvariantCulture("SubComponent", name))
                {
                    foreach (IMember member1 in ((IMemberContainer)member).Children)
                    {
                        string name2 = member1.Name;
                        if (DnnModule.EqualWithInvariantCulture("U_SubComponentFault", name2))
                        {
                            var s = iDB127SubComponentSize.ToString(CultureInfo.InvariantCulture);
                            member1.TypeName = "Array[1.." + s + "] of Byte";
                            bRC = true;
                        }
                    }
                }
            }
        }
        return bRC;
    }

    /// <summary>
    /// Reads the upper bound of the U_SubComponentFault array from the block's source text. Three
    /// declaration forms are tried in order, with S7_HMI_Visible, without attributes and with
    /// ExternalVisible, and the first found decides. Returns -1 when the text is empty, no form
    /// matches, or the number cannot be parsed, because format and overflow errors are caught here.
    /// </summary>
    private static int GetDB127SubComponentSize(IDataBlock diagnosticStatusDb)
    {
        int iReturn = -1;
        try
        {
            string syntacticalText = diagnosticStatusDb?.SyntacticalText;
            if (!string.IsNullOrEmpty(syntacticalText))
            {
                const string sSearch = "U_SubComponentFault { S7_HMI_Visible := 'False'} : Array[1..";
                int iPos = syntacticalText.IndexOf(sSearch, StringComparison.InvariantCulture);
                if (iPos >= 0)
                {
                    // iPos is moved past the search text so it points at the first digit of the
                    // upper bound.
                    iPos += ("U_SubComponentFault { S7_HMI_Visible := 'False'} : Array[1..").Length;
                    iReturn = GetDB127SubComponentSize(iPos, syntacticalText);
                }
                else
                {
                    const string sSearch1 = "U_SubComponentFault : Array[1..";
                    iPos = syntacticalText.IndexOf(sSearch1, StringComparison.InvariantCulture);
                    if (iPos >= 0)
                    {
                        iPos += ("U_SubComponentFault : Array[1..").Length;
                        iReturn = GetDB127SubComponentSize(iPos, syntacticalText);
                    }
                    else
                    {
                        const string sSearch2 = "U_SubComponentFault { ExternalVisible := 'False'} : Array[1..";
                        iPos = syntacticalText.IndexOf(sSearch2, StringComparison.InvariantCulture);
                        if (iPos >= 0)
                        {
                            iPos += ("U_SubComponentFault { ExternalVisible := 'False'} : Array[1..").Length;
                            iReturn = GetDB127SubComponentSize(iPos, syntacticalText);
                        }
                    }
                }
            }
        }
        catch (ArgumentNullException) { }
        catch (FormatException) { }
        catch (OverflowException) { }
        return iReturn;
    }

    /// <summary>
    /// True when the source text declares Static_1 as an array; DeleteKnowhowRseBlocks uses this to
    /// choose between deleting all RSE blocks and deleting only FC and FB.
    /// </summary>
    private bool HasDb127StaticNames(IDataBlock diagnosticStatusDb)
    {
        bool rc = false;
        var st = diagnosticStatusDb is not null ? diagnosticStatusDb.SyntacticalText : null;
        if (!string.IsNullOrEmpty(st) && st.IndexOf("Static_1 : Array", StringComparison.InvariantCulture) >= 0)
        {
            rc = true;
        }
        return rc;
    }

    /// <summary>
    /// Parses the digits between iPos and the next ']' inside a ten-character window. Example: text
    /// continuing with 250] of Byte gives the window 250] of By, ']' at index 3, so 250 is parsed.
    /// A ']' at index 0 or none in the window gives -1; non-numeric text makes int.Parse throw,
    /// which the caller catches.
    /// </summary>
    private static int GetDB127SubComponentSize(int iPos, string syntacticalText)
    {
        int iReturn = -1;

        string sLine = syntacticalText.Substring(iPos, 10);
        if (!string.IsNullOrEmpty(sLine))
        {
            iPos = sLine.IndexOf(']');
            if (iPos > 0)
            {
                string sNumber = sLine.Substring(0, iPos);
                if (!string.IsNullOrEmpty(sNumber))
                {
                    iReturn = int.Parse(sNumber, CultureInfo.InvariantCulture);
                }
            }
        }
        return iReturn;
    }

    /// <summary>
    /// Determines whether the specified block is DB 127.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>True, if the specified block is DB 127; otherwise false.</returns>
    private static bool IsDB127(IDataBlock block)
    {
        // Identifies a diagnostic status DB by its source text alone: it counts when the
        // U_SubComponentFault array declaration appears in its S7_HMI_Visible or ExternalVisible
        // form. GetWebDBBlock uses this for blocks that lack the DB.RSE127 subtype.
        string syntacticalText;
        bool returnValue = false;
        if (block != null)
        {
            syntacticalText = block.SyntacticalText;

            if (!string.IsNullOrEmpty(syntacticalText))
            {
                if (syntacticalText.IndexOf("U_SubComponentFault { S7_HMI_Visible := 'False'} : Array[1..", StringComparison.InvariantCulture) >= 0)
                {
                    returnValue = true;
                }
                else if (
                    syntacticalText.IndexOf("U_SubComponentFault { ExternalVisible := 'False'} : Array[1", StringComparison.InvariantCulture) >= 0)
                {
                    returnValue = true;
                }
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Renames a generated block and marks RSE as its make responsibility. All edits run while the
    /// block's time stamps are locked via LockoutChanges. Returns false, changing nothing, when the
    /// facade yields no business logic block or the block has no time stamps; true once the edits
    /// are done.
    /// </summary>
    private bool SetBlockNameLanguageAndSubtype(IRSEIecplFacade rseIecplFacade, IRSECoreObject generatedBlock,
                                                string sBlockName, ProgrammingLanguage programmingLanguage, string subType)
    {
        bool returnValue = false;
        IBlock generatedIecplBlBlock = (IBlock)(rseIecplFacade?.GetBusinessLogicBlock((ICoreObject)(generatedBlock.TheObject)));
        if (generatedIecplBlBlock != null)
        {
            IIECPLTimeStamps timeStamp = GetIECPLTimeStamp(generatedBlock);
            if (timeStamp != null)
            {
                using (timeStamp.LockoutChanges())
                {
                    var blObject = rseIecplFacade.GetIecplBlObject(generatedBlock);
                    if (blObject is not null)
                        blObject.BuildInfo.MakeResponsibility = "RSE";

                    generatedIecplBlBlock.SetEntityName(sBlockName);

                    // Language and core attributes are written for RSE-language targets and for
                    // any subtype starting with DB.RSE, e.g. a KOP block with DB.RSE127 gets that
                    // subtype, version V1.0 and its password attribute written here and then the
                    // KOP language once more below. A KOP block with another subtype only has its
                    // language set.
                    if (programmingLanguage == ProgrammingLanguage.RSE || DnnModule.StartsWithInvariantCulture(subType, "DB.RSE"))
                    {
                        generatedIecplBlBlock.Language = programmingLanguage;
                        var attributeSet = ((ICoreObject)generatedBlock.TheObject).GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                        if (attributeSet is not null)
                        {
                            attributeSet.Subtype = subType;
                            attributeSet.Version = "V1.0";
                            attributeSet.Password = "";
                        }
                    }

                    if (programmingLanguage == ProgrammingLanguage.KOP)
                    {
                        generatedIecplBlBlock.Language = programmingLanguage;
                    }
                    returnValue = true;
                }
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Sets the know how protection.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="plcCoreObject"></param>
    /// <param name="usedSharedDBNumbers"></param>
    /// <param name="rseSettingsproxy"></param>
    public void SetKnowHowProtection(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject,
                                     List<int> usedSharedDBNumbers, IRseSettingsProxy rseSettingsproxy)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }
        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        // Two passes over the existing RSE blocks: first OB, FB and FC, then DBs, each pass
        // filtering a fresh result of the same lookup by block class.
        List<RseBlockClassType> blockTypes = new(3)
                                             {
                                                 RseBlockClassType.OB,
                                                 RseBlockClassType.FB,
                                                 RseBlockClassType.FC
                                             };
        SetKnowHowProtection(rseIecplFacade, plcCoreObject, usedSharedDBNumbers, rseSettingsproxy, blockTypes);

        blockTypes = new List<RseBlockClassType>(1) { RseBlockClassType.DB };
        SetKnowHowProtection(rseIecplFacade, plcCoreObject, usedSharedDBNumbers, rseSettingsproxy, blockTypes);
    }

    /// <summary>
    /// Gets all available block numbers of the OB type in the given level.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <returns>list of block numbers.</returns>
    public IList<int> GetListOfExistingOBNumbers(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        List<int> ob10NumberList = new List<int>();
        // Language None is passed so that OBs of every language are listed. Throws RseException on
        // the first OB without a business logic object, discarding the numbers collected so far.
        IRSECoreObject[] blocks = cpuCoreObject.GetBlocksByTypeAndLanguage(BlockService, RseBlockClassType.OB, ProgrammingLanguage.None);
        if (blocks is { Length: > 0 })
        {
            foreach (IRSECoreObject rseCoreObject in blocks)
            {
                IIECPLObject iecplBLObject = rseCoreObject.GetIecplBlObject(rseIecplFacade);
                if (iecplBLObject is not null)
                {
                    ob10NumberList.Add(iecplBLObject.Number);
                }
                else
                {
                    throw new RseException("Can not get the IECPL businesslogic object of the block.");
                }
            }
        }
        return ob10NumberList;
    }

    /// <summary>
    /// Gets the numbers of the RSE global data blocks.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="onlyGlobalDBsInUse">Only the global data blocks in use.</param>
    /// <param name="plcCoreObject">The Plc core object.</param>
    /// <param name="rseSettings">Proxy to access the RSE settings data.</param>
    /// <returns>list of block numbers.</returns>
    public IList<int> GetSfmGlobalDBList(IRSEIecplFacade rseIecplFacade, bool onlyGlobalDBsInUse, IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettings)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }
        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        // Collects the distinct numbers of existing global DBs in RSE language; any block from the
        // query that is not a data block raises RseException.
        List<int> globalDBNumberList = [];
        IRSECoreObject[] existingGlobalDBs = plcCoreObject.GetBlocksByTypeAndLanguage(BlockService, RseBlockClassType.DB, ProgrammingLanguage.RSE);
        foreach (IRSECoreObject globalDB in existingGlobalDBs)
        {
            IIECPLObject iecplBLObject = globalDB.GetIecplBlObject(rseIecplFacade);
            if (iecplBLObject is IDataBlock dataBlock)
            {
                // Only global DBs in RSE language are counted, and a number already in the list is
                // not added twice.
                if (((IBlockBase)dataBlock).Language == ProgrammingLanguage.RSE && dataBlock.DatablockType.Type == DatablockType.Global)
                {
                    int blockNumber = iecplBLObject.Number;
                    if (!globalDBNumberList.Contains(blockNumber))
                    {
                        globalDBNumberList.Add(blockNumber);
                    }
                }
            }
            else
            {
                throw new RseException("Can not get the IECPL Businneslogic object the block.");
            }
        }

        // Unless only the blocks in use are wanted, the list is filled up to the configured
        // maximum with free DB numbers, and the configured global DB number is put first.
        if (!onlyGlobalDBsInUse)
        {
            if (rseSettings == null)
            {
                throw new ArgumentNullException("rseSettings");
            }

            // The maximum comes from a freshly created IConfiguration instance.
            int maxGlobalDb = ((IConfiguration)InstanceFactory.CreateInstance(typeof(IConfiguration))).MaximalGlobalDBsForAWLCodeGen;

            //Add the current set global DB to the list
            int iRseBlockNumber = rseSettings.GlobalDBBlockNumber;
            // The configured number is added if absent, as long as the list holds no more than the
            // maximum; a list already above the maximum throws.
            if (globalDBNumberList.Count == 0)
            {
                globalDBNumberList.Add(iRseBlockNumber);
            }
            else if (globalDBNumberList.Count < maxGlobalDb)
            {
                if (!globalDBNumberList.Contains(iRseBlockNumber))
                {
                    globalDBNumberList.Add(iRseBlockNumber);
                }
            }
            else if (globalDBNumberList.Count == maxGlobalDb)
            {
                if (!globalDBNumberList.Contains(iRseBlockNumber))
                {
                    globalDBNumberList.Add(iRseBlockNumber);
                }
            }
            else
            {
                throw new RseException("Get to much RSE global DB's");
            }

            //Add free global DB numbers to the list until the maximum is reached.
            globalDBNumberList.Sort();
            // The search for free numbers starts after the highest number in the sorted list and
            // wraps within 1..64000: ((n - 1) % 64000) + 1 maps 64001 to 1 and leaves 500 as 500.
            // GetNextFreeDBBlockNumber then moves to the next free number from there. The loop
            // stops when the list is full or the search comes back to that starting highest
            // number.
            int iPreviousBlockNumber = globalDBNumberList[globalDBNumberList.Count - 1];
            int iRangeMax = 64000;
            int iNewBlockNumber = iPreviousBlockNumber;
            do
            {
                if (globalDBNumberList.Count < maxGlobalDb)
                {
                    iNewBlockNumber++;
                    iNewBlockNumber = ((iNewBlockNumber - 1) % iRangeMax) + 1;
                    iNewBlockNumber = plcCoreObject.GetNextFreeDBBlockNumber(BlockService, iNewBlockNumber);
                    if (iNewBlockNumber != iPreviousBlockNumber)
                    {
                        globalDBNumberList.Add(iNewBlockNumber);
                    }
                }
            }
            while ((iNewBlockNumber != iPreviousBlockNumber) && (globalDBNumberList.Count < maxGlobalDb));

            //If it is not possible to add the complete amount, raise an error.
            if (globalDBNumberList.Count < maxGlobalDb)
            {
                // Throws when the free-number search cannot fill the list up to the maximum.
                throw new RseException("Could not get the maximal number of global DB's, which are necessary to create the AWL Code.");
            }
            else
            {
                // The configured number is moved to index 0 while the others keep their sorted
                // order. Example: existing 12 and 5, configured 7, maximum 4, next free number 13:
                // sorting gives 5, 7, 12, the search adds 13, and the result is 7, 5, 12, 13.
                globalDBNumberList.Remove(iRseBlockNumber);
                globalDBNumberList.Insert(0, iRseBlockNumber);
            }
        }

        return globalDBNumberList;
    }

    /// <summary>
    /// Deletes know how protected RSE blocks.
    /// If the diagnostic status DB contains the static names, all RSE blocks are deleted.
    /// Otherwise only the FC and FB are deleted.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="plcCoreObject"></param>
    /// <returns>true if it succeeds, false if it fails.</returns>
    public bool DeleteKnowhowRseBlocks(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        bool returnValue;
        bool isDB127 = false;

        // The diagnostic status DB decides the scope: when its text declares Static_1 as an array
        // all RSE blocks are deleted, otherwise only the RSE FC and FB blocks; a missing DB also
        // means FC and FB only.
        IDataBlock dbWebBlock = GetWebDBBlock(rseIecplFacade, plcCoreObject);
        if (dbWebBlock != null)
        {
            isDB127 = HasDb127StaticNames(dbWebBlock);
        }

        if (isDB127)
        {
            //Delete all RSE blocks
            returnValue = DeleteRseBlocks(plcCoreObject);
        }
        else
        {
            returnValue = DeleteRseFcFbBlocks(plcCoreObject);
        }
        return returnValue;
    }

    /// <summary>
    /// Deletes the RSE blocks.
    /// </summary>
    /// <param name="plcCoreObject"></param>
    /// <returns>true if it succeeds, false if it fails.</returns>
    public bool DeleteRseBlocks(IRSECoreObject plcCoreObject)
    {
        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        bool returnValue = false;
        // KOP blocks of any class are narrowed to those with RSE header data before deletion, so
        // user KOP blocks stay. The result is true if any block was deleted here or in
        // DeleteRseFcFbBlocks.
        List<IRSECoreObject> dbBlocks = plcCoreObject.GetListBlocksByTypeAndLanguage(BlockService, ProgrammingLanguage.KOP);

        if (RemoveNonRSEBlocks(ref dbBlocks))
        {
            returnValue = true;
            DeleteListOfBlocks(dbBlocks);
        }

        bool dbBlock = DeleteRseFcFbBlocks(plcCoreObject);
        returnValue |= dbBlock;
        return returnValue;
    }

    private bool DeleteRseFcFbBlocks(IRSECoreObject plcCoreObject)
    {
        bool returnValue = false;

        List<IRSECoreObject> rseBlocks;

        // Every block in RSE language is deleted without a header check; the result is true when
        // that list was not empty.
        List<IRSECoreObject> fbBlocks = plcCoreObject.GetListBlocksByTypeAndLanguage(BlockService, ProgrammingLanguage.RSE);
        returnValue = fbBlocks != null && fbBlocks.Count > 0;

        DeleteListOfBlocks(fbBlocks);

        // Blocks with subtype FC, and below those with subtype FB, are deleted only when
        // RemoveNonRSEBlocks finds RSE header data on them.
        rseBlocks = plcCoreObject.GetListBlocksByTypeAndSubtype(BlockService, RseBlockClassType.FC, "FC");
        if (rseBlocks != null && rseBlocks.Count > 0 && RemoveNonRSEBlocks(ref rseBlocks))
        {
            returnValue = true;
            DeleteListOfBlocks(rseBlocks);
        }

        rseBlocks = plcCoreObject.GetListBlocksByTypeAndSubtype(BlockService, RseBlockClassType.FB, "FB");
        if (rseBlocks != null && rseBlocks.Count > 0 && RemoveNonRSEBlocks(ref rseBlocks))
        {
            returnValue = true;
            DeleteListOfBlocks(rseBlocks);
        }
        return returnValue;
    }

    /// <summary>
    /// Removes the non RSE blocks.
    /// </summary>
    /// <param name="blockCoreObjects">Reference to a list with IRSECoreObjects.</param>
    /// <returns>True if RSE blocks remain in the list; otherwise false.</returns>
    private static bool RemoveNonRSEBlocks(ref List<IRSECoreObject> blockCoreObjects)
    {
        // Replaces the caller's list with a new list holding only the RSE blocks, leaving the
        // original list object unchanged. A null input becomes an empty list and false.
        bool blockDeleted;
        List<IRSECoreObject> blocksToDelete = new List<IRSECoreObject>();
        blockDeleted = false;
        if (blockCoreObjects != null)
        {
            foreach (IRSECoreObject block in blockCoreObjects)
            {
                if (block.IsRSEBlock())
                {
                    blocksToDelete.Add(block);
                    blockDeleted = true;
                }
            }
        }
        blockCoreObjects = blocksToDelete;
        return blockDeleted;

    }

    /// <summary>
    /// Header test for RSE blocks: family, author and name must all match the RSE values; a null
    /// header, family or name makes it false. The comparisons use DnnModule's invariant-culture
    /// helpers with the literal as first argument.
    /// </summary>
    public static bool IsRSEBlock(VelvoTroHeaderData plcHeaderData)
    {
        return (plcHeaderData is not null) && (plcHeaderData.HeaderFamily != null) &&
            IsRSEFamily(plcHeaderData.HeaderFamily) && DnnModule.StartsWithInvariantCulture("WELRATOR", plcHeaderData.HeaderAuthor) &&
            (plcHeaderData.HeaderName != null) && IsRSEHeaderName(plcHeaderData.HeaderName);
    }

    private static bool IsRSEFamily(string family)
    {
        return DnnModule.StartsWithInvariantCulture("RSED", family) || DnnModule.StartsWithInvariantCulture("RSEDIAG", family);
    }

    private static bool IsRSEHeaderName(string headerName)
    {
        return DnnModule.EqualWithInvariantCulture("RSE", headerName)
            || DnnModule.EqualWithInvariantCulture("RSE4", headerName)
            || DnnModule.EqualWithInvariantCulture("RSE7", headerName);
    }

    /// <summary>
    /// Registers EventHandler to all block changed events.
    /// </summary>
    /// <param name="plcCoreObject"></param>
    /// <param name="eventHandler"></param>
    /// <param name="rseBlockClassType"></param>
    /// <returns>event cookie</returns>
    public ICookie RegisterForBlockChangedEvents(IRSECoreObject plcCoreObject, EventHandler eventHandler, RseBlockClassType rseBlockClassType)
    {
        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        // One cookie is registered for both added and deleted events of the given block class and
        // kept in m_AktiveEventCookies. It carries true as its added-handler flag, which
        // DeleteIBlockServiceRelatedEventHandler reads when disposing.
        BlockCookie eventCookieInstance = new BlockCookie(eventHandler, plcCoreObject, rseBlockClassType, true);
        plcCoreObject.AddBlockAddedHandler(BlockService, rseBlockClassType, eventCookieInstance);
        plcCoreObject.AddBlockDeletedHandler(BlockService, rseBlockClassType, eventCookieInstance);

        m_AktiveEventCookies.Add(eventCookieInstance);
        return eventCookieInstance;
    }

    /// <summary>
    /// Registers EventHandler to all block added events.
    /// </summary>
    /// <param name="plcCoreObject"></param>
    /// <param name="eventHandler"></param>
    /// <returns>event cookie</returns>
    public ICookie RegisterForBlockAddedEvents(IRSECoreObject plcCoreObject, EventHandler eventHandler)
    {
        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        // Added events are registered for OBs only; the cookie records OB and the flag true.
        BlockCookie eventCookieInstance = new BlockCookie(eventHandler, plcCoreObject, RseBlockClassType.OB, true);
        plcCoreObject.AddBlockAddedHandler(BlockService, RseBlockClassType.OB, eventCookieInstance);

        m_AktiveEventCookies.Add(eventCookieInstance);
        return eventCookieInstance;
    }

    /// <summary>
    /// Registers EventHandler to all block Deleted events.
    /// </summary>
    /// <param name="plcCoreObject"></param>
    /// <param name="eventHandler"></param>
    /// <returns>event cookie</returns>
    public ICookie RegisterForBlockDeletedEvents(IRSECoreObject plcCoreObject, EventHandler eventHandler)
    {
        if (plcCoreObject == null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        // Deleted events for OBs; the false flag is what makes
        // DeleteIBlockServiceRelatedEventHandler remove this handler on Dispose.
        BlockCookie eventCookieInstance = new BlockCookie(eventHandler, plcCoreObject, RseBlockClassType.OB, false);
        plcCoreObject.AddBlockDeletedHandler(BlockService, RseBlockClassType.OB, eventCookieInstance);

        m_AktiveEventCookies.Add(eventCookieInstance);
        return eventCookieInstance;
    }

    /// <summary>
    /// Unregister the eventhandler for block change events.
    /// </summary>
    /// <param name="cookie">event cookie for the eventhandler registration</param>
    public void UnRegisterFromBlockChangedEvents(ICookie cookie)
    {
        // Drops the cookie from the active list; a cookie of another type is ignored.
        BlockCookie eventCookieInstance = cookie as BlockCookie;
        if (eventCookieInstance != null)
        {
            m_AktiveEventCookies.Remove(eventCookieInstance);
        }
    }

    /// <summary>
    /// Unregister the eventhandler for block added events.
    /// </summary>
    /// <param name="cookie">event cookie for the eventhandler registration</param>
    public void UnRegisterFromBlockAddedEvents(ICookie cookie)
    {
        BlockCookie eventCookieInstance = cookie as BlockCookie;
        if (eventCookieInstance != null)
        {
            m_AktiveEventCookies.Remove(eventCookieInstance);
        }
    }

    /// <summary>
    /// Unregister the eventhandler for block deleted events.
    /// </summary>
    /// <param name="cookie">event cookie for the eventhandler registration</param>
    public void UnRegisterFromBlockDeletedEvents(ICookie cookie)
    {
        BlockCookie eventCookieInstance = cookie as BlockCookie;
        if (eventCookieInstance != null)
        {
            // Removes the deleted handler from the block service with the controller and block
            // class stored in the cookie, then drops the cookie from the list.
            eventCookieInstance.CpuCoreObject.RemoveBlockDeletedHandler(BlockService, eventCookieInstance.RseBlockClassType, eventCookieInstance);
            m_AktiveEventCookies.Remove(eventCookieInstance);
        }
    }

    /// <summary>
    /// Sets the know how protection for all existing RSE blocks of the given block types.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="plcCoreObject">The PLC core object.</param>
    /// <param name="usedSharedDBNumbers">Numbers of the used shared DB's.</param>
    /// <param name="rseSettingsproxy">Proxy to access the RSE settings data.</param>
    /// <param name="blockTypes">The block types to protect.</param>
    private void SetKnowHowProtection(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject,
                                      List<int> usedSharedDBNumbers, IRseSettingsProxy rseSettingsproxy, List<RseBlockClassType> blockTypes)
    {
        // Takes the RSE blocks of the controller as reported through m_BlockService and keeps only
        // those whose block class is in blockTypes. The list is walked from the end so RemoveAt
        // does not shift entries still to be visited; entries without a business logic block stay
        // in the list.
        IList existingBlocks = BlockConditionalLoadService.GetExistingRseBlocks(m_BlockService, plcCoreObject);
        for (int index = existingBlocks.Count - 1; index >= 0; index--)
        {
            if (rseIecplFacade.GetBusinessLogicBlock((ICoreObject)existingBlocks[index]) is IBlock block)
            {
                RseBlockClassType blockType = RSECoreObject.RseBlockClass.GetRseBlockType(((IIECPLObject)block).Blocktype);
                if (!blockTypes.Contains(blockType))
                {
                    existingBlocks.RemoveAt(index);
                }
            }
        }

        // An empty list becomes null, which SetKnowHowProtectionAndLanguage accepts and skips.
        IRSECoreObject[] generatedBlocks = GetIListAsArray(existingBlocks);
        SetKnowHowProtectionAndLanguage(rseIecplFacade, rseSettingsproxy, usedSharedDBNumbers, generatedBlocks);

        // Undefined blocks in RSE language only get the protection mode; no password or key is
        // generated for them.
        foreach (object undefinedBlock in plcCoreObject.GetUndefBlocksByLanguage(m_BlockService, ProgrammingLanguage.RSE))
        {
            var attributes = (ICoreAttributes)((ICoreObject)undefinedBlock).GetAttributeSet(typeof(ICoreAttributes));
            if (attributes != null && attributes.Protection != ProtectionMode.KnowHowProtected)
            {
                attributes.Protection = ProtectionMode.KnowHowProtected;
            }
        }
    }

    /// <summary>
    /// Sets the programming language RSE at the block.
    /// </summary>
    /// <param name="generatedBlock">The generated block.</param>
    /// <param name="block">The business logic block.</param>
    private static void SetProgrammingLanguageRSE(IRSECoreObject generatedBlock, IBlock block)
    {
        // Sets language RSE inside the time stamp lockout when the block has time stamps and
        // directly otherwise; nothing happens when the core object has no business logic
        // connector.
        if (generatedBlock.IBusinessLogicConnector != null)
        {
            IIECPLTimeStamps timeStamp = GetIECPLTimeStamp(generatedBlock);
            if (timeStamp != null)
            {
                using (timeStamp.LockoutChanges())
                {
                    block.Language = ProgrammingLanguage.RSE;
                }
            }
            else
            {
                block.Language = ProgrammingLanguage.RSE;
            }
        }
    }

    /// <summary>
    /// Sets the know how protection for a DB block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="generatedBlockObject">The core object of the generated block.</param>
    public void SetKnowHowProtectionForDBBlock(IRSEIecplFacade rseIecplFacade, object generatedBlockObject)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }
        if (generatedBlockObject == null)
        {
            throw new ArgumentNullException("generatedBlockObject");
        }

        ICoreObject generatedCoreObject = (ICoreObject)generatedBlockObject;
        ICoreAttributes attributes = null;
        if (generatedCoreObject != null)
        {
            attributes = (ICoreAttributes)generatedCoreObject.GetAttributeSet(typeof(ICoreAttributes));
        }

        // Acts only for blocks with core attributes whose business logic block is in RSE, AWL or
        // KOP language.
        if (attributes != null && IsRSEKnowHowProtected())
        {
            if (rseIecplFacade.GetBusinessLogicBlock(generatedCoreObject) is IBlock block)
            {
                if (block.Language == ProgrammingLanguage.RSE || block.Language == ProgrammingLanguage.AWL || block.Language == ProgrammingLanguage.KOP)
                {
                    bool withLanguageRSE = IsWithProgrammingLanguageRSE();
                    IPropertyAdapter passwordAdapter = (generatedCoreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer)["PlcLanguages.BlockLogic.Block.Password"];
                    // The password is written through the property adapter only while the block is
                    // not yet protected, so an already protected block is not given it again.
                    // Protection mode, version, hashed password and the default key are set on
                    // every call.
                    if (passwordAdapter != null && attributes.Protection != ProtectionMode.KnowHowProtected)
                    {
                        passwordAdapter.SetValueWithoutCommand(KnowHowPassword);
                    }
                    attributes.Protection = ProtectionMode.KnowHowProtected;
                    attributes.Version = "V1.0";
                    attributes.Password = m_KnowHowService.HashPassword(KnowHowPassword);
                    m_KnowHowService.GenerateDefaultKey(generatedCoreObject, CoreKeyType.KnowHowProtection, KnowHowPassword);

                    // Only data blocks, that is business logic objects that are not code blocks,
                    // in RSE or KOP language are switched to language RSE here.
                    ICodeBlock codeBlock = rseIecplFacade.GetBusinessLogicBlock(generatedCoreObject) as ICodeBlock;
                    if (codeBlock == null && (block.Language == ProgrammingLanguage.RSE || block.Language == ProgrammingLanguage.KOP) && withLanguageRSE)
                    {
                        SetProgrammingLanguageRSE(new RSECoreObject(generatedCoreObject), block);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the know how protection for a generated block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="rseDefault">The password for the protection.</param>
    /// <param name="generatedBlock">The generated block.</param>
    private void SetKnowHowProtectionForBlock(IRSEIecplFacade rseIecplFacade, string rseDefault, IRSECoreObject generatedBlock)
    {
        // Protects AWL or KOP blocks only; unlike the DB variant, blocks already in RSE language
        // are left as they are.
        ICoreAttributes attributes = generatedBlock.GetCoreAttributes();
        if (attributes != null && IsRSEKnowHowProtected())
        {
            IBlock block = generatedBlock.GetBusinessLogicBlock(rseIecplFacade);
            if (block != null)
            {
                if (block.Language == ProgrammingLanguage.AWL || block.Language == ProgrammingLanguage.KOP)
                {
                    bool withLanguageRSE = IsWithProgrammingLanguageRSE();
                    IPropertyAdapter passwordAdapter = generatedBlock.GetPropertyAdapter();
                    if (passwordAdapter != null && attributes.Protection != ProtectionMode.KnowHowProtected)
                    {
                        passwordAdapter.SetValueWithoutCommand(rseDefault);
                    }
                    attributes.Protection = ProtectionMode.KnowHowProtected;
                    attributes.Version = "V1.0";
                    attributes.Password = m_KnowHowService.HashPassword(rseDefault);
                    ICoreObject coreObject = (ICoreObject)generatedBlock.TheObject;
                    // The key generated here encrypts the IFR text below, so key generation must
                    // come before the encryption.
                    ICoreKey coreKey = m_KnowHowService.GenerateDefaultKey(coreObject, CoreKeyType.KnowHowProtection, rseDefault);

                    ICodeBlock codeBlock = generatedBlock.GetBusinessLogicBlock(rseIecplFacade) as ICodeBlock;
                    if (codeBlock == null && block.Language == ProgrammingLanguage.KOP && withLanguageRSE)
                    {
                        SetProgrammingLanguageRSE(generatedBlock, block);
                    }

                    if (codeBlock != null)
                    {
                        // For code blocks the IFR text is replaced by its encrypted form while
                        // registered with the ident manager, and then the language is switched to
                        // RSE. Code blocks without an ident manager are protected but keep their
                        // IFR and language. The registration cookie is disposed at the end.
                        IIdentManagerExternal identManager = ((IIECPLObject)codeBlock).IdentManager;
                        if (identManager != null)
                        {
                            IIdentManagerCookie identManagerCookie = ((IBaseIdentManager)identManager).Register(IdentManagerRegisterMode.Default);
                            _ = codeBlock.CurrentChangeState;
                            if (codeBlock.GetIFR(out string ifr))
                            {
                                string encryptedIfr = m_KnowHowService.EncryptString(ifr, coreKey);
                                codeBlock.SetIFR(encryptedIfr);
                            }
                            if (withLanguageRSE)
                            {
                                SetProgrammingLanguageRSE(generatedBlock, block);
                            }
                            ((IDisposable)identManagerCookie).Dispose();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the subtype of a shared global DB.
    /// </summary>
    /// <param name="generatedBlock">The generated block.</param>
    private static void SetSubtype(IRSECoreObject generatedBlock)
    {
        // Sets subtype DB.RSE5X for a shared global DB, holding the time stamp lockout while doing
        // so when the block has time stamps; the lockout is disposed by hand after the write.
        IDisposable lockout = null;
        if (generatedBlock.IBusinessLogicConnector != null)
        {
            IIECPLTimeStamps timeStamp = GetIECPLTimeStamp(generatedBlock);
            if (timeStamp != null)
            {
                lockout = timeStamp.LockoutChanges();
            }
            generatedBlock.Subtype = "DB.RSE5X";
            if (lockout != null)
            {
                lockout.Dispose();
            }
        }
    }

    /// <summary>
    /// Sets the subtype of a DB depending on its number.
    /// </summary>
    /// <param name="generatedBlock">The generated block.</param>
    /// <param name="number">The block number.</param>
    /// <param name="rseSettingsproxy">Proxy to access the RSE settings data.</param>
    private static void SetSubtype(IRSECoreObject generatedBlock, int number, IRseSettingsProxy rseSettingsproxy)
    {
        IDisposable lockout = null;
        if (generatedBlock.IBusinessLogicConnector != null)
        {
            IIECPLTimeStamps timeStamp = GetIECPLTimeStamp(generatedBlock);
            if (timeStamp != null)
            {
                lockout = timeStamp.LockoutChanges();
            }
            // Maps the number to a subtype by comparing with the configured numbers in order PB,
            // PN, diagnostic status, user DB, DB; the first match wins, e.g. a number equal to
            // both PBBlockNumber and DBBlockNumber gets DB.RSE125. Numbers of zero or less and
            // numbers matching no slot leave the subtype unchanged.
            if (number > 0)
            {
                if (number == rseSettingsproxy.PBBlockNumber)
                {
                    generatedBlock.Subtype = "DB.RSE125";
                }
                else if (number == rseSettingsproxy.PNBlockNumber)
                {
                    generatedBlock.Subtype = "DB.RSE126";
                }
                else if (number == rseSettingsproxy.DiagnosticStatusDBNumber)
                {
                    generatedBlock.Subtype = "DB.RSE127";
                }
                else if (number == rseSettingsproxy.UserDBBlockNumber)
                {
                    generatedBlock.Subtype = "DB.RSE199";
                }
                else if (number == rseSettingsproxy.DBBlockNumber)
                {
                    generatedBlock.Subtype = "DB.RSE49";
                }
            }
            if (lockout != null)
            {
                lockout.Dispose();
            }
        }
    }

    /// <summary>
    /// Sets the know how protection and the subtype of the generated blocks.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="rseSettingsproxy">Proxy to access the RSE settings data.</param>
    /// <param name="usedSharedDBNumbers">Numbers of the used shared DB's.</param>
    /// <param name="generatedBlocks">The generated blocks.</param>
    private void SetKnowHowProtectionAndLanguage(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy rseSettingsproxy,
                                                 List<int> usedSharedDBNumbers, IRSECoreObject[] generatedBlocks)
    {
        if (generatedBlocks != null)
        {
            foreach (IRSECoreObject generatedBlock in generatedBlocks)
            {
                // Three groups by number: the FB, DB and FC slots are protected and, for DBs,
                // given their subtype; PB, PN and diagnostic status DBs only get the subtype and
                // stay unprotected; numbers in usedSharedDBNumbers are protected and get DB.RSE5X.
                // Other blocks are left alone. The checks run in this order, so a shared number
                // equal to a slot number is handled as that slot.
                if (rseIecplFacade.GetIecplBlObject(generatedBlock) is IBlock block)
                {
                    int number = ((IIECPLObject)block).Number;
                    if (number == rseSettingsproxy.FBBlockNumber || number == rseSettingsproxy.DBBlockNumber || number == rseSettingsproxy.FCBlockNumber)
                    {
                        SetKnowHowProtectionForBlock(rseIecplFacade, KnowHowPassword, generatedBlock);
                        if (RSECoreObject.IsBlocktypeDB(((IIECPLObject)block).Blocktype))
                        {
                            SetSubtype(generatedBlock, number, rseSettingsproxy);
                        }
                    }
                    else if (number == rseSettingsproxy.PBBlockNumber || number == rseSettingsproxy.PNBlockNumber || number == rseSettingsproxy.DiagnosticStatusDBNumber)
                    {
                        SetSubtype(generatedBlock, number, rseSettingsproxy);
                    }
                    else if (usedSharedDBNumbers.Contains(number))
                    {
                        SetKnowHowProtectionForBlock(rseIecplFacade, KnowHowPassword, generatedBlock);
                        SetSubtype(generatedBlock);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Member class for register and unregister both EventHandling interfaces
    /// </summary>
    internal class BlockCookie :
        ICookie
    {
        /// <summary>
        /// Fields for class members
        /// </summary>
        private readonly IRSECoreObject m_PlcCoreObject;

        /// <summary>
        /// Client callback; it receives the cookie as sender and the number of the affected block.
        /// </summary>
        private readonly EventHandler m_ClientEventHandler;

        private readonly RseBlockClassType m_BlockType;

        /// <summary>
        /// True for cookies from RegisterForBlockChangedEvents and RegisterForBlockAddedEvents;
        /// DeleteIBlockServiceRelatedEventHandler removes the deleted handler only for cookies
        /// where it is false.
        /// </summary>
        private readonly bool m_IsAddedHandler;

        #region Properties

        internal IRSECoreObject CpuCoreObject
        {
            get { return m_PlcCoreObject; }
        }

        internal RseBlockClassType RseBlockClassType
        {
            get { return m_BlockType; }
        }

        internal bool IsAddedHandler
        {
            get { return m_IsAddedHandler; }
        }
        #endregion

        #region Constructor

        internal BlockCookie(EventHandler handler, IRSECoreObject plcCoreObject, RseBlockClassType rseBlockClassType, bool isAddedEventHandler)
        {
            m_ClientEventHandler = handler;
            m_PlcCoreObject = plcCoreObject;
            m_BlockType = rseBlockClassType;
            m_IsAddedHandler = isAddedEventHandler;
        }

        #endregion
        #region Methods

        /// <summary>
        /// The three handler entry points share one path, so the client is not told which kind of
        /// event occurred.
        /// </summary>
        internal void BlockChangedEventHandler(object sender, CoreObjectCollectionEventArgs args)
        {
            OnBlockChangedEvent(args);
        }

        internal void BlockAddedEventHandler(object sender, CoreObjectCollectionEventArgs args)
        {
            OnBlockChangedEvent(args);
        }

        internal void BlockDeletedEventHandler(object sender, CoreObjectCollectionEventArgs args)
        {
            OnBlockChangedEvent(args);
        }


        /// <summary>
        /// Maps the event's object to its IECPL object and calls the client with a
        /// BlockChangedEventArgs holding that block's number. An object without an IECPL object, or
        /// a NullReferenceException while handling, triggers an assertion instead of reaching the
        /// client; a null client handler is skipped.
        /// </summary>
        private void OnBlockChangedEvent(CoreObjectCollectionEventArgs args)
        {
            try
            {
                IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(args.Object);
                if (iecplObject is not null)
                {
                    if (m_ClientEventHandler is not null)
                    {
                        m_ClientEventHandler(this, new BlockChangedEventArgs(iecplObject.Number));
                    }
                }
                else
                {
                    RseHelper.Assert(false, "Unexpected event args type in Block event. \n");
                }
            }
            catch (NullReferenceException e)
            {
                RseHelper.Assert(false, "Exception in  BlockEventHandler. \n" + e.Message);
            }
        }
        #endregion
    }

    #endregion
    #region statics

    /// <summary>
    /// Converts a list of core objects into an array.
    /// </summary>
    /// <param name="coreObjectList">The list of core objects.</param>
    /// <returns>The array or null, if the list is empty.</returns>
    private static IRSECoreObject[] GetIListAsArray(IList coreObjectList)
    {
        // Returns null rather than an empty array for an empty list; CopyTo needs every element to
        // be an IRSECoreObject.
        int count = coreObjectList.Count;
        IRSECoreObject[] coreObjects = null;
        if (count > 0)
        {
            coreObjects = new IRSECoreObject[coreObjectList.Count];
            coreObjectList.CopyTo(coreObjects, 0);
        }
        return coreObjects;
    }

    /// <summary>
    /// Gets the business logic object of a block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="coreObjectBlock">The core object of the block.</param>
    /// <returns>An IIECPLObject.</returns>
    private static IIECPLObject GetBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject coreObjectBlock)
    {
        IIECPLObject returnValue;
        if (coreObjectBlock != null)
        {
            returnValue = rseIecplFacade.GetIecplBlObject(coreObjectBlock);
        }
        else
        {
            returnValue = null;
        }
        return returnValue;
    }

    /// <summary>
    /// Gets the time stamps of a block.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <returns>The time stamps.</returns>
    private static IIECPLTimeStamps GetIECPLTimeStamp(IRSECoreObject block)
    {
        // Throws for a null block; otherwise returns the time stamps of the block's IECPL object,
        // and callers treat a null result as no lockout.
        if (block == null)
        {
            throw new ArgumentNullException("block");
        }
        return IecplUtilities.GetIECPLObject((ICoreObject)block.TheObject).TimeStamps;
    }

    /// <summary>
    /// Deletes in list order; a null list does nothing.
    /// </summary>
    private static void DeleteListOfBlocks(List<IRSECoreObject> blockCoreObjects)
    {
        if (blockCoreObjects != null)
        {
            foreach (IRSECoreObject blockCoreObject in blockCoreObjects)
            {
                blockCoreObject.Delete();
            }
        }
    }

    /// <summary>
    /// Determines whether [is block modified] [the specified block].
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="timeStampLastGeneration">The time stamp last generation.</param>
    /// <returns>
    /// 	<c>true</c> if [is block modified] [the specified block]; otherwise, <c>false</c>.
    /// </returns>
    private static bool CheckIfBlockIsModified(IBlock block, DateTime timeStampLastGeneration)
    {
        // A missing block counts as modified; otherwise the current modified stamp must equal the
        // stored one exactly, e.g. stored t1 and current t1 gives false, current t2 gives true.
        return (block == null || ((IIECPLObject)block).TimeStamps.Modified != timeStampLastGeneration);
    }

    private static void IsBlockNumberUsableAllDBs(IRseSettingsProxy settingsProxy, RseBlockClassType rseBlockClassType, DBType dbType, int blockNumber,
                                                  ref string messageId, ref ValueUsable returnValue)
    {
        // For DB numbers, a clash with the number stored for any other DB slot makes the number
        // NotUsable, while the slot named by dbType is excluded. Example: checking the global DB
        // with number 50 while DBBlockNumber is 50 gives NotUsable. The message id is set only
        // when dbType is not None, so a check with None keeps the earlier message.
        if (rseBlockClassType == RseBlockClassType.DB)
        {
            if ((dbType != DBType.DB && settingsProxy.DBBlockNumber == blockNumber)
                || (dbType != DBType.GlobalDB && settingsProxy.GlobalDBBlockNumber == blockNumber)
                || (dbType != DBType.PB && settingsProxy.PBBlockNumber == blockNumber)
                || (dbType != DBType.PN && settingsProxy.PNBlockNumber == blockNumber)
                || (dbType != DBType.DiagnosticStatusDB && settingsProxy.DiagnosticStatusDBNumber == blockNumber))
            {
                returnValue = ValueUsable.NotUsable;

                if (dbType != DBType.None)
                {
                    messageId = "MsgRseDBBlockNumberExists";
                }
            }
        }
    }

    private static void IsBlockNumberUsableAllFBNumbers(IRseSettingsProxy settingsProxy, RseBlockClassType rseBlockClassType, DBType dbType, int blockNumber,
                                                        ref string messageId, ref ValueUsable returnValue)
    {
        // For FB numbers only a check with a dbType other than None compares against the
        // configured FB number, so the FB slot check itself, which passes None, is not rejected by
        // its own stored number.
        if (rseBlockClassType == RseBlockClassType.FB && dbType != DBType.None && settingsProxy.FBBlockNumber == blockNumber)
        {
            returnValue = ValueUsable.NotUsable;
            messageId = "MsgRseFBBlockNumberExists";
        }
    }

    private static ValueUsable CheckUserDBNameSettings(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, RseBlockClassType rseBlockClassType, IBlock block, out string messageId)
    {
        ValueUsable returnValue;
        if (RSECoreObject.IsBlockTypeNotEqual(((IIECPLObject)block).Blocktype, rseBlockClassType))
        {
            messageId = "RSEBlockService_OnlyExistingDBNumberCouldBeUsed";
            returnValue = ValueUsable.NotUsable;
        }
        else if (block is not IDataBlock dataBlock)
        {
            messageId = "RSEBlockService_OnlyExistingDBNumberCouldBeUsed";
            returnValue = ValueUsable.NotUsable;
        }
        else if (dataBlock.DatablockType.Type != DatablockType.Instance)
        {
            messageId = "RSEBlockService_OnlyInstanceDBCouldBeUsed";
            returnValue = ValueUsable.NotUsable;
        }
        //If the DB should belong to a user specified FB, check that
        else if (!string.IsNullOrEmpty(settingsProxy.UserFBBlockName))
        {
            IRSECoreObject corFB = new RSECoreObject(((IBusinessLogicObject)dataBlock).CoreObject.GetLinkedObject(DataBlockData.IsGeneratedFrom));
            IIECPLObject actUserFBObject = GetBlock(rseIecplFacade, corFB);
            if (actUserFBObject is not null)
            {
                if (actUserFBObject.Name != settingsProxy.UserFBBlockName)
                {
                    messageId = "RSEBlockService_DBDoesNotBelongToGivenUserFB";
                    returnValue = ValueUsable.NotUsable;
                }
                else
                {
                    messageId = string.Empty;
                    returnValue = ValueUsable.CreateNew;
                }
            }
            else
            {
                RseHelper.Assert(false, "The DB hasn't delivered a business logic.");
                messageId = string.Empty;
                returnValue = ValueUsable.NotUsable;
            }
        }
        else
        {
            messageId = string.Empty;
            returnValue = ValueUsable.Reusable;
        }
        return returnValue;
    }

    /// <summary>
    /// Checks the block DB name.
    /// </summary>
    /// <param name="blockDBName">Name of the block DB.</param>
    /// <param name="maxBlockNameLength">Maximum length of the block name.</param>
    /// <param name="errorInfo">Information describing the error.</param>
    private void CheckBlockName(string blockDBName, int maxBlockNameLength, IErrorInfo errorInfo)
    {
        if (blockDBName == null)
        {
            throw new ArgumentNullException("blockDBName");
        }
        if (errorInfo == null)
        {
            throw new ArgumentNullException("errorInfo");
        }

        // Length is checked before characters and each failure returns at once. Example: with a
        // maximum of 24, a 25-character name fails with the too-long text and 24 filled in; a
        // 10-character name containing a double quote fails with the character text and the quote
        // filled in.
        if (blockDBName.Length > maxBlockNameLength)
        {
            errorInfo.ErrorState = ErrorState.Error;
            errorInfo.ErrorDescription = string.Format(
                CultureInfo.InvariantCulture, m_BlockNameToLong.ToString(CultureInfo.InvariantCulture), maxBlockNameLength);
            return;
        }

        if (blockDBName.Contains("\""))
        {
            errorInfo.ErrorState = ErrorState.Error;
            errorInfo.ErrorDescription = string.Format(
                CultureInfo.InvariantCulture, m_BlockNameContainsNotAllowedCharacter.ToString(CultureInfo.InvariantCulture), "\"");
            return;
        }

        // Both checks passed, so errorInfo is reset to NoError, overwriting whatever the caller
        // had set.
        errorInfo.ErrorState = ErrorState.NoError;
        errorInfo.ErrorDescription = string.Empty;
    }

    /// <summary>
    /// Deletes the i block service related eventhandler in case of delete the object or another PLC core object.
    /// Reason, when deleting project not all files will be saved. In this case if the project is opened the 
    /// next time the UI is initialized and the eventhandle try to refer the null object.
    /// </summary>
    private void DeleteIBlockServiceRelatedEventHandler()
    {
        // Event handling deinitializieren, um spätere TIA-Events zu unterbinden.
        if (m_AktiveEventCookies != null)
        {
            // Removes the OB deleted handler for each cookie whose added-handler flag is false. A
            // NullReferenceException, e.g. when a controller object is already gone, ends the loop
            // early; the finally block clears the list in either case, including after the return
            // in the catch.
            try
            {
                foreach (BlockCookie cookieInstance in m_AktiveEventCookies)
                {
                    if (!cookieInstance.IsAddedHandler && !cookieInstance.IsAddedHandler)
                    {
                        cookieInstance.CpuCoreObject.RemoveBlockDeletedHandler(BlockService, RseBlockClassType.OB, cookieInstance);
                    }
                }
            }
            catch (NullReferenceException)
            {
                return;
            }
            finally
            {
                m_AktiveEventCookies.Clear();
            }
        }
    }

    /// <summary>
    /// Is block name used.
    /// </summary>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="rseBlockClassType">Type of the rse block class.</param>
    /// <param name="dbType">Type of the db.</param>
    /// <param name="blockName">Name of the block.</param>
    /// <param name="messageId">Identifier for the message.</param>
    /// <param name="returnValue">The return value.</param>
    /// <param name="foundInRseBlock">
    /// if the current block name is used within another RSE managed block. true if found in RSE block.
    /// </param>
    private static void CheckSupportBlocksNames(IRseSettingsProxy settingsProxy, RseBlockClassType rseBlockClassType, DBType dbType, string blockName,
                                                ref string messageId, ref ValueUsable returnValue, ref bool foundInRseBlock)
    {
        // Compares the name against the PB, PN and diagnostic status DB names in the settings,
        // skipping the slot being validated, that is a DB check with the matching dbType. Each
        // match sets NotUsable and MsgRseDBBlockNameExists and flags foundInRseBlock, overriding
        // any earlier Reusable result.
        if (rseBlockClassType != RseBlockClassType.DB || dbType != DBType.PB)
        {
            if (settingsProxy.PBBlockName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseDBBlockNameExists";
                foundInRseBlock = true;
            }
        }
        if (rseBlockClassType != RseBlockClassType.DB || dbType != DBType.PN)
        {
            if (settingsProxy.PNBlockName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseDBBlockNameExists";
                foundInRseBlock = true;
            }
        }
        if (rseBlockClassType != RseBlockClassType.DB || dbType != DBType.DiagnosticStatusDB)
        {
            if (settingsProxy.DiagnosticStatusDBName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseDBBlockNameExists";
                foundInRseBlock = true;
            }
        }
    }

    /// <summary>
    /// Checks the RSE block names.
    /// </summary>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="rseBlockClassType">Type of the rse block class.</param>
    /// <param name="dbType">Type of the db.</param>
    /// <param name="blockName">Name of the block.</param>
    /// <param name="messageId">Identifier for the message.</param>
    /// <param name="returnValue">The return value.</param>
    /// <param name="foundInRseBlock">Set to true if the block name is equal to the name of a rse block.</param>
    private static void CheckRSEBlockNames(IRseSettingsProxy settingsProxy, RseBlockClassType rseBlockClassType, DBType dbType, string blockName,
                                           ref string messageId, ref ValueUsable returnValue, ref bool foundInRseBlock)
    {
        // Compares the name against the FB, FC, DB and global DB names in the settings. The FB
        // slot is skipped only for an FB check with dbType None, the FC slot for any FC check, and
        // the DB and global DB slots for DB checks with the matching dbType. Example: an FB name
        // equal to the configured FC name gives NotUsable with MsgRseFCBlockNameExists; a later
        // match here or in CheckSupportBlocksNames replaces that message id.
        if (rseBlockClassType != RseBlockClassType.FB || dbType != DBType.None)
        {
            if (settingsProxy.FBBlockName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseFBBlockNameExists";
                foundInRseBlock = true;
            }
        }
        if (rseBlockClassType != RseBlockClassType.FC)
        {
            if (settingsProxy.FCBlockName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseFCBlockNameExists";
                foundInRseBlock = true;
            }
        }
        if (rseBlockClassType != RseBlockClassType.DB || dbType != DBType.DB)
        {
            if (settingsProxy.DBBlockName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseDBBlockNameExists";
                foundInRseBlock = true;
            }
        }
        if (rseBlockClassType != RseBlockClassType.DB || dbType != DBType.GlobalDB)
        {
            if (settingsProxy.GlobalDBBlockName == blockName)
            {
                returnValue = ValueUsable.NotUsable;
                messageId = "MsgRseDBBlockNameExists";
                foundInRseBlock = true;
            }
        }
    }

    /// <summary>
    /// Gets the global db blocks.
    /// </summary>
    /// <param name="instanceData">Object containing the RSE run-time data.</param>
    /// <param name="UsedSharedDBNumbers"></param>
    /// <returns>list of IIECPLObjects, which are the global dbs to use.</returns>
    public List<IDataBlock> GetGlobalDbBlocks(IRseInstanceData instanceData, List<int> UsedSharedDBNumbers)
    {
        if (instanceData == null)
        {
            throw new ArgumentNullException("instanceData");
        }

        if (UsedSharedDBNumbers == null)
        {
            throw new ArgumentNullException("UsedSharedDBNumbers");
        }

        IRSEIecplFacade rseIecplFacade = instanceData;

        // Looks up each shared DB number; numbers that find no block, several blocks, or a
        // non-data block are skipped, so the result keeps the input order but can be shorter than
        // the input.
        List<IDataBlock> globalDBs = new List<IDataBlock>(UsedSharedDBNumbers.Count);
        foreach (int globalDbNumber in UsedSharedDBNumbers)
        {
            IRSECoreObject[] globalDBs2 = instanceData.CpuCoreObject.FindBlockByAddress(BlockService, RseBlockClassType.DB, globalDbNumber);
            if (globalDBs2 is { Length: 1 } && rseIecplFacade.GetIecplBlObject(globalDBs2[0]) is IDataBlock globalDbBlock)
            {
                globalDBs.Add(globalDbBlock);
            }
        }
        return globalDBs;
    }

    /// <summary>
    /// Searches the free global db name.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <returns>string</returns>
    private string SearchFreeGlobalDbName(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, IRseSettingsProxy settingsProxy)
    {
        string messageId;
        // Tries the configured global DB name, then name_1, name_2 and so on until
        // IsBlockNameUsable returns anything but NotUsable. Example: base GDB with GDB and GDB_1
        // rejected returns GDB_2. A Reusable or CreateNew result ends the search as well.
        string dbName = settingsProxy.GlobalDBBlockName;
        ValueUsable valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.GlobalDB, dbName, out messageId);
        int iIndex = 0;
        while (valUsable == ValueUsable.NotUsable)
        {
            iIndex++;
            dbName = settingsProxy.GlobalDBBlockName + "_" + iIndex.ToString(CultureInfo.InvariantCulture);
            valUsable = IsBlockNameUsable(rseIecplFacade, settingsProxy, cpuCoreObject, RseBlockClassType.DB, DBType.GlobalDB, dbName, out messageId);
        }
        return dbName;
    }

    /// <summary>
    /// Sets the time stamps in settings.
    /// </summary>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="fb">The fb.</param>
    /// <param name="fc">The fc.</param>
    /// <param name="db">The db.</param>
    /// <param name="globalDBs">The global DB's.</param>
    /// <param name="pbDb">The pb db.</param>
    /// <param name="pnioDb">The PN io DB.</param>
    private void SetTimestampsInSettings(IRseSettingsProxy settingsProxy, ICodeBlock fb, ICodeBlock fc, IDataBlock db,
                                         List<IDataBlock> globalDBs, IDataBlock pbDb, IDataBlock pnioDb)
    {
        // The generation time is stored in UTC. Each block's modified stamp is stored, or
        // DateTime.MinValue when the block is missing; the global DB stamps go through
        // UpdateTimeStampsOfLastGlobalDBs, and CheckIfBlocksAreModified compares against all of
        // these later.
        settingsProxy.TimeStampOfLastGeneration = DateTime.UtcNow;

        if (fb is not null)
            settingsProxy.TimeStampOfLastFB = fb.TimeStamps.Modified;
        else
            settingsProxy.TimeStampOfLastFB = DateTime.MinValue;

        if (db is not null)
            settingsProxy.TimeStampOfLastDB = db.TimeStamps.Modified;
        else
            settingsProxy.TimeStampOfLastDB = DateTime.MinValue;

        if (fc is not null)
            settingsProxy.TimeStampOfLastFC = fc.TimeStamps.Modified;
        else
            settingsProxy.TimeStampOfLastFC = DateTime.MinValue;
        settingsProxy.UpdateTimeStampsOfLastGlobalDBs(globalDBs);

        if (pbDb is not null)
            settingsProxy.TimeStampOfLastProfibusDPDB = pbDb.TimeStamps.Modified;
        else
            settingsProxy.TimeStampOfLastProfibusDPDB = DateTime.MinValue;

        if (pnioDb is not null)
            settingsProxy.TimeStampOfLastProfiNetIODB = pnioDb.TimeStamps.Modified;
        else
            settingsProxy.TimeStampOfLastProfiNetIODB = DateTime.MinValue;
    }

    /// <summary>
    /// Checks the block number.
    /// </summary>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="iMinBlockNumber">The i min block number.</param>
    /// <param name="iMaxBlockNumber">The i max block number.</param>
    /// <param name="errorInfo">Information describing the error.</param>
    /// <returns>true if it succeeds, false if it fails.</returns>
    private bool CheckBlockNumber(IRseSettingsProxy settingsProxy, int blockNumber, int iMinBlockNumber, int iMaxBlockNumber, out ErrorInfo errorInfo)
    {
        if (settingsProxy == null)
        {
            throw new ArgumentNullException("settingsProxy");
        }

        errorInfo = new ErrorInfo();
        bool returnValue = false;

        // -1 marks an empty entry and gets its own message. The range test is inclusive, so with
        // 1..2047 both 1 and 2047 pass, while 0 or 2048 fail with min and max formatted into the
        // message.
        if (blockNumber == -1)
        {
            errorInfo.ErrorState = ErrorState.Error;
            errorInfo.ErrorDescription = m_EmptyBlockNumberNotValid.ToString(CultureInfo.InvariantCulture);
        }
        else if (blockNumber < iMinBlockNumber || blockNumber > iMaxBlockNumber)
        {
            errorInfo.ErrorState = ErrorState.Error;
            errorInfo.ErrorDescription = string.Format(
                CultureInfo.InvariantCulture, m_BlockNumberOutOfRange.ToString(CultureInfo.InvariantCulture), iMinBlockNumber, iMaxBlockNumber);
        }
        else
        {
            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = string.Empty;
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// Checking if block number is usable
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockType">Type of the block.</param>
    /// <param name="dbType">Type of the db.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="messageId">Identifier for the message.</param>
    /// <returns>The block number is usable or not</returns>
    private ValueUsable IsBlockNumberUsable(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuCoreObject,
                                            RseBlockClassType blockType, DBType dbType, int blockNumber, out string messageId)
    {
        if (settingsProxy == null)
        {
            throw new ArgumentNullException("settingsProxy");
        }

        // Starts as Usable with MsgEmptyFeedback; only a block found at this number, or a clash
        // with another configured slot, changes that.
        messageId = "MsgEmptyFeedback";
        ValueUsable returnValue = ValueUsable.Usable;

        string typeOfBlockAtBlockNumber = "";
        // Only a single block at the number is examined; several blocks at one number are treated
        // here like none.
        IRSECoreObject[] blocks = cpuCoreObject.FindBlockByAddress(BlockService, blockType, blockNumber);
        if (blocks is { Length: 1 })
        {
            IRSECoreObject rseBlock = blocks[0];
            typeOfBlockAtBlockNumber = blocks[0].Subtype;
            if (rseIecplFacade.GetIecplBlObject(blocks[0]) is IBlock blBlock)
            {
                // A block already in RSE language can be reused for any requested slot.
                if (blBlock.Language == ProgrammingLanguage.RSE)
                {
                    returnValue = ValueUsable.Reusable;
                }
                else if (dbType is DBType.DB or DBType.GlobalDB or DBType.DiagnosticStatusDB or DBType.PB or DBType.PN)
                {
                    // DB related:
                    if (rseBlock.IsRSEBlock())
                    {
                        returnValue = ValueUsable.Reusable;
                    }
                    else
                    {
                        // A DB slot finding a non-RSE DB at the number is NotUsable; the message
                        // id is picked from that block's subtype, with the PROFIBUS, PROFINET and
                        // diagnostic status subtypes getting their own texts and DB.RSE49,
                        // DB.RSE5X or plain DB the generic one.
                        if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE125"))
                        {
                            messageId = "MsgUseExistingProfibusDBBlockNumber";
                        }
                        else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE126"))
                        {
                            messageId = "MsgUseExistingProfinetDBBlockNumber";
                        }
                        else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE127"))
                        {
                            messageId = "MsgUseExistingDiagnosticStatusDBNumber";
                        }
                        else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE49"))
                        {
                            messageId = "MsgDBBlockNumberExists";
                        }
                        else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE5X"))
                        {
                            messageId = "MsgDBBlockNumberExists";
                        }
                        else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB"))
                        {
                            messageId = "MsgDBBlockNumberExists";
                        }
                        returnValue = ValueUsable.NotUsable;
                    }
                }
                else
                {
                    // FB/FC related:
                    returnValue = ValueUsable.NotUsable;

                    // For FB and FC slots an existing non-RSE-language block at the number blocks
                    // it, with a message id matching the requested class.
                    if (blockType == RseBlockClassType.FB)
                    {
                        messageId = "MsgFBBlockNumberExists";
                    }
                    else if (blockType == RseBlockClassType.FC)
                    {
                        messageId = "MsgFCBlockNumberExists";
                    }

                    if (!IsRSEKnowHowProtected() && rseBlock is not null && rseBlock.IsRSEBlock())
                    {
                        returnValue = ValueUsable.Reusable;
                    }
                }
            }
        }

        // After the project lookup the number is checked against the numbers of the other RSE
        // slots in the settings; these checks can turn any earlier result into NotUsable.
        IsBlockNumberUsableAllFBNumbers(settingsProxy, blockType, dbType, blockNumber, ref messageId, ref returnValue);

        // The DB clash check runs whether or not a subtype was found, since IsRSEKnowHowProtected
        // returns true.
        if (typeOfBlockAtBlockNumber.Length > 0)
        {
            if (IsRSEKnowHowProtected())
            {
                IsBlockNumberUsableAllDBs(settingsProxy, blockType, dbType, blockNumber, ref messageId, ref returnValue);
            }
        }
        else
        {
            IsBlockNumberUsableAllDBs(settingsProxy, blockType, dbType, blockNumber, ref messageId, ref returnValue);
        }

        return returnValue;
    }

    /// <summary>
    /// Determines whether the RSE blocks are generated with the programming language RSE.
    /// </summary>
    /// <returns>Always true.</returns>
    public static bool IsWithProgrammingLanguageRSE()
    {
        // Constant result; GetCodeBlock, GetGlobalDBBlock and the know-how methods take their
        // RSE-language branch because of it.
        return true;
    }

    /// <summary>
    /// Checking if block is Know how protected
    /// </summary>
    /// <returns>The rse managed block is know how protected or not</returns>
    public static bool IsRSEKnowHowProtected()
    {
        // Constant result; UpdateBlockData, IsBlockNumberUsable, IsBlockNameUsable and the
        // protection methods branch on it.
        return true;
    }

    /// <summary>
    /// Checks the block name.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="settingsProxy">The settings proxy.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="rseBlockClassType">Type of the rse block class.</param>
    /// <param name="dbType">Type of the db.</param>
    /// <param name="blockName">Name of the block.</param>
    /// <param name="messageId">Identifier for the message.</param>
    /// <returns>The block name is usable or not</returns>
    private ValueUsable IsBlockNameUsable(IRSEIecplFacade rseIecplFacade, IRseSettingsProxy settingsProxy, IRSECoreObject cpuCoreObject, RseBlockClassType rseBlockClassType,
                                          DBType dbType, string blockName, out string messageId)
    {
        if (settingsProxy == null)
        {
            throw new ArgumentNullException("settingsProxy");
        }

        // Starts as Usable; the project lookup below can change it, and the settings checks at the
        // end can still turn it into NotUsable.
        messageId = "MsgEmptyFeedback";
        ValueUsable returnValue = ValueUsable.Usable;
        bool foundInRseBlock = false;

        string typeOfBlockAtBlockNumber = "";
        // The search passes RseBlockClassType.None rather than the requested class, so the block
        // found may be of any class.
        IRSECoreObject actRseBlock = cpuCoreObject.FindBlockByName(BlockService, RseBlockClassType.None, blockName);
        if (actRseBlock is not null)
        {
            bool isRSEBlock = actRseBlock.IsRSEBlock();
            if (rseIecplFacade.GetIecplBlObject(actRseBlock) is IBlock block)
            {
                // A block already in RSE language is reusable; blocks in other languages are
                // judged below by the requested slot.
                if (block.Language != ProgrammingLanguage.RSE)
                {
                    // DB slots are judged by the existing block's subtype: the diagnostic status
                    // subtype and plain DB are reusable only with RSE header data, the RSE DB
                    // subtypes listed next are always reusable, and any other subtype is NotUsable
                    // with MsgDBBlockNameExists.
                    if (dbType is not DBType.FB and not DBType.FC and not DBType.None)
                    {
                        //DB related:
                        typeOfBlockAtBlockNumber = actRseBlock.Subtype;
                        if (IsRSEKnowHowProtected())
                        {
                            if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE.DiagnosticStatus"))
                            {
                                if (isRSEBlock)
                                {
                                    returnValue = ValueUsable.Reusable;
                                }
                                else
                                {
                                    returnValue = ValueUsable.NotUsable;
                                }
                            }
                            else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE125") ||
                                     DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE126") ||
                                     DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE127") ||
                                     DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE199") ||
                                     DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE49") ||
                                     DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE5X"))
                            {
                                returnValue = ValueUsable.Reusable;
                            }
                            else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB"))
                            {
                                if (isRSEBlock)
                                {
                                    returnValue = ValueUsable.Reusable;
                                }
                                else
                                {
                                    returnValue = ValueUsable.NotUsable;
                                    messageId = "MsgDBBlockNameExists";
                                }
                            }
                            else
                            {
                                returnValue = ValueUsable.NotUsable;
                                messageId = "MsgDBBlockNameExists";
                                if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE125"))
                                {
                                    messageId = "MsgUseExistingProfibusDBBlockName";
                                }
                                else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE126"))
                                {
                                    messageId = "MsgUseExistingProfinetDBBlockName";
                                }
                                else if (DnnModule.EqualWithInvariantCulture(typeOfBlockAtBlockNumber, "DB.RSE127"))
                                {
                                    messageId = "MsgUseExistingDiagnosticStatusDBName";
                                }
                            }
                        }
                        else
                        {
                            if (isRSEBlock)
                            {
                                returnValue = ValueUsable.Reusable;
                            }
                            else
                            {
                                returnValue = ValueUsable.NotUsable;
                            }
                        }
                    }
                    else
                    {
                        //FB / FC related:
                        returnValue = ValueUsable.NotUsable;

                        // For FB, FC or None requests, an existing block in another language is
                        // reusable only with RSE header data; otherwise it is NotUsable with
                        // MsgBlockNameExists for FB, FC or DB class requests.
                        if (isRSEBlock)
                        {
                            returnValue = ValueUsable.Reusable;
                        }

                        if (returnValue == ValueUsable.NotUsable)
                        {
                            if (rseBlockClassType == RseBlockClassType.FB)
                            {
                                messageId = "MsgBlockNameExists";
                            }
                            else if (rseBlockClassType == RseBlockClassType.FC)
                            {
                                messageId = "MsgBlockNameExists";
                            }
                            else if (rseBlockClassType == RseBlockClassType.DB)
                            {
                                messageId = "MsgBlockNameExists";
                            }
                        }
                    }
                }
                else
                {
                    returnValue = ValueUsable.Reusable;
                }
            }
        }

        //If eveything is ok it's possible to test against the RSE blocks.
        CheckRSEBlockNames(settingsProxy, rseBlockClassType, dbType, blockName, ref messageId, ref returnValue, ref foundInRseBlock);
        // The settings checks run regardless of the project result; when several slots match, the
        // last one decides messageId.
        CheckSupportBlocksNames(settingsProxy, rseBlockClassType, dbType, blockName, ref messageId, ref returnValue, ref foundInRseBlock);

        return returnValue;
    }

    public void SetDB127SchonVorhanden(IRSEIecplFacade rseIecplFacade, IRSECoreObject plcCoreObject, IRseSettingsProxy settingsProxy)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        // Stores in the settings whether a diagnostic status DB exists on the controller; a null
        // controller counts as not existing, and a null settings proxy skips the write.
        bool allreadyExist = false;
        if (plcCoreObject is not null && GetWebDBBlock(rseIecplFacade, plcCoreObject) != null)
        {
            allreadyExist = true;
        }
        if (settingsProxy is not null)
        {
            settingsProxy.DB127SchonVorhanden = allreadyExist;
        }

    }

    public void SetHeaderNameAndCompileDB127IfExistAndOutOfDate(IRSEIecplFacade rseIecplFacade, object cpu)
    {
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        // cpu is cast directly; a null cpu does nothing.
        var cpuCoreObject = (IRSECoreObject)cpu;
        if (cpuCoreObject is not null)
        {
            IDataBlock dataBlock = GetWebDBBlock(rseIecplFacade, cpuCoreObject);
            if (dataBlock != null)
            {
                // SetRSE7HeaderName runs first on every call because || evaluates it before the
                // change state; the block is compiled when the header was changed or the block is
                // not Latest.
                if (SetRSE7HeaderName(dataBlock) || dataBlock.CurrentChangeState != ChangeState.Latest)
                {
                    dataBlock.Compile();
                }
            }
        }

    }

    private VELVOTROLibraryService PLCLibraryService
    {
        // Loaded once through the working context's DLC manager; m_WorkingContext is only set by
        // DeleteTADB and GenerateTADB, so one of them must run first. A load result of another
        // type becomes null and is loaded again on the next access.
        get
        {
            if (m_PLCLibraryService == null)
            {
                m_PLCLibraryService = m_WorkingContext.DlcManager.Load(m_sDlcServiceId_PLCLibraryService) as VELVOTROLibraryService;
            }

            return m_PLCLibraryService;
        }
    }


    private IIECPLSystemfolderService m_SystemFolderService;
    private IWorkingContext m_WorkingContext;
    /// <summary>
    /// Gets the system folder service.
    /// </summary>
    /// <value>The system folder service.</value>
    internal IIECPLSystemfolderService SystemFolderService
    {
        get
        {
            // Loaded lazily with the working context stored by DeleteTADB or GenerateTADB;
            // GenerateTADB reads this property before it uses m_SystemFolderService directly.
            if (m_SystemFolderService == null)
            {
                m_SystemFolderService = (IIECPLSystemfolderService)InstanceFactory.LoadDlc(typeof(IIECPLSystemfolderService), m_WorkingContext);
            }

            return m_SystemFolderService;
        }
    }

    public void DeleteTADB(IWorkingContext workingContext, object cpu, IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog)
    {
        if (settingsProxy == null)
        {
            throw new ArgumentNullException("settingsProxy");
        }

        // cpu must be an IRSECoreObject; the null check already casts it.
        if ((IRSECoreObject)cpu == null)
        {
            throw new ArgumentNullException("cpu");
        }

        var cpuCoreObject = (IRSECoreObject)cpu;

        m_WorkingContext = workingContext;

        // The settings are reset to the default number before the DB at that number is looked up;
        // the DB is deleted, and the removal logged, only when exactly one DB has that number.
        settingsProxy.DiagnosticStatusDBNumber = DefaultDiagnosticStatusDBNumber;

        IRSECoreObject blockTA_DB = GetTA_DB(cpuCoreObject, DefaultDiagnosticStatusDBNumber);
        if (blockTA_DB != null)
        {
            blockTA_DB.Delete();
            if (compileOutputLog != null)
            {
                compileOutputLog.Log("MsgRseSystemDiagnosticDBRemoved", "");
            }
        }
    }

    private IRSECoreObject GetTA_DB(IRSECoreObject parent, int iDiagnosticStatusDBNumber)
    {
        IRSECoreObject[] blocks;
        IRSECoreObject blockTaDb = null;
        // Returns the single DB at the given number, or null when the block service is missing or
        // the number matches no block or several.
        if (BlockService != null)
        {
            blocks = parent.FindBlockByAddress(BlockService, RseBlockClassType.DB, iDiagnosticStatusDBNumber);
            if (blocks is { Length: 1 })
            {
                blockTaDb = blocks[0];
            }
        }
        return blockTaDb;
    }

    //diagnostic status DB for PLC15xx

    public void GenerateTADB(IWorkingContext workingContext, object cpu, IRseInstanceData instanceData, IFeedbackLog compileOutputLog)
    {
        if (cpu == null)
        {
            throw new ArgumentNullException("cpu");
        }

        if (instanceData == null)
        {
            throw new ArgumentNullException("instanceData");
        }

        if (compileOutputLog == null)
        {
            throw new ArgumentNullException("compileOutputLog");
        }

        var cpuCoreObject = (IRSECoreObject)cpu;

        // Stores the working context first, since the lazy library and system folder services load
        // from it.
        m_WorkingContext = workingContext;

        // Reading the property forces the lazy load; the next line uses the field
        // m_SystemFolderService directly.
        _ = SystemFolderService;
        IRSECoreObject rseFolder = new RSECoreObject((ICoreObject)cpuCoreObject.GetSystemfolder(m_SystemFolderService));

        IRseSettingsProxy rseSettingsproxy = instanceData.SettingsProxy;
        string descriptionDiagnosticStatusDBName = rseSettingsproxy.DiagnosticStatusDBName;

        // The settings number is reset to the default before generation; GenerateTA_DB then writes
        // the cached value from the hardware configuration if one exists.
        rseSettingsproxy.DiagnosticStatusDBNumber = DefaultDiagnosticStatusDBNumber;

        IRSECoreObject blockTA_DB = GetTA_DB(cpuCoreObject, DefaultDiagnosticStatusDBNumber);

        // A missing DB is created and logged as created. An existing DB whose name differs from
        // the configured one is deleted and recreated with null as log, so only the renamed
        // message is written. An existing DB with the configured name is kept.
        if (blockTA_DB == null)
        {
            GenerateTA_DB(cpuCoreObject, rseFolder, rseSettingsproxy, DefaultDiagnosticStatusDBNumber, compileOutputLog);
            return;
        }

        if (blockTA_DB != null)
        {
            //Test the name.
            string tadbName = GetName(blockTA_DB);

            if (!DnnModule.EqualWithInvariantCulture(descriptionDiagnosticStatusDBName, tadbName))
            {
                blockTA_DB.Delete();
                GenerateTA_DB(cpuCoreObject, rseFolder, rseSettingsproxy, DefaultDiagnosticStatusDBNumber, null);
                compileOutputLog.Log("MsgRseSystemDiagnosticDBRenamed", "");
            }
        }
    }

    /// <summary>
    /// Name from the core attributes, or null when the block has none; GenerateTADB compares it
    /// with the configured name.
    /// </summary>
    private static string GetName(IRSECoreObject blockTA_DB)
    {
        string blockTADB_Name = null;
        var iCoreAttributes = blockTA_DB.GetAttributeSet<ICoreAttributes>();
        if (iCoreAttributes is not null)
        {
            blockTADB_Name = iCoreAttributes.Name;
        }
        return blockTADB_Name;
    }

    private void GenerateTA_DB(IRSECoreObject cpuObject, IRSECoreObject rseFolder, IRseSettingsProxy settingsProxy, int iDiagnosticStatusDBNumber, IFeedbackLog compileOutputLog)
    {
        string sDiagnosticStatusDBname = settingsProxy.DiagnosticStatusDBName;
        IBlock block = null;

        // Creation arguments carry name, title, comment, header family RSEDIAG and language KOP;
        // the block number passed in goes both into the arguments and into CreateDatablock.
        NameObjectCollection creationArgs = new NameObjectCollection();
        const ProgrammingLanguage language = ProgrammingLanguage.KOP;

        creationArgs.Add("CreatedByUI", false);
        creationArgs.Add("Name", sDiagnosticStatusDBname);
        creationArgs.Add("Title", "Diagnostic status DB");
        creationArgs.Add("Comment", "The diagnostic status DB for PLC15xx");
        // The settings number comes from GetRseDiagnosticStatusDBNumber, the cached value or the
        // default, independent of iDiagnosticStatusDBNumber used for the creation.
        int dbNumberRSE49 = GetRseDiagnosticStatusDBNumber(cpuObject);
        settingsProxy.DiagnosticStatusDBNumber = dbNumberRSE49;
        creationArgs.Add("Number", iDiagnosticStatusDBNumber);
        creationArgs.Add("HeaderFamily", "RSEDIAG");

        creationArgs.Add("Language", language);

        ICoreObject certainDataBlock = null;
        if (PLCLibraryService is not null)
        {
            // The library element with the fixed id is copied into the controller and passed as
            // the template for the new DB; the DB is created only when both the library service
            // and the block service are available.
            certainDataBlock = PLCLibraryService.FindAndCopyLibraryType("GUID:128ef315-dc68-49f2-b57a-17777e6fa519", (ICoreObject)cpuObject.TheObject, LibraryElementNamespace.GlobalLibrary, false);

            if (BlockService is not null)
            {
                block = ((IBlockFactoryLegacy)BlockService).CreateDatablock((ICoreObject)rseFolder.TheObject, sDiagnosticStatusDBname, iDiagnosticStatusDBNumber, certainDataBlock, language, creationArgs);
                if (block is not null)
                {
                    // Compile messages go to the log's feedback context, or nowhere when there is
                    // no log; after compiling, RSE is set as responsible client and the creation
                    // is logged.
                    block.FeedbackContext = compileOutputLog?.Context;
                    block.Compile();

                    SetMakeResponsibility(block, "RSE");
                    compileOutputLog?.Log("MsgRseSystemDiagnosticDBCreated", "");
                }
            }
        }
    }

    /// <summary>
    /// Sets the make data responsible client of a block.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="sValue">New value for responsibility attribute</param>
    private static void SetMakeResponsibility(IBlock block, string sValue)
    {
        // Writes the responsible client only while the time stamps are locked; a block without
        // time stamps is left unchanged.
        if (block != null && ((IBusinessLogicObject)block).CoreObject != null)
        {
            IRSECoreObject rseCoreObject = new RSECoreObject(((IBusinessLogicObject)block).CoreObject);

            IIECPLTimeStamps timeStamp = GetIECPLTimeStamp(rseCoreObject);
            if (timeStamp != null)
            {
                using (timeStamp.LockoutChanges())
                {
                    rseCoreObject.SetMakeDataResponsibleClient(sValue);
                }
            }
        }
    }

    private int GetRseDiagnosticStatusDBNumber(IRSECoreObject cpuObject)
    {
        // Returns the default unless the hardware basics facade's cache holds an
        // RseDiagnosticStatusDBNumber entry for this controller's object id; the cached unsigned
        // value is cast to int. Without m_WorkingContext or its DLC manager the default is
        // returned.
        int iDiagnosticStatus = DefaultDiagnosticStatusDBNumber;
        if (cpuObject != null && m_WorkingContext is not null && m_WorkingContext.DlcManager is not null)
        {
            var facade = (IHwcnBasicsFacade)m_WorkingContext.DlcManager.Load(HwcnBasicsFacade, true);

            if (facade is not null && facade.CacheService is not null)
            {
                if (facade.CacheService.LoadData<uint>(cpuObject.ObjectId, "RseDiagnosticStatusDBNumber", out uint iReturn) == CacheAccessCode.Ok)
                {
                    iDiagnosticStatus = (int)iReturn;
                }
            }
        }
        return iDiagnosticStatus;
    }

    private bool SetRSE7HeaderName(IDataBlock webDBBlock)
    {
        // Sets header name RSE7 when it differs and reports whether it changed, so the caller
        // compiles only after a real change or when the block is out of date.
        bool bRC = false;
        ICoreObject webBlockCoreObject = null;
        if (webDBBlock != null)
        {
            webBlockCoreObject = ((IBusinessLogicObject)webDBBlock).CoreObject;
        }
        if (webBlockCoreObject != null)
        {
            var r = webBlockCoreObject.GetAttributeSet(typeof(VelvoTroHeaderData)) as VelvoTroHeaderData;
            if (r is not null)
            {
                if (!DnnModule.EqualWithInvariantCulture("RSE7", r.HeaderName))
                {
                    r.HeaderName = "RSE7";
                    bRC = true;
                }
            }
        }
        return bRC;
    }

    #endregion

    public string GetBlockNameForNumber(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, int blockNumber, RseBlockClassType rseBlockClassType, out Siemens.Welrator.Rse.ErrorInfo errorInfo)
    {
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }
        if (rseIecplFacade == null)
        {
            throw new ArgumentNullException("rseIecplFacade");
        }

        // Exactly one block gives its name, or an empty string if it has no IECPL object, with
        // NoError. Several blocks give an empty name and a warning that the number is ambiguous.
        // No block gives an empty name and NoError.
        var returnValue = string.Empty;

        IRSECoreObject[] blocks = cpuCoreObject.FindBlockByAddress(BlockService, rseBlockClassType, blockNumber);
        if (blocks is { Length: 1 })
        {
            IIECPLObject actBlock = rseIecplFacade.GetIecplBlObject(blocks[0]);
            if (actBlock is not null)
            {
                returnValue = actBlock.Name;
            }
            errorInfo = new Siemens.Welrator.Rse.ErrorInfo(ErrorState.NoError, string.Empty);
        }
        else if (blocks is { Length: > 1 })
        {
            errorInfo = new Siemens.Welrator.Rse.ErrorInfo(
                ErrorState.Warning,
                new MultiLanguageString("GeneralError_BlockNumberAmbiguous",
                                        Path.GetFileNameWithoutExtension(GetType().Assembly.CodeBase),
                                        General.ResourceManager.BaseName).ToString(CultureInfo.InvariantCulture));
        }
        else
        {
            errorInfo = new Siemens.Welrator.Rse.ErrorInfo(ErrorState.NoError, string.Empty);
        }

        return returnValue;
    }

    /// <summary>
    /// Gets the fb block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="isSFM">The is SFM.</param>
    /// <returns>"Siemens.Welrator.PlcLanguages.Public.BlockLogic.IIECPLObject</returns>
    private ICodeBlock GetFBBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, int blockNumber, bool isSFM)
    {
        // isSFM is passed through to GetCodeBlock, where true demands RSE language or RSE header
        // data for the block found by number.
        return GetCodeBlock(rseIecplFacade, cpuCoreObject, RseBlockClassType.FB, blockNumber, isSFM);
    }

    /// <summary>
    /// Gets the fc block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="isSFM">The is SFM.</param>
    /// <returns>"Siemens.Welrator.PlcLanguages.Public.BlockLogic.IIECPLObject</returns>
    private ICodeBlock GetFCBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, int blockNumber, bool isSFM)
    {
        return GetCodeBlock(rseIecplFacade, cpuCoreObject, RseBlockClassType.FC, blockNumber, isSFM);
    }



    /// <summary>
    /// Gets the db block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <returns>"Siemens.Welrator.PlcLanguages.Public.BlockLogic.IIECPLObject</returns>
    private IDataBlock GetDBBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, int blockNumber)
    {
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        IDataBlock retDB = null;

        // Negative numbers are not looked up. A DB at the number is returned only when it is the
        // sole block there, is know-how protected and its source text holds the RSE DB49 header
        // markers; otherwise null.
        if (blockNumber > -1)
        {
            IRSECoreObject[] rseCoreObject = cpuCoreObject.FindBlockByAddress(BlockService, RseBlockClassType.DB, blockNumber);
            if (rseCoreObject is { Length: 1 })
            {
                if (rseIecplFacade.GetIecplBlObject(rseCoreObject[0]) is IDataBlock dataBlock && IsRSEDB49(dataBlock))
                {
                    retDB = dataBlock;
                }
            }
        }

        return retDB;
    }

    private bool IsRSEDB49(IDataBlock block)
    {
        if (block == null)
        {
            return false;
        }

        return block.IsKnowHowProtected && IsRsedb49WithAuthorFamilyAndName(block);
    }

    private static bool IsRsedb49WithAuthorFamilyAndName(IDataBlock block)
    {
        var comparisonMode = StringComparison.InvariantCulture;
        // All three header lines must appear in the source text, compared with invariant culture;
        // an empty text is no match.
        string sSyntacticText = ((IIECPLObject)block).SyntacticalText;

        if (string.IsNullOrEmpty(sSyntacticText))
        {
            return false;
        }

        return sSyntacticText.IndexOf("AUTHOR : WELRATOR", comparisonMode) >= 0 &&
               sSyntacticText.IndexOf("FAMILY : RSED", comparisonMode) >= 0 &&
               sSyntacticText.IndexOf("NAME : RSE4", comparisonMode) >= 0;
    }

    /// <summary>
    /// Gets the WEB DB block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <returns>"Siemens.Welrator.PlcLanguages.Public.BlockLogic.IIECPLObject</returns>
    private IDataBlock GetWebDBBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject)
    {
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        IDataBlock webBlock = null;
        IDataBlock dataBlock;
        List<IRSECoreObject> coreObjectList;
        bool bWebDBFound = false;

        //Get the DB by know-how protected subtype and by its type.
        coreObjectList = cpuCoreObject.GetListBlocksByTypeAndSubtype(BlockService, RseBlockClassType.DB, "DB.RSE127");
        // The subtype DB.RSE127 identifies the block only when exactly one DB has it; zero or
        // several fall through to the scan below.
        if (coreObjectList is { Count: 1 })
        {
            IRSECoreObject coreObject = coreObjectList[0];
            if (coreObject is not null)
            {
                dataBlock = rseIecplFacade.GetIecplBlObject(coreObject) as IDataBlock;
                if (dataBlock is not null)
                {
                    webBlock = dataBlock;
                    //There is always only 1 block in the list.
                    bWebDBFound = true;
                }
            }
        }

        //May it a not know how protected block.
        if (!bWebDBFound)
        {
            // Fallback: among KOP blocks with RSE header data, the first global DB whose text
            // contains the U_SubComponentFault declaration is taken, and null is returned when
            // none qualifies.
            coreObjectList = cpuCoreObject.GetListBlocksByTypeAndLanguage(BlockService, ProgrammingLanguage.KOP);
            bWebDBFound = RemoveNonRSEBlocks(ref coreObjectList);
            if (bWebDBFound)
            {
                foreach (IRSECoreObject coreObject in coreObjectList)
                {
                    dataBlock = rseIecplFacade.GetIecplBlObject(coreObject) as IDataBlock;
                    if (dataBlock is not null)
                    {
                        if (dataBlock.DatablockType.Type == DatablockType.Global)
                        {
                            if (IsDB127(dataBlock))
                            {
                                webBlock = dataBlock;
                                bWebDBFound = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        return webBlock;
    }

    /// <summary>
    /// Gets the global DB block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="blockName">Name of the block.</param>
    /// <param name="isSFM">The is SFM.</param>
    /// <returns>"Siemens.Welrator.PlcLanguages.Public.BlockLogic.IIECPLObject</returns>
    private IDataBlock GetGlobalDBBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, int blockNumber, string blockName, bool isSFM)
    {
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }
        // A null name throws, while an empty name only skips the name search.
        if (blockName == null)
        {
            throw new ArgumentNullException("blockName");
        }

        IList blockList;
        IDataBlock retDB = null;
        bool globalDBfound = false;

        int foundNumber = -1;

        //Search by use defined number
        if (blockNumber > -1)
        {
            // Stage one: the DB at the configured number, if it is the only block there and
            // global; with isSFM it must also be in RSE language.
            IRSECoreObject[] blocks = cpuCoreObject.FindBlockByAddress(BlockService, RseBlockClassType.DB, blockNumber);
            if (blocks is { Length: 1 })
            {
                if (rseIecplFacade.GetIecplBlObject(blocks[0]) is IDataBlock tmpDB)
                {
                    if (tmpDB.DatablockType.Type == DatablockType.Global)
                    {
                        if (tmpDB.Language == ProgrammingLanguage.RSE || !isSFM)
                        {
                            globalDBfound = true;
                            return tmpDB;
                        }
                    }
                }
            }
        }

        //Search by use defined name
        if (!globalDBfound && !string.IsNullOrEmpty(blockName))
        {
            // Stage two: the DB with the configured name, if global and in RSE language, or any
            // global DB with that name when isSFM is false.
            IRSECoreObject blockCoreObject =
                cpuCoreObject.FindBlockByName(BlockService, RseBlockClassType.DB, blockName);
            if (blockCoreObject is not null)
            {
                //The block exists and has the desired name, so test, if this is our RSE global DB.
                if (rseIecplFacade.GetIecplBlObject(blockCoreObject) is IDataBlock iDataBlockFound)
                {
                    if (iDataBlockFound.DatablockType.Type == DatablockType.Global && iDataBlockFound.Language == ProgrammingLanguage.RSE)
                    {
                        globalDBfound = true;
                        return iDataBlockFound;
                    }
                    else if (iDataBlockFound.DatablockType.Type == DatablockType.Global && !isSFM)
                    {
                        globalDBfound = true;
                        return iDataBlockFound;
                    }
                }
            }
        }

        if (!globalDBfound)
        {
            ProgrammingLanguage expectedLanguage;
            if (IsWithProgrammingLanguageRSE())
            {
                expectedLanguage = ProgrammingLanguage.RSE;
            }
            else
            {
                expectedLanguage = ProgrammingLanguage.AWL;
            }

            // Stage three: among RSE-language DBs the global one with the lowest number wins, e.g.
            // global DBs 60, 52 and 71 give 52. Returns null when no stage finds a global DB.
            blockList = cpuCoreObject.GetBlocksByTypeAndLanguage(
                        BlockService,
                        RseBlockClassType.DB,
                        expectedLanguage);
            if (blockList.Count > 0)
            {
                foreach (IRSECoreObject blockCoreObject in blockList)
                {
                    if (rseIecplFacade.GetIecplBlObject(blockCoreObject) is IDataBlock iDataBlockFound)
                    {
                        if (iDataBlockFound.DatablockType.Type == DatablockType.Global)
                        {
                            // Wenn noch nichts gefunden wurde, existierende GlobalDB in die Suche aufnehmen
                            if (foundNumber < 0)
                            {
                                foundNumber = ((IIECPLObject)iDataBlockFound).Number;
                                retDB = iDataBlockFound;
                            }
                            else if (foundNumber > ((IIECPLObject)iDataBlockFound).Number)
                            {
                                foundNumber = ((IIECPLObject)iDataBlockFound).Number;
                                retDB = iDataBlockFound;
                            }
                        }
                    }
                }
            }
        }
        return retDB;
    }

    /// <summary>
    /// Gets the code block.
    /// </summary>
    /// <param name="rseIecplFacade">The rse iecpl facade.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    /// <param name="blockType">Type of the block.</param>
    /// <param name="blockNumber">The block number.</param>
    /// <param name="isSFM">The is SFM.</param>
    /// <returns>"Siemens.Welrator.PlcLanguages.Public.BlockLogic.ICodeBlock</returns>
    private ICodeBlock GetCodeBlock(IRSEIecplFacade rseIecplFacade, IRSECoreObject cpuCoreObject, RseBlockClassType blockType, int blockNumber, bool isSFM)
    {
        if (cpuCoreObject == null)
        {
            throw new ArgumentNullException("cpuCoreObject");
        }

        ICodeBlock retBlock = null;

        // Stage one examines the block at the number, only when it is the sole block there. With
        // isSFM false any code block there is accepted; with isSFM true it must be in RSE
        // language, or be in AWL and carry RSE header data.
        if (blockNumber > -1)
        {
            IRSECoreObject[] blocks = cpuCoreObject.FindBlockByAddress(BlockService, blockType, blockNumber);
            if (blocks is { Length: 1 })
            {
                bool isRSEBlock = blocks[0].IsRSEBlock();
                if (rseIecplFacade.GetIecplBlObject(blocks[0]) is ICodeBlock codeBlock)
                {
                    if (IsWithProgrammingLanguageRSE())
                    {
                        if (codeBlock.Language == ProgrammingLanguage.RSE || !isSFM)
                        {
                            retBlock = codeBlock;
                        }
                        else if (codeBlock.Language == ProgrammingLanguage.AWL || !isSFM)
                        {
                            if (isRSEBlock)
                                retBlock = codeBlock;
                        }
                    }
                    else
                    {
                        if (codeBlock.Language == ProgrammingLanguage.AWL || !isSFM)
                        {
                            if (isRSEBlock)
                                retBlock = codeBlock;
                        }
                    }
                }
            }
        }

        if (retBlock is null)
        {
            IList alternativeBlocks;

            ProgrammingLanguage expectedLanguage;
            if (IsWithProgrammingLanguageRSE())
            {
                expectedLanguage = ProgrammingLanguage.RSE;
            }
            else
            {
                expectedLanguage = ProgrammingLanguage.AWL;
            }

            // Stage two, when stage one found nothing: scans the RSE-language blocks of the class
            // and keeps the last one with RSE header data, because the loop does not stop at a
            // match. Example: FBs 10 and 20 both qualifying and listed in that order give 20.
            alternativeBlocks = cpuCoreObject.GetBlocksByTypeAndLanguage(BlockService, blockType, expectedLanguage);
            if (alternativeBlocks.Count > 0)
            {
                foreach (IRSECoreObject rseCoreObject in alternativeBlocks)
                {
                    if (rseIecplFacade.GetIecplBlObject(rseCoreObject) is ICodeBlock alternativeCodeBlock)
                    {
                        if (rseCoreObject.IsRSEBlock())
                        {
                            retBlock = alternativeCodeBlock;
                        }
                    }
                }
            }
        }

        return retBlock;
    }

    /// <summary>
    /// Gets the OB85 core object.
    /// </summary>
    /// <param name="serviceProvider">Provides the block service to find the block.</param>
    /// <param name="plcCoreObject">The PLC core object.</param>
    /// <returns>IRSECoreObject.</returns>
    public static IRSECoreObject GetOb85CoreObject(IServiceProvider serviceProvider, IRSECoreObject plcCoreObject)
    {
        if (plcCoreObject is null)
        {
            throw new ArgumentNullException("plcCoreObject");
        }

        IRSECoreObject ob85CoreObject;
        // Fetches its own block service from the provider, so it needs no instance state; a null
        // provider, a missing service, or anything other than exactly one OB 85 gives null.
        IBlockService blockService = serviceProvider?.GetService(typeof(IBlockService)) as IBlockService;
        IRSECoreObject[] rseCoreObjects = blockService is not null
                                        ? plcCoreObject.FindBlockByAddress(blockService, RseBlockClassType.OB, 85)
                                        : null;

        if (rseCoreObjects is { Length: 1 })
        {
            ob85CoreObject = rseCoreObjects[0];
        }
        else
        {
            ob85CoreObject = null;
        }

        return ob85CoreObject;
    }

    /// <summary>
    /// Sets the name of and folder for OB85.
    /// </summary>
    /// <param name="instanceData">The instance data.</param>
    /// <param name="ob85Name">Name of the ob85.</param>
    /// <param name="cpuCoreObject">The PLC core object.</param>
    private void SetNameOfAndFolderForOB85(IRseInstanceData instanceData, string ob85Name, IRSECoreObject cpuCoreObject)
    {
        IRSEIecplFacade rseIecplFacade = instanceData;

        //Handling of RSE OB85 only the name is changed.
        if (ob85Name is not null && ob85Name.Length > 0)
        {
            // Only a non-empty name leads to any change; the OB85 is renamed if it has a code
            // block, then linked into the user-chosen folder from the settings.
            IRSECoreObject ob85CoreObject = GetOb85CoreObject(m_ServiceProvider, cpuCoreObject);

            if (ob85CoreObject is not null)
            {
                if (rseIecplFacade.GetIecplBlObject(ob85CoreObject) is ICodeBlock ob85Block)
                {
                    ob85Block.SetEntityName(ob85Name);
                }
                //Handling of user specified folder, where the OB85 has to be linked in
                IRSECoreObject parent = ob85CoreObject.GetParent();
                // Don't remove casting.
                IRSECoreObject ob85FolderInUserSpecifiedFolder = (IRSECoreObject)instanceData.SettingsProxy.Ob85BlockFolder;
                // The folder setting is cleared right after reading, so it is applied once; the
                // link is added only when the folder is set and differs from the OB's current
                // parent.
                instanceData.SettingsProxy.Ob85BlockFolder = null;
                if (ob85FolderInUserSpecifiedFolder != parent && ob85FolderInUserSpecifiedFolder is not null)
                {
                    ob85FolderInUserSpecifiedFolder.AddAggregatedElementsLink(ob85CoreObject);
                }
            }
        }
    }

    #region IDisposable Members

    public void Dispose()
    {
        // Runs the cleanup once and stops the finalizer, which otherwise would only raise the
        // missing-Dispose assertion.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~RseBlockService()
    {
        Dispose(false);
    }

    /// <summary>
    /// Only the disposing path removes event handlers and clears the cookie list. The assertion
    /// fails when disposing is false, that is when the finalizer reached an undisposed instance.
    /// m_Disposed is set in every case, so a second call does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!m_Disposed)
        {
            if (disposing)
            {
                // Free other state (managed objects).
                DeleteIBlockServiceRelatedEventHandler();
            }

            RseHelper.Assert(disposing,
                "Missing call to Dispose(). Registration to Services wasn't removed. May result in unnecessary memory consumption.");
        }
        m_Disposed = true;
    }



    #endregion
}
