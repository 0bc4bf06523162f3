using System.Linq;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Assertion;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Types.Interfaces;

using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.BrowsingInterfaces;
using Siemens.Automation.DomainServices.Implementation;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Navigation;

using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Polling;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.UI.Wizard;
using Siemens.Automation.UI.Controls.ContextMenu;
using Siemens.Automation.FrameApplication;

using CctAccess = Siemens.Automation.FrameApplication.CctAccess;
using FinalBlockFilter = Siemens.Welrator.PlcLanguages.IdentManager.FinalBlockFilter;
using Poll = Siemens.Automation.UI.Controls.Polling.PollingBehaviorSkeleton;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  #region PSConstants

  /// <summary>
  /// provides types for the program identifier factory
  /// </summary>
  public class PSConstants
  {
    /// <summary>
    /// Internal ids shared by the program structure grid classes; changing a tooltip or DB id
    /// string breaks its resource lookup.
    /// </summary>
    internal const string s_GridLayout = "GridLayout";
    internal const string s_DomainGridScrollToItemCommandId = "DomainGrid.ScrollToGridItem";

    #region Param ID's of the attributes

    /// <summary>
    /// the tooltip for the "not called yet" icon in the program structure grid
    /// </summary>
    internal const string s_NotCalledId = "ToolTip.NotCalled";

    /// <summary>
    /// the tooltip for the "not used yet" icon in the program structure grid
    /// </summary>
    internal const string s_DBNotUsed = "ToolTip.DBNotUsed";

    /// <summary>
    /// the tooltip for the "not compiled" icon in the program structure grid
    /// </summary>
    internal const string s_CompileId = "ToolTip.Compile";

    /// <summary>
    /// the tooltip for the "interface change" icon in the program structure grid
    /// </summary>
    internal const string s_InterfaceChangeId = "ToolTip.InterfaceChange";

    /// <summary>
    /// the tooltip for the "timestamp conflict" icon in the program structure grid
    /// </summary>
    internal const string s_TimestampConflictId = "ToolTip.TimestampConflict";

    /// <summary>
    /// the tooltip for the "inconsistent" icon in the program structure grid
    /// </summary>
    internal const string s_InconsistentId = "ToolTip.Inconsistent";

    /// <summary>
    /// the tooltip for the "not existing" icon in the program structure grid
    /// </summary>
    internal const string s_NotExistId = "ToolTip.NotExist";

    /// <summary>
    /// the tooltip for the "duplicates" icon in the program structure grid
    /// </summary>
    internal const string s_DuplicatesId = "ToolTip.Duplicates";

    /// <summary>
    /// the tooltip for the "know-how protected" icon in the program structure grid
    /// </summary>
    internal const string s_KnowhowProtectedId = "ToolTip.KnowhowProtected";

    /// <summary>
    /// the tooltip for the "call" icon in the program structure grid
    /// </summary>
    internal const string s_InterfaceCall = "ToolTip.InterfaceCall";

    /// <summary>
    /// The tooltip for the "uc call" icon in the program structure grid.
    /// </summary>
    internal const string s_UcCall = "ToolTip.UCCall";

    /// <summary>
    /// The tooltip for the "cc call" icon in the program structure grid.
    /// </summary>
    internal const string s_CcCall = "ToolTip.CCCall";

    /// <summary>
    /// The tooltip for the "recursive call" icon in the program structure grid.
    /// </summary>
    internal const string s_RecCall = "ToolTip.RecCall";

    /// <summary>
    /// The tooltip for the "recursive uc call" icon in the program structure grid.
    /// </summary>
    internal const string s_RecUcCall = "ToolTip.RecUCCall";

    /// <summary>
    /// The tooltip for the "recursive cc call" icon in the program structure grid.
    /// </summary>
    internal const string s_RecCcCall = "ToolTip.RecCCCall";

    /// <summary>
    /// the tooltip for the "recursive interface" icon in the program structure grid
    /// </summary>
    internal const string s_RecInterface = "ToolTip.RecInterface";

    /// <summary>
    /// the tooltip for the "indirect call" icon in the program structure grid
    /// </summary>
    internal const string s_IndirectCall = "ToolTip.IndirectCall";

    /// <summary>
    /// The tooltip for the "not compiled" icon of an UDT in the program structure grid
    /// </summary>
    internal const string s_CompileUdtId = "ToolTip.CompileUDT";

    #region DB names

    /// <summary>
    /// the id for an instance DB in the program structure grid
    /// </summary>
    internal const string s_InstanceDbId = "InstanceDBId";

    /// <summary>
    /// the id for a global DB in the program structure grid
    /// </summary>
    internal const string s_GlobalDbId = "GlobalDBId";

    /// <summary>
    /// the id for a DB derived from an UDT in the program structure grid
    /// </summary>
    internal const string s_DBfromUdtId = "DBfromUDTId";

    /// <summary>
    /// The id for an array DB in the program structure grid.
    /// </summary>
    internal const string s_ArrayDbId = "ArrayDBId";

    /// <summary>
    /// the tooltip for the "interface" icon in the program structure grid
    /// </summary>
    internal const string s_Interface = "Interface";

    /// <summary>
    /// the maximum nesting level of the program structure grid
    /// </summary>
    internal const int s_LevelLimiter = 127;
    #endregion
    #endregion

    /// <summary>
    /// the name of the program structure grid resource
    /// </summary>
    internal const string s_ProgramStructureResource = "Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView.ProgramStructureGridResource";


    /// <summary>
    /// Icon ids for the dependency structure grid. Values group by hundreds and thousands (compile,
    /// instance DB, recursion, conflict, timestamp, duplicate); a value shared with CallIconId
    /// should keep the same number there.
    /// </summary>
    internal enum DependencyIconId
    {
      Undef = 0,
      CALL = 64,
      CC = 65,
      UC = 66,
      CompileBlock = 80,
      CompileBlockNotReferencedByOB = 83,
      CompileDBNotReferencedByOB = 84,
      CompileDB = 85,
      CompileMultiInstanceDB = 86,

      BlockNotReferencedByOB = 500,
      FirstLevelOB = 502,
      CompileFirstLevelBlock = 503,
      CompileFBDB = 504,
      CompileFirstLevelDB = 505,
      CompileUDT = 506,
      CompileUDTAndInterfaceConflict = 507,
      CompileUDTNotReferencedByOB = 508,

      InstanceDB = 600,
      MultiInstanceDB = 601,

      DB = 700,
      Block = 701,

      CallRec = 800,
      UcRec = 801,
      CcRec = 802,
      InterfaceRec = 803,
      Interface = 804,
      RecInstanceDBCall = 805,
      RecMultiInstanceDBCall = 806,

      InstanceDBConflict = 1000,
      InterfaceConflict = 1006,
      InterfaceRecConflict = 1007,
      /// <summary>
      /// The member name is spelled as it stands; renaming it changes the name used by every
      /// reference.
      /// </summary>
      DBConfilct = 1008,
      Conflict = 1010,
      ConflictAndCompile = 1011,
      InstanceDBConflictAndCompile = 1012,
      MultiInstanceDBConflict = 1013,
      MultiInstanceDBConflictAndCompile = 1014,


      TimestampConflict = 2000,
      TimestampConflictInstanceDB = 2003,
      TimestampConflictMultiInstanceDB = 2004,

      /// <summary>
      /// 5004 here means FirstLevelInterfaceConflictAndCompile, while in CallIconId 5004 is
      /// FirstLevelTimestampConflict, so the numbers are not interchangeable across the two enums.
      /// </summary>
      FirstLevelInterfaceConflict = 3009,
      FirstLevelTimestampConflict = 3010,
      
      Duplicate = 5000,
      CompileDuplicate = 5001,
      FirstLevelDuplicate = 5002,
      FirstLevelCompileDuplicate = 5003,
      FirstLevelInterfaceConflictAndCompile = 5004,

      DisableGoTo = 10000,
    }

    /// <summary>
    /// Icon ids for the call structure grid; most values match DependencyIconId, and the extra ones
    /// are FC, FB, CompileFBNotDB, Tref and the 5005 and 5006 entries.
    /// </summary>
    internal enum CallIconId
    {
      Undef = 0,
      FC = 50,
      FB = 51,
      CALL = 64,
      CC = 65,
      UC = 66,
      CompileBlock = 80,
      CompileBlockNotReferencedByOB = 83,
      CompileDBNotReferencedByOB = 84,
      CompileDB = 85,
      CompileMultiInstanceDB = 86,
      BlockNotReferencedByOB = 500,
      CompileFBNotDB = 501,
      FirstLevelOB = 502,
      CompileFirstLevelBlock = 503,
      CompileFBDB = 504,
      FBIDB = 600,
      MultiInstanceDB = 601,
      DB = 700,
      Block = 701,
      CallRec = 800,
      UcRec = 801,
      CcRec = 802,
      InterfaceRec = 803,
      Interface = 804,
      RecInstanceDBCall = 805,
      RecMultiInstanceDBCall = 806,
      InstanceDBConflict = 1000,
      InterfaceConflict = 1006,
      InterfaceRecConflict = 1007,
      DBConfilct = 1008,
      Conflict = 1010,
      ConflictAndCompile = 1011,
      InstanceDBConflictAndCompile = 1012,
      MultiInstanceDBConflict = 1013,
      MultiInstanceDBConflictAndCompile = 1014,
      TimestampConflict = 2000,
      TimestampConflictInstanceDB = 2003,
      TimestampConflictMultiInstanceDB = 2004,
      Tref = 4000,
      Duplicate = 5000,
      CompileDuplicate = 5001,
      FirstLevelDuplicate = 5002,
      FirstLevelCompileDuplicate = 5003,
      FirstLevelTimestampConflict = 5004,
      BlockNotReferencedByOBTimeStampConflict = 5005,
      IndirectDBAccess = 5006,
      DisableGoTo = 10000,    //      Disables goto in grid.
    }
    /// <summary>
    /// Block kinds of the call structure. From 11 on the numbering differs from
    /// XRefDependencyBlockType, so do not convert between the two enums by casting.
    /// </summary>
    internal enum XRefCallBlockType
    {
      Undef = 0,
      OB = 1,
      FB = 2,
      FC = 3,
      InstanceDB = 4,
      GlobalDB = 5,
      SFC = 6,
      SFB = 7,
      UDT = 8,
      DB = 9,
      Interface = 10,
      MultiInstanceDB = 11,
      GlobalAccess = 12,
      DBFromUDT = 13,
      GlobalAccessDB = 14,
      LibraryInstanceDB = 15,
      OpnDB = 16,
      IndirectDBAccess = 17,
      TRef = 18,
      ArrayDB = 19,
    }

    /// <summary>
    /// Block kinds of the dependency structure; the values 11 to 13 mean other kinds than in
    /// XRefCallBlockType.
    /// </summary>
    internal enum XRefDependencyBlockType
    {
      Undef = 0,
      OB = 1,
      FB = 2,
      FC = 3,
      InstanceDB = 4,
      GlobalDB = 5,
      SFC = 6,
      SFB = 7,
      UDT = 8,
      DB = 9,
      Interface = 10,
      BlockCall = 11,
      DBFromUDT = 12,
      ArrayDB = 13,
    }
  }
  #endregion // PSConstants
}
