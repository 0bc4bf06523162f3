using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Security.Cryptography;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Library;
using Siemens.Automation.DomainModel.Library.Update;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.AMLPackage;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockHandling.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.ApiImpl;
using Siemens.Welrator.PlcLanguages.BlockLogic.Application;
using Siemens.Welrator.PlcLanguages.BlockLogic.Structures;
using Siemens.Welrator.Lang.Library.SystemLibrary.Impl;
using Siemens.Welrator.Lang.Model.Dll;
using Siemens.Welrator.Lang.Model.Contracts;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.Lang.Model.Documentation;
using Siemens.Automation.Umac.BL;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
   #region Class LcsResourceManager
   /// <summary>Enables loading the data access layer and provides methods for obtaining data.</summary>
   internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc
   {
      #region Static members

      /// <summary>Convert to display version. Format: "V" + major + "." + minor Bsp.: "V2.1"</summary>
      /// <param name="major"></param>
      /// <param name="minor"></param>
      public static string MajorMinorVersionToDisplayVersion( int major, int minor )
      {
         // "V" + major + "." + minor   // Bsp.: "V2.1"
         return ( "V" + major.ToString() + "." + minor.ToString() );
      }

      /// <summary>Returns the highest value contained in the given list.</summary>
      /// <param name="digitList"></param>
      public static int GetHighestDigit( List<int> digitList )
      {
         // A null list is a caller error; an empty list is treated as an internal inconsistency
         // because there is no highest value to return.
         if ( digitList == null )
            throw new ArgumentNullException( nameof( digitList ) );
         if ( digitList.Count == 0 )
            throw new BlockLogicException( "Internal error concerning count of digitList!" );
         // Shortcut for the single-entry case; the loop below would give the same result.
         if ( digitList.Count == 1 )
            return ( digitList[0] );

         // Starting at int.MinValue makes any list value win the first comparison, so negative
         // entries are handled too. Example: { -5, 3, 2 } yields 3.
         int highestDigit = int.MinValue;
         foreach ( int digit in digitList )
         {
            if ( digit > highestDigit )
               highestDigit = digit;
         }
         return ( highestDigit );
      }

      /// <summary>Are these elements listed, then they will not be loaded into the lib initially.</summary>
      public readonly static List<Guid> DiscontinuedTypes = new List<Guid> { new Guid("09E8E79B-356E-4052-BBC2-63993E7E529D"), new Guid("85B4021C-B4F7-4D8F-8AF9-9414854B697B"), new Guid("10673288-ADCB-4D64-A699-E729D5E93C11") };

      /// <summary>List of elements that have different version number inconsistencies per definition (i.e. interface design changes) (and will some day be countable in some way) The definition is: Every instance of the type should however work well.</summary>
      public readonly static HashSet<Guid> IncompatibleVersionsPerDefinition = new HashSet<Guid>
      {
         //Arith Instr
         //ADD                   1.20:ADD_I (Program blocks)
         new Guid("1876AE8F-2956-4d06-B4D6-4852D4FA976A"),
         //ADD_DINT (Program blocks) 1.20:ADD_DI
         new Guid("52FF7A11-DE91-4749-94AB-05C54FDDAE38"),
         //SUB_DINT              1.20:SUB_DI (Program blocks)
         new Guid("A0E100F2-436B-41b9-B53F-F14F6631000D"),
         //MUL_INT BOOL INT      1.20:MUL_I (Program blocks)
         new Guid("1FE14022-EACF-44EC-B78D-21DBF038423A"),
         //MUL_DINT              1.20:MUL_DI (Program blocks)
         new Guid("4C3271E5-875A-480C-8293-6A30460B8961"),
         //DIV_DINT              1.20:DIV_DI (Program blocks)
         new Guid("a0c5351b-167f-4c35-9910-2d3bac36c0f1"),
         //SIN_REAL              1.20:SIN (Program blocks)
         new Guid("5600A0BE-52B1-4376-9744-545292C05D07"),
         //Mathematical Fuctions
         //SQR_REAL              1.20:SQR (Program blocks)
         new Guid("EDF48FBE-894B-468B-A6E2-8E5C10A2F0D1"),
         //SQRT_REAL             1.20:SQRT (Program blocks)
         new Guid("D9549F96-4426-454c-81DC-E737FE57F547"),
         //COS_REAL              1.20:COS (Program blocks)
         new Guid("EF2839B2-BE2F-4b1d-A16E-29F27C55879E"),
         //TAN_REAL              1.20:TAN (Program blocks)
         new Guid("A43120B1-C0A1-4535-8344-B64AB6DA72F9"),
         //ASN_REAL              1.20:ASIN (Program blocks)
         new Guid("52C64440-8E31-46AF-80B8-16373CAFF9F4"),
         //ACOS_REAL             1.20:ACOS (Program blocks)
         new Guid("596442B9-FA40-4A54-B752-8D464A78F9DB"),
         //ATAN_REAL             1.20:ATAN (Program blocks)
         new Guid("F42E842C-0F88-469E-83BD-0D3276133FC0"),
         //EXPT DINT             1.20:EXPT_DI (Program blocks)
         new Guid("3C50D2B1-9C16-41B5-840C-EF5D1A072F7A"),
         // GetErrorID            1.21 : GET_ERROR_ID (Program blocks)
         new Guid("a83a14bd-30c0-40a1-b299-e5cd42966a2c"),
         // GET_ERROR             1.21 : GET_ERRSTR_ID (Program blocks)
         new Guid("7C854FB6-FC71-4834-99D7-C04036666005"),
         // GetErrorInfo          1.21 : GET_ERRSTR_ID (Program blocks)
         new Guid("F68AABED-BE45-44A3-9612-5FCAD11607F0"),
         // ATH (1.30:ATH_STRING) Default = '0'
         new Guid("8442DAA6-3A3C-4591-B8F1-1CAFE094C499"),
         //MuxDint               1.20.1 -> 1.30:MUX_DINT (Program blocks)
         new Guid("0DB6B4EC-163D-4278-8733-9F1CF9029CBB"),
         //DemuxDint             1.20.1 -> 1.30:DEMUX_DINT (Program blocks)
         new Guid("CA3C2033-A6EB-4394-9469-15B19B8AC3C7"),
         //CtrlPidCompact        V2.1:CTRL_PID  1.23.1  RevisionInfo Nr. = 4
         new Guid("d2b660d5-a392-49f8-b773-fdaaa2490758"),
      };

      #endregion

      #region Container classes

      /// <summary>Container class used to store infos for Organization Block types</summary>
      internal sealed class ObInfoContainer : VersionInfoContainer
      {
         /// <summary>Gets/Sets the name of the help file</summary>
         public string HelpFile
         {
            get; set;
         }

         /// <summary>Gets/Sets the help id (within the help file)</summary>
         public int HelpId
         {
            get; set;
         }

         /// <summary>Get help reference</summary>
         public string GetHelpReference()
         {
            // A HelpId of -1 or a missing file name means no help is available, and callers get
            // null instead of a partial reference.
            if ( ( HelpId != -1 ) && !string.IsNullOrEmpty( HelpFile ) )
            {
               //help reference must be of the form "oh - hlp : file . hlp / number" -> see MSDN
               return ( "oh-hlp:" + HelpFile + "/" + HelpId.ToString() );
            }
            else
            {
               return ( null );
            }
         }
      }

      /// <summary>Container class used to store infos about a version</summary>
      internal class VersionInfoContainer
      {
         /// <summary>Gets/Sets the assebmly name that contains the string resource with the tool tip</summary>
         public string StringResourceAssembly
         {
            get; set;
         }

         /// <summary>Gets/Sets the resource name of the string resource with the tool tip</summary>
         public string StringResourceName
         {
            get; set;
         }

         /// <summary>Gets/Sets the resource id of the string that can be used to obtain the tool tip</summary>
         public string ToolTipResId
         {
            get; set;
         }

         /// <summary>Returns the tool tips</summary>
         public MultiLanguageString GetToolTip()
         {
            // Resolves the tool tip text from the configured assembly and resource name using
            // ToolTipResId as the key.
            return ( ToolTipResId.GetResourceText( StringResourceAssembly, StringResourceName, true ) );
         }
      }

      /// <summary>Container class used to store the global type info dictionary</summary>
      internal sealed class TypeInfoContainer
      {
         /// <summary>
         /// All name, type and library-element data is read through this node, so the container
         /// reflects the node as it is now.
         /// </summary>
         private readonly InternalElementNode m_InternalElementNodeElement; // Reference to Internal Data Plain Class.

         private readonly PEDictionary<string, Guid> m_DisplayVersionVersionGuidHt; // Hashtable containing the guids for a given version number.
         private readonly PEDictionary<Guid, string> m_VersionGuidDisplayVersionHt; // Hashtable containing version number for a given guid.
         private readonly PEDictionary<int, List<int>> m_LibVersionsList; // Dictionary for library versions.

         private Guid m_LibGuid;

         public TypeInfoContainer( InternalElementNode internalElementNodeElement )
         {
            m_InternalElementNodeElement = internalElementNodeElement;

            // The two dictionaries are inverses of each other and start with the node's own
            // version; any later entry must be added to both to keep lookups symmetric.
            m_DisplayVersionVersionGuidHt = new PEDictionary<string, Guid> { { internalElementNodeElement.Version, (Guid)internalElementNodeElement.VersionGuid } };
            m_VersionGuidDisplayVersionHt = new PEDictionary<Guid, string> { { (Guid)internalElementNodeElement.VersionGuid, internalElementNodeElement.Version } };

            // Starts empty; library versions are added after construction.
            m_LibVersionsList = new PEDictionary<int, List<int>>();
         }

         public string TypeName
         {
            get { return m_InternalElementNodeElement.ArgumentValue; }
         }

         public Guid TypeGuid
         {
            get { return m_InternalElementNodeElement.TypeGuid; }
         }

         public PEDictionary<string, Guid> DisplayVersionVersionGuidHt
         {
            get { return m_DisplayVersionVersionGuidHt; }
         }

         public PEDictionary<Guid, string> VersionGuidDisplayVersionHt
         {
            get { return m_VersionGuidDisplayVersionHt; }
         }

         public Guid LibGuid
         {
            get { return m_LibGuid; }
            // Only code in the same assembly may assign the library GUID; it stays Guid.Empty
            // until then.
            internal set
            {
               m_LibGuid = value;
            }
         }

         public PEDictionary<int, List<int>> LibVersionsList
         {
            get { return m_LibVersionsList; }
         }

         public string IsLibraryElement
         {
            get { return m_InternalElementNodeElement.IsLibraryElement; }
         }
      }

      /// <summary>Container class used to store the global type info dictionary</summary>
      internal sealed class LibVersionInfoContainer
      {
         private int m_Version;
         private bool m_IsCreatedBy;

         public int Version
         {
            get { return m_Version; }
            set { m_Version = value; }
         }

         public bool IsCreatedBy
         {
            get { return m_IsCreatedBy; }
            set { m_IsCreatedBy = value; }
         }
      }

      /// <summary>Container for a library major minor version as obtained from UnitsEncryp.xml. Used as key in IDictionary typed member variables.</summary>
      internal sealed class LibMajorMinorVersion
      {
         /// <summary>
         /// Immutable once built, so the major and minor pair cannot change while it is used as a
         /// dictionary key.
         /// </summary>
         public LibMajorMinorVersion( int major, int minor )
         {
            Major = major;
            Minor = minor;
         }

         /// <summary>Major version of library.</summary>
         public int Major { get; }

         /// <summary>Minor version of library.</summary>
         public int Minor { get; }
      }

      #endregion

      #region Empty values for Null Object Pattern Usages

      /// <summary>Empty result for active instructions query for Null Object Pattern Usages</summary>
      private static readonly IDictionary<string, IInstructionElement> s_ActiveInstructionProfilesNullObject = new PEDictionary<string, IInstructionElement>();

      #endregion Empty values for Null Object Pattern Usages

      #region Public methods

      /// <summary>Checks, if elements with same interface timestamp have also identical CRC, else throws exception</summary>
      /// <param name="partBl">PartBl of a block</param>
      /// <param name="versionGuid"></param>
      /// <param name="nameTimestampCrcHt">HashTable for visited comparisons: key = block name, value = HashTable (key = interface timestamp, value = interface CRC)</param>
      /// <param name="libTypeObj"></param>
      public static void CheckPartInterfaceCrc(IBusinessLogicObject partBl, Guid versionGuid, IDictionary<string, IDictionary<DateTime, uint>> nameTimestampCrcHt, ICoreObject libTypeObj)
      {
         if ( partBl == null )
            throw new ArgumentNullException( nameof( partBl ) );
         if ( nameTimestampCrcHt == null )
            throw new ArgumentNullException( nameof( nameTimestampCrcHt ) );
         if ( libTypeObj == null )
            throw new ArgumentNullException( nameof( libTypeObj ) );
         //skip library master copies
         if ( !libTypeObj.IsTypeOf( LibraryMasterCopyData.FullName ) )
         {
            //skip versions with incompatible versions in revision
            if ( !IncompatibleVersionsPerDefinition.Contains( versionGuid ) )
            {
               // Interface data is taken from the part's core object: name, structure-modified
               // timestamp and library interface CRC.
               ICoreObject partCo = partBl.CoreObject;
               string partName = partCo.GetName();
               ITimestampData timeStampData = partCo.GetAttributeSet<ITimestampData>();
               DateTime ifTimestamp = timeStampData.StructureModified;
               uint partIfCRC = InterfaceModelHelper.GetBlockInterfaceInternal( partCo ).LibraryBlockCRC;

               // Per block name, each interface timestamp maps to the CRC first seen for it; a
               // later version with the same timestamp must carry the same CRC.
               IDictionary<DateTime, uint> timeStampCrcHt;
               //if block name is not yet existing
               if ( !nameTimestampCrcHt.TryGetValue( partName, out timeStampCrcHt ) )
               {
                  timeStampCrcHt = new PEDictionary<DateTime, uint>();
                  // The inner dictionary is stored by reference, so later additions are visible
                  // through nameTimestampCrcHt across calls.
                  nameTimestampCrcHt.Add( partName, timeStampCrcHt );
               }

               uint existingPartIfCrc;
               //if timestamp is not yet existing
               if ( !timeStampCrcHt.TryGetValue( ifTimestamp, out existingPartIfCrc ) )
               {
                  timeStampCrcHt.Add( ifTimestamp, partIfCRC );
               }
               else
               {
                  //timestamp is already existing, check if interface is equal
                  if ( existingPartIfCrc != partIfCRC )
                  {
                     // Same timestamp with a different CRC means the interface changed without a
                     // new timestamp, so loading is stopped.
                     throw new BlockLogicException( "Error: The block '" + partName + "' has same interface timestamp '" + ifTimestamp.ToString( "u" ) + "' in different versions, but the interface is unequal!" );
                  }
               }
            }
         }
      }

      /// <summary>A method for writing not-unique-classic-names, if one exists... and also for any other duplicates found.</summary>
      /// <param name="myLcsResourceManager"></param>
      /// <param name="logWriter"></param>
      /// <param name="fullConsoleWrite">Write every loaded block element to the console (may hinder performance, due to the many console write operations)?</param>
      /// <param name="consoleWriteCount">Property for the number of blocks written to the Console (to avoid a block character at the end of the file...)</param>
      public static void WriteDuplicates( ILCSResourceManagerPrivate myLcsResourceManager, TextWriter logWriter, bool fullConsoleWrite, ref int consoleWriteCount )
      {
         // remove names not unique from classicNameHt at default namespace
         myLcsResourceManager.ClearNotUniqueClassicNames( myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Default ) );
         // remove names not unique from classicNameHt at failsafe namespace
         myLcsResourceManager.ClearNotUniqueClassicNames( myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety ) );

         // Each header flag makes its section header appear only once and only when that section
         // has entries; the flags also decide whether the closing separator is written.
         bool wroteHeadDefClassicNameConflict = false;
         // dump the remaining not-unique-classic-names
         foreach ( string currBasicTypeHtClassicName in myLcsResourceManager.PlcDuplicateClassicNameHtTypeGuidHt( LibraryElementNamespace.Default ).Keys )
         {
            if ( !wroteHeadDefClassicNameConflict )
            {
               // Written only after ClearNotUniqueClassicNames has run for both namespaces, so
               // only the remaining duplicates are listed.
               SysLibResourceManager.WriteLogFileEntry( "\r\n\nDetected Duplicates in Classic Default Namespace. The listed elements have have a naming conflict and can not be found with their name." + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
               wroteHeadDefClassicNameConflict = true;
            }
            SysLibResourceManager.WriteLogFileEntry( "\r\n\non PLC: '" + currBasicTypeHtClassicName + "'" + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
            foreach ( string name in myLcsResourceManager.PlcDuplicateClassicNameHtTypeGuidHt( LibraryElementNamespace.Default )[currBasicTypeHtClassicName].Keys )
            {
               SysLibResourceManager.WriteLogFileEntry( "\tfor name: '" + name + "'" + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
               foreach ( Guid typeGuid in myLcsResourceManager.PlcDuplicateClassicNameHtTypeGuidHt( LibraryElementNamespace.Default )[currBasicTypeHtClassicName][name] )
               {
                  SysLibResourceManager.WriteLogFileEntry( "\t\ttypeGUID: " + typeGuid.ToString() + " is associated" + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
               }
            }
         }
         // The failsafe namespace is reported separately with the same layout as the default one.
         bool wroteHeadFSClassicNameConflict = false;
         foreach ( string currBasicTypeHtClassicName in myLcsResourceManager.PlcDuplicateClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety ).Keys )
         {
            if ( !wroteHeadFSClassicNameConflict )
            {
               SysLibResourceManager.WriteLogFileEntry( "\r\n\nDetected Duplicates in Classic Failsafe Namespace. The listed elements have have a naming conflict and can not be found with their name." + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
               wroteHeadFSClassicNameConflict = true;
            }
            SysLibResourceManager.WriteLogFileEntry( "\r\n\non PLC: '" + currBasicTypeHtClassicName + "'" + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
            foreach ( string name in myLcsResourceManager.PlcDuplicateClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety )[currBasicTypeHtClassicName].Keys )
            {
               SysLibResourceManager.WriteLogFileEntry( "\tfor name: '" + name + "'" + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
               foreach ( Guid typeGuid in myLcsResourceManager.PlcDuplicateClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety )[currBasicTypeHtClassicName][name] )
               {
                  SysLibResourceManager.WriteLogFileEntry( "\t\ttypeGUID: " + typeGuid.ToString() + " is associated" + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
               }
            }
         }

         // Reports classic names that also exist as LDT names on the same PLC with a different
         // type GUID; the LDT entry is used for lookup, so the classic element cannot be found by
         // that name.
         bool wroteHeadDefNameHtOverload = false;
         // dump the remaining not-unique-real-names at default
         foreach ( string basicTypeHtName in myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Default ).Keys )
         {
            // PLCs without LDT names cannot conflict and are skipped.
            if ( myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Default ).ContainsKey( basicTypeHtName ) )
            {
               foreach ( string name in myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Default )[basicTypeHtName].Keys )
               {
                  //e.g. RBP (in UnitsEncryp: 7F3E4BBC-4104-4B54-838E-FA3A89456743) 
                  // and RBP_3_x (in Lib_TPROD_Set_v072: 45F3AFBD-6274-40e7-80CF-AD3B234A722A) have ComparableLibraryElementName 'RBP_3' and ComparableClassicInternalName 'RBP' at overview in S7-1200 FW 2.1
                  if ( myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Default )[basicTypeHtName].ContainsKey( name ) )
                  {
                     if ( myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Default )[basicTypeHtName][name] != myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Default )[basicTypeHtName][name] )
                     {
                        if ( !wroteHeadDefNameHtOverload )
                        {
                           SysLibResourceManager.WriteLogFileEntry( "\r\n\nDetected Duplicates in Classic Default Namespace according to LDT Names. The listed elements have have a naming conflict and can not be found with their classic name, because the LDT is leading and taken first." + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                           wroteHeadDefNameHtOverload = true;
                        }
                        SysLibResourceManager.WriteLogFileEntry( "\r\n\non PLC: '" + basicTypeHtName + "'" + " for classic-name: '" + name + "' and classic-typeGUID: " + myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Default )[basicTypeHtName][name].ToString() + " and LDT-typeGUID: " + myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Default )[basicTypeHtName][name].ToString() + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                     }
                  }
               }
            }
         }
         // Same LDT-over-classic check for the failsafe namespace.
         bool wroteHeadFsNameHtOverload = false;
         // dump the remaining not-unique-real-names at failsafe
         foreach ( string basicTypeHtName in myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety ).Keys )
         {
            if ( myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Safety ).ContainsKey( basicTypeHtName ) )
            {
               foreach ( string name in myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety )[basicTypeHtName].Keys )
               {
                  //e.g. RBP (in UnitsEncryp: 7F3E4BBC-4104-4B54-838E-FA3A89456743) 
                  // and RBP_3_x (in Lib_TPROD_Set_v072: 45F3AFBD-6274-40e7-80CF-AD3B234A722A) have ComparableLibraryElementName 'RBP_3' and ComparableClassicInternalName 'RBP' at overview in S7-1200 FW 2.1
                  if ( myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Safety )[basicTypeHtName].ContainsKey( name ) )
                  {
                     if ( myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Safety )[basicTypeHtName][name] != myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety )[basicTypeHtName][name] )
                     {
                        if ( !wroteHeadFsNameHtOverload )
                        {
                           SysLibResourceManager.WriteLogFileEntry( "\r\n\nDetected Duplicates in Classic Failsafe Namespace according to LDT Names. The listed elements have have a naming conflict and can not be found with their classic name, because the LDT is leading and taken first." + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                           wroteHeadFsNameHtOverload = true;
                        }
                        SysLibResourceManager.WriteLogFileEntry( "\r\n\non PLC: '" + basicTypeHtName + "'" + " for classic-name: '" + name + "' and classic-typeGUID: " + myLcsResourceManager.PlcClassicNameHtTypeGuidHt( LibraryElementNamespace.Safety )[basicTypeHtName][name].ToString() + " and LDT-typeGUID: " + myLcsResourceManager.PlcNameHtTypeGuidHt( LibraryElementNamespace.Safety )[basicTypeHtName][name].ToString() + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                     }
                  }
               }
            }
         }

         // A Guid.Empty value in the number table marks an FC number claimed by more than one
         // library element.
         bool wroteHeadFCNumConflict = false;
         // PlusFCNumHtTypeGuidHt
         foreach ( PlcInfoContainer plcInfo in myLcsResourceManager.GetPlcInfos() )
         {
            foreach ( var fcnum in plcInfo.FCNumHtTypeGuidHt )
            {
               // Only such ambiguous entries are reported; numbers with a single owner are
               // skipped.
               if ( ( Guid.Empty == fcnum.Value ) )
               {
                  if ( !wroteHeadFCNumConflict )
                  {
                     SysLibResourceManager.WriteLogFileEntry( "\r\n\nThe listed FC numbers can not be resolved, because they are assigned to different library elements.\r\n\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                     wroteHeadFCNumConflict = true;
                  }
                  // check for S7-1200/1500, because in this series the FC number should be unique
                  if ( ( plcInfo.PLC.ToUpperInvariant() == "S71500" ) || ( plcInfo.PLC.ToUpperInvariant() == "S71200" ) || ( plcInfo.PLC.ToUpperInvariant() == "S71200G2" ) )
                  {
                     // because this call is used within a workflow 
                     // the workflow never stops in this localtion (may be the developper it will never stop in IE-SW roundtrip)
                     // therefore the call should throw a workflow independend exception
                     throw new BlockLogicException( "At Plus PLCs the FC numbers have to be unique, but found a duplicate on PLC: '" + plcInfo.PLC + "' for FC number: " + fcnum.Key.ToString() + "\r\n" );
                  }
                  else
                  {
                     // Other PLC families tolerate duplicate numbers, so they are only logged.
                     SysLibResourceManager.WriteLogFileEntry( "on PLC: '" + plcInfo.PLC + "' for FC number: " + fcnum.Key.ToString() + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                  }
               }
            }
         }
         // Same duplicate check for FB numbers as for FC numbers above.
         bool wroteHeadFBNumConflict = false;
         // PlusFBNumHtTypeGuidHt
         foreach ( PlcInfoContainer plcInfo in myLcsResourceManager.GetPlcInfos() )
         {
            foreach ( var fbnum in plcInfo.FBNumHtTypeGuidHt )
            {
               // Guid.Empty again marks a number shared by several elements.
               if ( ( Guid.Empty == fbnum.Value ) )
               {
                  if ( !wroteHeadFBNumConflict )
                  {
                     SysLibResourceManager.WriteLogFileEntry( "\r\n\nThe listed FB numbers can not be resolved, because they are assigned to different library elements.\r\n\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                     wroteHeadFBNumConflict = true;
                  }
                  // check for S7-1200/1500, because in this series the FB number should be unique
                  if ( ( plcInfo.PLC.ToUpperInvariant() == "S71500" ) || ( plcInfo.PLC.ToUpperInvariant() == "S71200" ) || ( plcInfo.PLC.ToUpperInvariant() == "S71200G2" ) )
                  {
                     // because this call is used within a workflow 
                     // the workflow never stops in this location (may be the developper never will stop in IE-SW roundtrip)
                     // therefore the call should throw a workflow independend exception
                     throw new BlockLogicException( "At Plus PLCs the FB numbers have to be unique, but found a duplicate on PLC: '" + plcInfo.PLC + "' for FB number: " + fbnum.Key.ToString() + "\r\n" );
                  }
                  else
                  {
                     // Non-S7-1200/1500 families only get a log line for duplicate FB numbers.
                     SysLibResourceManager.WriteLogFileEntry( "on PLC: '" + plcInfo.PLC + "' for FB number: " + fbnum.Key.ToString() + "\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
                  }
               }
            }
         }

         // The separator closes the duplicate report and is written only when at least one section
         // produced output.
         if ( wroteHeadDefClassicNameConflict || wroteHeadFSClassicNameConflict
            || wroteHeadDefNameHtOverload || wroteHeadFsNameHtOverload
            || wroteHeadFCNumConflict || wroteHeadFBNumConflict )
         {
            SysLibResourceManager.WriteLogFileEntry( "\r\n\r\n--------------------------------------------------------------------\r\n\r\n", true, logWriter, fullConsoleWrite, ref consoleWriteCount );
         }
      }

      /// <summary>get a particular plc (and create it if it did not exist before)</summary>
      /// <param name="plc"></param>
      public PlcInfoContainer GetPlcInfo( string plc )
      {
         // Blocks until the library read has finished, so the container is not created or queried
         // while loading is still in progress.
         WaitForReadFinished();

         PlcInfoContainer result;
         // Creates the PLC container lazily on first request, so callers never get null for an
         // unknown family name.
         if ( !m_PlcContainer.TryGetValue( plc, out result ) )
         {
            result = new PlcInfoContainer( plc );
            m_PlcContainer[plc] = result;
         }

         return ( result );
      }

      /// <summary>get a particular plc (and create it if it did not exist before)</summary>
      /// <param name="controllerTarget"></param>
      /// <remarks>Should be kept non-public until everybody has adopted SymbolLibrary</remarks>
      internal PlcInfoContainer GetPlcInfo( ICoreObject controllerTarget )
      {
         // Maps the controller to its library PLC family name, so all targets of one family share
         // one container.
         return GetPlcInfo( LCSDefines.GetLibraryPLCFamily( controllerTarget ) );
      }

      /// <summary>
      /// Allows to enumerate through all plc containers
      /// </summary>
      public IEnumerable<PlcInfoContainer> GetPlcInfos()
      {
         // Waits for the read to finish before exposing the containers; the live value collection
         // is returned, not a copy.
         WaitForReadFinished();
         return m_PlcContainer.Values;
      }

      /// <summary>
      /// Returns the required version of the common activation libraries EN Version for the requested
      /// block into the abObOrFbVersionIDs.
      /// </summary>
      /// <param name="versionId"></param>
      /// <returns></returns>
      public Version RequiredESVersion( PlcLibElementVersionId versionId )
      {
         InternalElementNode internalElementNodeElement;
         if ( VersionGuidCommonLibInfoInternalElementNodeHt.TryGetValue( (Guid)versionId, out internalElementNodeElement ) )
         {
            // Builds major.minor.servicepack from the node, for example 2, 1 and 0 give version
            // 2.1.0.
            return new Version( internalElementNodeElement.NeededEsMajorVersion.ToString() + "." + internalElementNodeElement.NeededEsMinorVersion.ToString() + "." + internalElementNodeElement.NeededEsSpVersion.ToString() );
         }
         else
         {
            // Unknown version GUIDs report 0.0.0, which a caller cannot tell apart from an element
            // that needs no particular version.
            return new Version( 0, 0, 0 );
         }
      }

      /// <summary>
      /// unloads the DLC and resets all internal data
      /// </summary>
      public void Unload()
      {
         // Now delete internal data / no reattachment possible
         ResetLibraryContent( true );

         // Reset SysLibraryResourceManager
         m_SysLibResourceManager = null;

         // Unsubscribes before dropping the reference so the event source no longer calls back
         // into this manager after unload.
         if ( m_ServicePackProjectCompatibilityServiceEvents != null )
         {
            m_ServicePackProjectCompatibilityServiceEvents.ProjectVersionChanged -= OnProjectVersionChanged;
            m_ServicePackProjectCompatibilityServiceEvents = null;
         }
         m_InstructionProfileService = null;
      }
      #endregion
   }
   #endregion
}
