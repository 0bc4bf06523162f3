/*
 * Manages the diagnostic alarms of one PLC object. At construction it looks up existing alarms in
 * two fixed number ranges and records an RseAlarmNumber per category. RegisterAlarm then hands out
 * one alarm object per pair of category and error text list ID, and WriteAlarms writes that
 * registered set into the PLC's system-diagnosis alarms, deletes entries no longer produced and
 * stamps a last-modified time when anything changed. Shared state is the category dictionary, two
 * number counters and a sorted dictionary keyed by AlarmKey. When used as a loadable component,
 * Attach must run before Init, and Init before RegisterAlarm or WriteAlarms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.RSE.Logic.BusinessLogic;


namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
  /// <summary>
  /// The manager class of the "RSE" diagnostic class.
  /// This is a facility class for a whole code for alarms.
  /// </summary>
  public class RseAlarmManager : IDiagnosticAlarmManager, Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Textlist.IDiagnosticAlarmManager, IDlc
  {
    /// <summary>
    /// Category-to-RseAlarmNumber map, filled and replaced only through InsertCategory and
    /// UpdateCategory and read through GetCategory; recreated empty by InitAllRseAlarmCategorys.
    /// </summary>
    private Dictionary<AlarmCategoryTypeId, RseAlarmNumber> m_DictionaryCategory;
    /// <summary>
    /// Counter behind GetNextFreeAlarmNumber; it holds the last number handed out, not the next
    /// one.
    /// </summary>
    private UInt32 m_NextFreeAlarmNumber;
    /// <summary>
    /// Counter behind GetNextFreeStandardAlarmNumber, also holding the last number handed out.
    /// </summary>
    private UInt32 m_NextFreeStandardAlarmNumber;

    /// <summary>
    /// Equals the first value GetNextFreeAlarmNumber returns after the counter is reset to 47.
    /// </summary>
    private const UInt32 c_NextFreeAlarmNumber = 48;
    /// <summary>
    /// Equals the first value GetNextFreeStandardAlarmNumber returns after the counter is reset to
    /// 303.
    /// </summary>
    private const UInt32 c_NextFreeStandardAlarmNumber = 304;

    #region member fields
    private ICoreObject m_PlcCoreObject;
    private IRseAlarmService m_RseAlarmService;
    private IRseSettingsProxy m_RseSettings;
    private IServiceProvider m_ServiceProvider;
    private IList<AlarmCategoryTypeId> m_SupportedAlarmCategories;
    /// <summary>
    /// Consulted by RegisterAlarm before a new alarm is created; the constructors and Init create
    /// it empty.
    /// </summary>
    private IDictionary<AlarmKey, IDiagnosticAlarm> m_ExistingDiagnosticAlarms;

    // we use a dictionary to get identified alarms if consecutiv alarmNumbers
    // AND a sortedDictionary because the dictionary has bad performance regarding
    // write methode. This construct appears to have good performance
    private SortedDictionary<AlarmKey, IDiagnosticAlarm> m_RegisteredAlarmsSorted;

    private IWorkingContext m_WorkingContext;
    private Version m_ProjectCompatibilityVersion;
    private IRseSettingsService m_RseSettingsService;
    private IRseDownloadCleanChecker m_RseDownloadCleanChecker;

    #endregion member fields

    #region properties

    private IRseSettingsService RseSettingsService
    {
      get
      {
        // Fetched once and cached; the direct cast throws InvalidCastException if the provider
        // returns an object of another type, and a null result is fetched again on the next
        // access.
        if (m_RseSettingsService == null)
          m_RseSettingsService = (IRseSettingsService)m_ServiceProvider.GetService(typeof(IRseSettingsService));
        return m_RseSettingsService;
      }
    }

    /// <summary>
    /// Retrieves the actual rse downloadCleanChecker      
    /// </summary>
    public IRseDownloadCleanChecker RseDownloadCleanChecker
    {
      get
      {
        // A null result from the provider is not cached, so later accesses ask the provider again.
        if (m_RseDownloadCleanChecker != null)
              return m_RseDownloadCleanChecker;
        m_RseDownloadCleanChecker = m_ServiceProvider.GetService(typeof(IRseDownloadCleanChecker)) as IRseDownloadCleanChecker;
        return m_RseDownloadCleanChecker;
      }
    }

    /// <summary>
    /// Retrieves the text list service.
    /// </summary>
    ITextListService TextListService
    {
      get
      {
        // Needs WorkingContext, which is set only by Attach; without it the DlcManager access
        // throws NullReferenceException.
        if (this.m_TextListService == null)
        {
          this.m_TextListService = ((WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.SystemDiagnosis.TextLists.ITextListService")) 
                                    as ITextListService);
        }
        return this.m_TextListService;
      }
    }

    private ITextListService m_TextListService;
    private Siemens.Automation.DomainServices.ITextList m_TextList254;

    ITextList TextList254
    {
      get
      {
        // Built once from the PLC object through the text list service and then reused by every
        // alarm CreateAlarm builds.
        if (this.m_TextList254 == null)
        {
          IRSECoreObject rseCoreObject = new RSECoreObject(m_PlcCoreObject);
          this.m_TextList254 = rseCoreObject.GetTextList254(TextListService);
        }
        return m_TextList254;
      }
    }

    /// <summary>
    /// Returns the compatibility version of the project
    /// </summary>
    public Version ProjectCompatibilityVersion
    {
      get
      {
        if (m_ProjectCompatibilityVersion == null)
        {
          // The provider is asked for an object registered under the Version type; if it has none,
          // this stays null and GetProjectCompatibilityVersionMajor and
          // GetProjectCompatibilityVersionBuild return -1.
          m_ProjectCompatibilityVersion = m_ServiceProvider.GetService(typeof(Version)) as Version;
        }
        return m_ProjectCompatibilityVersion;
      }
    }

    #endregion properties

    #region constructor

    /// <summary>
    /// This constructor builds all RseAlarmNames where the needed attribute are empty.
    /// </summary>
    public RseAlarmManager()
    {
      // Plc object and alarm service are still null here, so the scan only creates the empty
      // category dictionary and resets the counters; the registered-alarm dictionaries stay null
      // until Init runs.
      InitAllRseAlarmCategorys();
    }
    
    /// <summary>
    /// This constructor builds all RseAlarmNames where the needed attribute are empty.
    /// </summary>
    /// <param name="plcCoreObject">CoreObject of the plc</param>
    /// <param name="serviceProvider">ServiceProvider</param>
    /// <param name="rseSettings">The rse settings</param>
    /// <param name="supportedAlarmCategories">The supported alarm categories</param>
    public RseAlarmManager(ICoreObject plcCoreObject,
                           IServiceProvider serviceProvider, 
                           IRseSettingsProxy rseSettings,
                           IList<AlarmCategoryTypeId> supportedAlarmCategories)
    {
      // Only the service provider is checked; the other arguments may be null, and a null plc
      // object or alarm service makes the scan in InitAllRseAlarmCategorys return before it
      // starts.
      if (serviceProvider == null)
      {
        throw new ArgumentNullException("serviceProvider");
      }

      m_PlcCoreObject = plcCoreObject;
      m_ServiceProvider = serviceProvider;
      m_RseSettings = rseSettings;
      m_SupportedAlarmCategories = supportedAlarmCategories;
      // The alarm service must be fetched before InitAllRseAlarmCategorys, because that method
      // skips the whole scan when it is null.
      m_RseAlarmService = (IRseAlarmService)serviceProvider.GetService(typeof(IRseAlarmService));

      // just initialize member fields to avoid null values
      m_RegisteredAlarmsSorted = new SortedDictionary<AlarmKey, IDiagnosticAlarm>();
      m_ExistingDiagnosticAlarms = new Dictionary<AlarmKey, IDiagnosticAlarm>();

      InitAllRseAlarmCategorys();

    }

    private void InitAllRseAlarmCategorys()
    {
      // A fresh dictionary, so calling this again drops every category recorded by earlier scans.
      m_DictionaryCategory = new Dictionary<AlarmCategoryTypeId, RseAlarmNumber>();
      // this value is needed for getting alarms which where standard defined and don't originat form RSE.
      m_NextFreeAlarmNumber = 47;
      // The counters are reset to one below their first result; for example, the next
      // GetNextFreeStandardAlarmNumber call turns 303 into 304.
      m_NextFreeStandardAlarmNumber = 303;
      // read all RSE created alarms in the alarm map of the plc
      if (m_RseAlarmService == null || m_PlcCoreObject == null)
        return;
      // The loop visits 255 numbers from 1610619737 to 1610619991 inclusive, and each pass also
      // checks the number 256 higher, so 510 alarm numbers are probed in all.
      for (UInt32 alarmNumber = 1610619737;
        alarmNumber <= 1610619991; alarmNumber++)
      {
        InitRseAlarmCategory(alarmNumber);
        InitRseAlarmCategory(alarmNumber + 256);
      }
    }

    /// <summary>
    /// Skips the number, with no error, when no alarm exists, when text 1 in the invariant culture
    /// is empty, when no positive error text list ID can be read from it, or when the name gives an
    /// unknown category.
    /// </summary>
    private void InitRseAlarmCategory(UInt32 alarmNumber)
    {
      IAlarm alarm = m_RseAlarmService.GetExistingAlarm(m_PlcCoreObject, alarmNumber);
      if (alarm == null)
      {
        return;
      }
      Int32 errorTextListID;
      AlarmCategoryTypeId CategoryId;
      

      // get format string
      string formatString = alarm.TextCollection.GetText(1, System.Globalization.CultureInfo.InvariantCulture);
      if (String.IsNullOrEmpty(formatString))
      {
        return;
      }

      errorTextListID = GetErrorTextListID(formatString);
      if (errorTextListID <= 0)
      {
        return;
      }
      // get Name: 
      String[] alarmNameParts = alarm.NameParts;
      // Alarmname syntax: "E4_" AlarmID "_" AlarmType ...
      CategoryId = GetCategoryId(alarm.Name);
      if (CategoryId == AlarmCategoryTypeId.UNKNOWN_CATEGORY)
      {
        return;
      }
      // alarm is E4 one
      // put in dictionary
      new Siemens.Welrator.Rse.Logic.BusinessLogic.RseAlarmNumber(this, alarmNumber, CategoryId, errorTextListID);
    }


    /// <summary>
    /// Reads the four characters after the first "_0" occurrence as hexadecimal, for example
    /// "E4_0410_000" gives "0410", which is 1040, cast to the enum; a name without "_0" yields 0,
    /// and non-hex characters make Convert.ToUInt32 throw FormatException.
    /// </summary>
    private static AlarmCategoryTypeId GetCategoryId(string name)
    {
      // get Category name -
      UInt32 categoryId = 0;
      // "E4_0410_000..."
      int iPos = name.IndexOf("_0", StringComparison.InvariantCulture);
      if (iPos >= 0)
      {
        categoryId = Hex2Decimal(name.Substring(iPos + 1, 4));
      }
      return (AlarmCategoryTypeId)categoryId;
    }

    private static uint Hex2Decimal(string sHexNumber)
    {
      // Base 16 parsing accepts upper and lower case hex digits.
      return (System.Convert.ToUInt32(sHexNumber, 16));
    }

    private static int GetErrorTextListID(string sText)
    {
      int errorTextListID = -1;
      if (!String.IsNullOrEmpty(sText))
      {

        Int32 iPos;
        // format text string is:
        // %FC17005@1W%t##@1W@1K %*@1K %W
        // 012345678901234567
        //           1         
        // but there are situations where the length of the errorID is 4 digits
        // %FC17004@1W%t#@1W@1K Kammer_1_Druck@@1K       %W (Digits 1-4 (%FC17, start @6, length 4))
        //
        //          ."@1W%t###@1W"
        //          ."@1W%t##@1W@1K"
        iPos = sText.IndexOf("@1W%t#", StringComparison.InvariantCulture);
        if (iPos >= 0)
        {
          // @1K
          string sNumbers = sText.Substring(iPos + 6, 5); // #@1W@1K 
          iPos = sNumbers.IndexOf("K@", StringComparison.InvariantCulture);
          if (iPos >= 0)
          {
            // Convert.ToInt32 throws FormatException if the characters before "K@" are not decimal
            // digits; an empty prefix also throws.
            errorTextListID = System.Convert.ToInt32(sNumbers.Substring(0, iPos), 10);
          }
        }
      }
      return errorTextListID;
    }

    #endregion constructor

    #region methods

    /// <inheritdoc/>
    public Siemens.Welrator.SystemDiagnosis.Alarmhandling.IStlCodeGenAlarm RegisterAlarm(Int32 categoryId, Int32 errorTextListID)
    {
      // Integer overload for the system-diagnosis interface; it casts the category to the enum and
      // uses the lookup below.
      return RegisterAlarm((AlarmCategoryTypeId)categoryId, errorTextListID);
    }

    /// <summary>
    /// Register an existing alarmtype for usage
    /// </summary>
    /// <param name="categoryId">the alarmtype</param>
    /// <param name="errorTextListID">the unique ID</param>
    /// <returns>the instance created by RSE for the users</returns>
    public IStlCodeGenAlarm RegisterAlarm(AlarmCategoryTypeId categoryId, Int32 errorTextListID)
    {
      IDiagnosticAlarm alarm = null;

      // AlarmKey orders by category and then by ID, so a second request for the same pair finds
      // the first instance and every caller shares one alarm object per pair.
      var key = new AlarmKey(categoryId, errorTextListID);
      if (!m_RegisteredAlarmsSorted.TryGetValue(key, out alarm))
      {
        // try to find in m_ExistingDiagnosticAlarms
        if (m_ExistingDiagnosticAlarms.TryGetValue(key, out
            alarm))
        {
          // An existing alarm is moved into the registered set so that WriteAlarms writes it.
          m_RegisteredAlarmsSorted.Add(key, alarm);
        }
        // alarm does not exist -> create a new new RseAlarm instance
        else if (m_SupportedAlarmCategories.Contains(categoryId))
        {
          // Only categories in the supported list may create new alarms; the list is supplied to
          // the constructor or computed in Init.
          alarm = CreateAlarm(categoryId, errorTextListID);
          m_RegisteredAlarmsSorted.Add(key, alarm);
        }
        else
        {
          // this is a bug. The needed alarmtype was not prepared by engineering
          string sInfo = "Alarmtype was not prepared by engineering. " + categoryId.ToString();
          // The assertion is followed by an exception, so an unsupported category never yields an
          // alarm.
          RseHelper.Assert(false, sInfo);
          throw new RseException(sInfo);
        }
      }

      // Returns null if the stored alarm does not implement IStlCodeGenAlarm.
      return alarm as IStlCodeGenAlarm;
    }  
    #endregion RseAlarm methods

    #region public API for alarm handling
    
    /// <summary>
    /// Write all the in rse stringStreamDiagnosticAlarm registered alarms into the infocenter-system-datareferences (plant hierarchy)
    /// </summary>
    public void WriteAlarms()
    {

      // foreach RSE created alarm, check if we already create it in the past.
      if (m_RegisteredAlarmsSorted != null &&
        m_RegisteredAlarmsSorted.Values != null)
      {
        // Both snapshots are taken before any alarm is written; the first keeps the original state
        // for later comparison, and from the second every alarm still produced is removed, so what
        // remains is deleted.
        ICoreObjectCollection PlcSysDiagAlarms_beforeWrite = m_RseAlarmService.GetAllSysDiagAlarms(m_PlcCoreObject);
        ICoreObjectCollection PlcSysDiagAlarms_afterWrite = m_RseAlarmService.GetAllSysDiagAlarms(m_PlcCoreObject); ;

        // whether at least on alarm was modified or deleted
        bool alarmsModified = false;

        // whether or not any alarms were created before----------------
        bool bFirstWrite_without_Alarms = (PlcSysDiagAlarms_beforeWrite.Count <= 0);


        // Hands the settings and alarm services to DiagnosticAlarm as shared static state for the
        // write loop; the reset to null after the loop must follow it.
        DiagnosticAlarm.WriteDataStaticInit(RseSettingsService, m_RseAlarmService);

        // write or update existing akarms
        foreach (IDiagnosticAlarm alarm in m_RegisteredAlarmsSorted.Values)
        {
          if (!bFirstWrite_without_Alarms)
          {
            // remove from alarmsToDelete list
            ICoreObject alarmLocal = alarm.WriteDataAlarmsExist(RseSettingsService);
            if (alarmLocal != null)
            {
              // check whether some alarms were modified
              if ((alarmLocal.IsDeleted == true) || (alarmLocal.IsModified == true))
                alarmsModified = true;
            }

            if (alarmLocal != null)
            {
              // A matched object is taken off the list so the deletion loop below leaves it alone.
              PlcSysDiagAlarms_afterWrite.Remove(alarmLocal);
            }
          }
          else
          {
            alarm.WriteData(RseSettingsService);
          }
        }

        // cleanup;
        DiagnosticAlarm.WriteDataStaticInit(null, null);

        // dropped alarms will be deleted now
        foreach (ICoreObject oldAlarmToDelete in PlcSysDiagAlarms_afterWrite)
        {
          if (oldAlarmToDelete == null)
            continue;
          // Objects already deleted or being deleted are skipped, so only live leftovers are
          // deleted and counted as a change.
          if (oldAlarmToDelete.IsDeleted == false && oldAlarmToDelete.IsDeleting == false)
          {
            oldAlarmToDelete.Delete();
            alarmsModified = true;
          }
        }
        PlcSysDiagAlarms_afterWrite.Clear();
        PlcSysDiagAlarms_afterWrite.Dispose();

        if (alarmsModified == false)
        {
          // the content of RseAlarm instance could be equal, but the object could still be modified,
          // because of changes in the AlarmName (With the switch to RSE V14, we added an suffix to the Alarmname.)
          ICoreObjectCollection PlcSysDiagAlarms_afterWrite_recalculated = m_RseAlarmService.GetAllSysDiagAlarms(m_PlcCoreObject);

          // before WriteAlarms()
          if (PlcSysDiagAlarms_afterWrite_recalculated.Count != PlcSysDiagAlarms_beforeWrite.Count)
          {
            alarmsModified = true;
          }
          else
          {           
            // A fourth snapshot serves as the iteration source, so that removing items from the
            // other two collections does not disturb the loop.
            ICoreObjectCollection oldAlarms = m_RseAlarmService.GetAllSysDiagAlarms(m_PlcCoreObject);
            foreach (ICoreObject oldAlarm in oldAlarms)
            {
              if (PlcSysDiagAlarms_beforeWrite.Contains(oldAlarm))
              {
                PlcSysDiagAlarms_afterWrite_recalculated.Remove(oldAlarm);
                PlcSysDiagAlarms_beforeWrite.Remove(oldAlarm);
              }
              else
              {
                alarmsModified = true;
                break;
              }
            }
            oldAlarms.Clear();
            oldAlarms.Dispose();
            oldAlarms = null;

            if (alarmsModified == false)
            {
              // Any element left in either collection after the pairwise removal means the two
              // sets differ.
              if (PlcSysDiagAlarms_afterWrite_recalculated.Count != 0
                  ||
                  PlcSysDiagAlarms_beforeWrite.Count != 0)
              {
                alarmsModified = true;
              }
            }
          }
          PlcSysDiagAlarms_afterWrite_recalculated.Clear();
          PlcSysDiagAlarms_afterWrite_recalculated.Dispose();
          PlcSysDiagAlarms_afterWrite_recalculated = null;
        }

        PlcSysDiagAlarms_beforeWrite.Clear();
        PlcSysDiagAlarms_beforeWrite.Dispose();
        PlcSysDiagAlarms_beforeWrite = null;

        // The timestamp is written only when something was written, deleted or renamed, so
        // unchanged runs leave it untouched.
        if (alarmsModified == true)
        {
          SetSysDiagAlarmLastModifiedTime();
        }
      }
    }
    #endregion public API for alarm handling

#region PortalCoreFramework

    /// <summary>Get the WorkingContext</summary>
    public IWorkingContext WorkingContext
    {
      get { return m_WorkingContext; }
    }

    /// <summary>Name of the class</summary>
    public string ClassName
    {
      get { return GetType().FullName; }
    }

    /// <inheritdoc/>
    public bool Attach(IWorkingContext workingContext)
    {
      // Stores the context that Init, TextListService and SetSysDiagAlarmLastModifiedTime depend
      // on; it always reports success.
      m_WorkingContext = workingContext;
      return true;
    }

    /// <inheritdoc/>
    public void PostAttach()
    {
    }

    /// <inheritdoc/>
    public void PreDetach()
    {
    }

    /// <inheritdoc/>
    public IDlc Clone(IWorkingContext workingContext)
    {
      // Cloning is not supported; it always returns null.
      return null;
    }

    /// <inheritdoc/>
    public PreDetachResults CanUnload
    {
      get { return PreDetachResults.Okay; }
    }

    /// <inheritdoc/>
    public void Detach()
    {
    }

    /// <inheritdoc/>
    public void Init(ICoreObject plcCoreObject)
    {
      // Unlike the four-argument constructor, Init builds its own service provider and does not
      // rescan existing alarms, so the category dictionary and counters stay as the constructor
      // left them.
      m_PlcCoreObject = plcCoreObject;

      IRseInstanceData serviceProvider = null;
      var rseLogic = WorkingContext.DlcManager.Load("Siemens.Simatic.Rse.Logic.Services.RseBusinessLogic") as IRseBusinessLogic;
      // If the business logic cannot be loaded or no plc object is given, the service provider
      // becomes null while the earlier settings, categories and alarm service are kept.
      if (rseLogic != null && m_PlcCoreObject != null)
      {
        serviceProvider = new RseInstanceData(GetRseIecplFacade(rseLogic),
                                              new RSECoreObject(m_PlcCoreObject),
                                              new ObjectFrameAccessorService(),
                                              rseLogic,
                                              true);
      }
      m_ServiceProvider = serviceProvider;

      // get rseSettings
      if (serviceProvider != null)
      {
        m_RseSettings = serviceProvider.SettingsProxy;
        m_SupportedAlarmCategories = RseAlarmTemplateService.GetSupportedAlarmCategories(serviceProvider);
        m_RseAlarmService = (IRseAlarmService)serviceProvider.GetService(typeof(IRseAlarmService));
      }

      // Replaces both alarm dictionaries, so every alarm registered before Init is forgotten.
      m_RegisteredAlarmsSorted = new SortedDictionary<AlarmKey, IDiagnosticAlarm>();
      m_ExistingDiagnosticAlarms = new Dictionary<AlarmKey, IDiagnosticAlarm>();
    }

    /// <summary>
    /// Gets the RSE Iecpl facade.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    /// <returns></returns>
    private IRSEIecplFacade GetRseIecplFacade(IServiceProvider serviceProvider)
    {
      IRSEIecplFacade iecplFacade = null;

      // Only the concrete RseBusinessLogic type yields a facade; any other provider gives null.
      var rseLogic = serviceProvider as RseBusinessLogic;
      if (rseLogic != null)
      {
        iecplFacade = new RseIecplFacade(rseLogic.WorkingContext);
      }

      return iecplFacade;
    }

#endregion PortalCoreFramework

    private void SetSysDiagAlarmLastModifiedTime()
    {
      // Does nothing unless a plc object exists and Attach has stored a working context.
      if (m_PlcCoreObject != null &&
          m_WorkingContext != null)
      {
        // save time for fast dirty checks
        var rseCoreObject = new RSECoreObject(m_PlcCoreObject);
        rseCoreObject.SetSysDiagAlarmLastModifiedTime(m_WorkingContext);
      }
    }

    /// <summary>
    /// Create the correct instance depending on the compatibility level of the project.
    /// All other aspects behind this implemntation will be the same 
    /// </summary>
    private IDiagnosticAlarm CreateAlarm(AlarmCategoryTypeId categoryId, Int32 errorTextListID)
    {
      int version = this.GetProjectCompatibilityVersionMajor();
      
      // Since && binds tighter than ||, this reads as major 12, or major 13 with build 0. Example:
      // a version "13.0" has Build -1, so it falls through to the V13SP1 branch, while "13.0.0"
      // picks V12.
      if (version == 12 || version == 13 && this.GetProjectCompatibilityVersionBuild() == 0)
      {
        DiagnosticAlarmV12 alarm  = new DiagnosticAlarmV12 (categoryId, m_PlcCoreObject, m_ServiceProvider,
                                        errorTextListID, this.TextList254);
        if (alarm != null)
          alarm.SetAlarmSendAndAckTemplate();
        return alarm;
      }
      if (version == 13)
      {
        DiagnosticAlarmV13SP1 alarm = new DiagnosticAlarmV13SP1(categoryId, m_PlcCoreObject, m_ServiceProvider,
                                        errorTextListID, this.TextList254, this);
        if (alarm != null)
          alarm.SetAlarmSendAndAckTemplate();
        return alarm;
      }

      // Every other major version, including -1 when no project version is available, gets the V14
      // alarm.
      DiagnosticAlarm alarmBase = new DiagnosticAlarm_V14(categoryId, m_PlcCoreObject, m_ServiceProvider,
                                        errorTextListID, this.TextList254, this);
      if (alarmBase != null)
        alarmBase.SetAlarmSendAndAckTemplate();
      return alarmBase;
    }

    private int GetProjectCompatibilityVersionMajor()
    {
      int version = -1;
      if (this.ProjectCompatibilityVersion != null)
        version = this.ProjectCompatibilityVersion.Major;
      return version;
    }

    private int GetProjectCompatibilityVersionBuild()
    {
      int version = -1;
      if (this.ProjectCompatibilityVersion != null)
        version = this.ProjectCompatibilityVersion.Build;
      return version;
    }

    #region IDiagnosticAlarmManager Members

    /// <inheritdoc/>
    public void UpdateAlarmWidths(IDictionary<int, int> alarmWidths)
    {
      if (alarmWidths == null)
      {
        throw new ArgumentNullException("alarmWidths");
      }

      // Only registered alarms whose alarm number appears as a key receive a width, and only
      // widths from 1 to 255; all others keep their current width.
      foreach (IDiagnosticAlarm alarm in m_RegisteredAlarmsSorted.Values)
      {
        IStlCodeGenAlarm stlAlarm = alarm as IStlCodeGenAlarm;
        if (stlAlarm != null && alarmWidths.Keys.Contains((int)stlAlarm.AlarmNumber))
        {
          Int32 width = alarmWidths[(int)stlAlarm.AlarmNumber];
          if (width > 0 && width < 256)
          {
            stlAlarm.SetAggreatedWith(width);
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Returns null when the category has no entry.
    /// </summary>
    internal RseAlarmNumber GetCategory(AlarmCategoryTypeId m_CategoryId)
    {
      RseAlarmNumber CategoryName = null;
      bool bSuccess = false;

      if (m_DictionaryCategory.ContainsKey(m_CategoryId))
      {
        bSuccess = m_DictionaryCategory.TryGetValue(m_CategoryId, out CategoryName);
      }
      else
      {
        bSuccess = false;
      }

      if (bSuccess == false)
      {
        CategoryName = null;
      }

      return CategoryName;
    }

    internal void InsertCategory(AlarmCategoryTypeId m_CategoryId, RseAlarmNumber category)
    {
      // Dictionary.Add throws ArgumentException if the category already has an entry;
      // UpdateCategory replaces one instead.
      m_DictionaryCategory.Add(m_CategoryId, category);
    }
    internal void UpdateCategory(AlarmCategoryTypeId m_CategoryId, RseAlarmNumber category)
    {
      // Remove followed by Add inserts or replaces without throwing when the category is absent.
      m_DictionaryCategory.Remove(m_CategoryId);
      m_DictionaryCategory.Add(m_CategoryId, category);
    }

    internal UInt32 GetNextFreeAlarmNumber()
    {
      // The number stops at 254: from 253 a call returns 254, and each later call returns 254
      // again.
      if (m_NextFreeAlarmNumber < 254)
      {
        m_NextFreeAlarmNumber++;
      }
      // Skips 94 and 95, 112 to 117, and 128; for example, a counter at 111 goes to 112 and then
      // to 118, which is returned.
      if (m_NextFreeAlarmNumber == 94)
        m_NextFreeAlarmNumber = 96;
      if (m_NextFreeAlarmNumber == 112)
        m_NextFreeAlarmNumber = 118;
      if (m_NextFreeAlarmNumber == 128)
        m_NextFreeAlarmNumber = 129;
      return m_NextFreeAlarmNumber;
    }

    internal UInt32 GetNextFreeStandardAlarmNumber()
		{
      // Same scheme in the higher range: it stops at 510 and skips 350 and 351, 368 to 372, and
      // 384.
      if (m_NextFreeStandardAlarmNumber < 510)
      {
        m_NextFreeStandardAlarmNumber++;
      }
      if (m_NextFreeStandardAlarmNumber == 350)
        m_NextFreeStandardAlarmNumber = 352;
      if (m_NextFreeStandardAlarmNumber == 368)
        m_NextFreeStandardAlarmNumber = 373;
      if (m_NextFreeStandardAlarmNumber == 384)
        m_NextFreeStandardAlarmNumber = 385;
      return m_NextFreeStandardAlarmNumber;
    }

    /// <summary>
    /// Internal used class for aggregation of categoryId and ErrorTextlist ID into one comparable.
    /// The aggregation enhances the sort performance
    /// </summary>
    class AlarmKey : System.IComparable
    {
      public int m_ErrorTextListID;
      public AlarmCategoryTypeId m_CategoryId;

      public AlarmKey(AlarmCategoryTypeId categoryId, int errorTextListID)
      {
        m_CategoryId = categoryId;
        m_ErrorTextListID = errorTextListID;
      }

      /// <summary>
      /// Category decides first and the ID only breaks ties: (5, 9) is less than (6, 1), and (5, 2)
      /// is less than (5, 9).
      /// </summary>
      public static bool operator <(AlarmKey a, AlarmKey b)
      {
        bool isLess = false;
        if (a.m_CategoryId < b.m_CategoryId)
          isLess = true;
        else
        {
          if ((a.m_CategoryId == b.m_CategoryId) &&
             (a.m_ErrorTextListID < b.m_ErrorTextListID))
            isLess = true;
        }

        return isLess;
      }

      public static bool operator >(AlarmKey a, AlarmKey b)
      {
        bool isMore = false;

        if (a.m_CategoryId > b.m_CategoryId)
          isMore = true;
        else
        {
          if ((a.m_CategoryId == b.m_CategoryId) &&
             (a.m_ErrorTextListID > b.m_ErrorTextListID))
            isMore = true;
        }

        return isMore;
      }

      #region IComparable Members

      int System.IComparable.CompareTo(object obj)
      {
        int compareTo;
        if (obj == null)
        {
          // Any key is greater than null; an object of another type throws ArgumentException
          // below.
          compareTo = 1;
          return compareTo;
        }

        AlarmKey o = obj as AlarmKey;
        if (o != null)
        {
          // When neither operator holds, category and ID are both equal and the keys count as the
          // same entry.
          if (this < o)
            compareTo = -1;
          else if (this > o)
            compareTo = 1;
          else
            compareTo = 0;
        }
        else
        {
          throw new ArgumentException("Object is not a AlarmKey");
        }

        return compareTo;
      }

      #endregion
    }
  }
}
