#region NameSpaces


using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Framework.Interfaces;
using Siemens.Welrator.Safety.Tia.KnowHow.Utilities;

#endregion
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
   namespace FailsafeKnowHowMappings
   {
      #region Class - - FailsafeBlockTypeToFBlkFunctionMapping

      /// <summary>
      /// Class, FailsafeBlockTypeToFBlkFunctionMapping, maps failsafe block types to their block function
      /// </summary>
      internal class FailsafeBlockTypeToFBlkFunctionMapping
      {
         #region Members and accessors
         #region Private

         /// <summary>
         /// Set fail safe block type
         /// </summary>
         private FailsafeBlockType m_BlkType;
         /// <summary>
         /// set block language
         /// </summary>
         private ProgrammingLanguage m_BlkLang;
         /// <summary>
         /// set block class type
         /// </summary>
         private BlockClass m_S7BlkType;
         /// <summary>
         /// set block family
         /// </summary>
         private string m_BlkFamily;
         /// <summary>
         /// set caller block
         /// </summary>
         private IBlock m_IdbCaller;
         /// <summary>
         /// Returns mapping of failsafe block types to FBlkFunction
         /// </summary>
         private Dictionary<FailsafeBlockType, string> FBlkFunctionMapping
         {
            get
            {
               // The dictionary is rebuilt on every read of this property, so each ContainsKey and
               // indexer call allocates a fresh copy; no state is shared between instances or
               // calls.
               Dictionary < FailsafeBlockType, string > dicRefBlkType;
               dicRefBlkType = new Dictionary<FailsafeBlockType, string >();
               
               // IDS_NOTAVAILABLE
               dicRefBlkType.Add(FailsafeBlockType.UNKNOW, "IDS_NOTAVAILABLE");
               // Each key may appear only once, because Dictionary.Add throws ArgumentException on
               // a duplicate key; that would surface on every lookup, not at startup.
               dicRefBlkType.Add(FailsafeBlockType.NONE, "IDS_NOTAVAILABLE");
               
               // IDS_BLOCKFUNCTION_IN_PROGRAM_FGLOB
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_MONITOR_BLOCK, "IDS_BLOCKFUNCTION_IN_PROGRAM_FGLOB");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CONFIGURATION_BLOCK, "IDS_BLOCKFUNCTION_IN_PROGRAM_FGLOB");
               
               // IDS_BLOCKFUNCTION_IN_PROGRAM_IDB_FDRIVER
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DRIVERDB, "IDS_BLOCKFUNCTION_IN_PROGRAM_IDB_FDRIVER");

               // IDS_BLOCKFUNCTION_IN_PROGRAM_IDB_FUSER_BLK
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_DB, "IDS_BLOCKFUNCTION_IN_PROGRAM_IDB_FUSER_BLK");
              
               // IDS_BLOCKFUNCTION_IN_PROGRAM_FCALL
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DRIVER_CALL, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCALL");
               
               // IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYN_Command, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");
               // Command blocks and their instance blocks share one function text, so adding a
               // type here only needs the string, not a new resource.
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYNDB, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCKIMAGEDB, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYN_DOTDB, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_VALUE_STATUS_CONVERSION, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");       
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_ACTIVATORDB, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK"); 
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_NONEQUILIBRATY_ASSIGNMENT, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");  
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_NONEQUILIBRATY_ASSIGNMENT_WITH_QUIT, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");  
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_SR_FF, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");  
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_SELFTESTDB, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");  
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYNAMIC_DISCREPANCY, "IDS_BLOCKFUNCTION_IN_PROGRAM_FCOMP_BLK");  
               
               // IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DRIVER, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");
               // Image blocks map to one text whether or not they carry an instance DB; the
               // instance DB types are listed separately under the compare text.
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCK_IMAGE, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYN_DOT_AP_AP, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_ACTIVATOR, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCK_IMAGE_DB_MULTIPLE, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_SELFTEST, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCK_IMAGE_DB, "IDS_BLOCKFUNCTION_IN_PROGRAM_IMAGE_BLK");

               // IDS_BLOCKFUNCTION_IN_PROGRAM_FUSER_BLK
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_BLOCK_FB, "IDS_BLOCKFUNCTION_IN_PROGRAM_FUSER_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_BLOCK_FC, "IDS_BLOCKFUNCTION_IN_PROGRAM_FUSER_BLK");
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_BLOCK_FC_MULT, "IDS_BLOCKFUNCTION_IN_PROGRAM_FUSER_BLK");
               
               // IDS_BLOCKFUNCTION_IN_PROGRAM_COMDB
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_COMMUNICATION_DB, "IDS_BLOCKFUNCTION_IN_PROGRAM_COMDB");
              
               return dicRefBlkType;
            }
         }
         
         #endregion
         #endregion

         #region Construction / Destruction

         #region Public
         /// <summary>
         /// Constructor, FailsafeBlockTypeToFBlkFunctionMapping
         /// </summary>
         /// <param name="blkType">Failsave data type</param>
         /// <param name="blkLang">Failsave data block type</param>
         /// <param name="s7BlkType">BlockClass</param>
         /// <param name="blkFamily">Failsave data block Family</param>
         /// <param name="idbCaller">A value that indicates the caller block</param>
         internal FailsafeBlockTypeToFBlkFunctionMapping(FailsafeBlockType blkType, ProgrammingLanguage blkLang, BlockClass s7BlkType, string blkFamily, IBlock idbCaller)
         {
            m_BlkType = blkType;
            m_BlkLang = blkLang;
            m_S7BlkType = s7BlkType;
            m_BlkFamily = blkFamily;
            m_IdbCaller = idbCaller;
         }

         #endregion

         #endregion


         #region Methods and Events
         #region Private
         /// <summary>
         /// Implements mappings for failsafe block type to FBlkFunction
         /// </summary>
         /// <returns>FBlkFunction as MultiLanguageString</returns>
         internal MultiLanguageString GetFBlkFunction()
         {
            // Fallback for any type that is neither in the table nor one of the three
            // language-dependent cases below.
            string blkFunction = "IDS_NOTAVAILABLE";
            // Table lookup comes first; FAILSAFE_FB, FAILSAFE_FB_DB and FAILSAFE_RTG_DB must stay
            // out of the table, or the switch below is never reached for them.
            if (FBlkFunctionMapping.ContainsKey(m_BlkType))
            {
               blkFunction = FBlkFunctionMapping[m_BlkType]; 
            }
            else
            {
               // These three types have no fixed text; it depends on the language, the calling
               // block or the family passed to the constructor.
               switch (m_BlkType)
               {
                  case FailsafeBlockType.FAILSAFE_FB: //multilanguage
                     blkFunction = GetFBlkFunctionByBlkLang();
                     break;
                  case FailsafeBlockType.FAILSAFE_FB_DB: //multilanguage
                     blkFunction = GetFBlkFunctionByIdbCaller();
                     break;
                  case FailsafeBlockType.FAILSAFE_RTG_DB: //multilanguage
                     blkFunction = GetFBlkFunctionByBlkFamily();
                     break;
               }
            }
            // The value is a resource key resolved against FailsafeKnowHowStrings, so every key
            // returned here needs a matching entry there.
            return new MultiLanguageString(blkFunction, typeof(FailsafeKnowHowStrings));
         }

         /// <summary>
         /// Implements mappings for data blocks to FBlkFunction
         /// </summary>
         /// <returns>FBlkFunction as string</returns>
         private string GetFBlkFunctionByBlkFamily()
         {
            // Exact, case-sensitive compare; a null or differently cased family falls to the user
            // DB text.
            if (m_BlkFamily == "RTG_DB")
            {
               return "IDS_BLOCKFUNCTION_IN_PROGRAM_RTGDB";
            }
            else
            {
               return "IDS_BLOCKFUNCTION_IN_PROGRAM_FUSERDB";
            }
         }

         /// <summary>
         /// Implements mappings for instance data blocks to FBlkFunction
         /// </summary>
         /// <returns>FBlkFunction as string</returns>
         private string GetFBlkFunctionByIdbCaller()
         { 
            // Without a caller the instance DB cannot be classified, so a null caller yields the
            // not-available text.
            if (m_IdbCaller != null)
            {
               ProgrammingLanguage callerLang = m_IdbCaller.Language;
               // ST and GRAPH callers count as user blocks, while F_FBD and F_LAD callers count as
               // proxy FBs; any other caller language is not available.
               if (callerLang == ProgrammingLanguage.ST || callerLang == ProgrammingLanguage.GRAPH)
               {
                  return "IDS_BLOCKFUNCTION_IN_PROGRAM_IDB_FUSER_BLK";
               }
               else if (callerLang == ProgrammingLanguage.F_FBD || callerLang == ProgrammingLanguage.F_LAD)
               {
                  return "IDS_BLOCKFUNCTION_IN_PROGRAM_IDB_FPROXY_FB";
               }
            }
            return "IDS_NOTAVAILABLE";
         }
         
         /// <summary>
         /// Implements mappings for code blocks to FBlkFunction
         /// </summary>
         /// <returns>FBlkFunction as string</returns>
         private string GetFBlkFunctionByBlkLang()
         {
            // Language is checked before block class, so an ST or GRAPH FB or FC always gets the
            // user block text, never a proxy text.
            if(m_BlkLang == ProgrammingLanguage.ST || m_BlkLang == ProgrammingLanguage.GRAPH)
            {
               return "IDS_BLOCKFUNCTION_IN_PROGRAM_FUSER_BLK";
            }
            
            // Only FB and FC are proxy blocks; any other block class in F_FBD or F_LAD gives the
            // not-available text.
            if(m_S7BlkType == BlockClass.FB)
            {
               return "IDS_BLOCKFUNCTION_IN_PROGRAM_FPROXY_FB";
            }
            else if (m_S7BlkType == BlockClass.FC)
            {
               return "IDS_BLOCKFUNCTION_IN_PROGRAM_FPROXY_FC";
            }
            return "IDS_NOTAVAILABLE";
         }
         #endregion
         #endregion

      }
      #endregion

      #region Class - - FailsafeBlockTypeToIdbMapping
      
      /// <summary>
      /// Class, FailsafeBlockTypeToIdbMapping, maps failsafe block types to their instance DB block type
      /// </summary>
      internal class FailsafeBlockTypeToIdbMapping
      {
         #region Members and accessors
         #region Private
         
         /// <summary>
         /// Defines failsafe block type.
         /// </summary>
         private FailsafeBlockType m_BlkType;
         /// <summary>
         /// Returns all failsafe block types for which an instance DB failsafe block type exists.
         /// </summary>
         private Dictionary<FailsafeBlockType, FailsafeBlockType> FailsafeBlockTypeForIdbMapping
         {
            get
            {
               // Rebuilt on every access, like the function mapping; keys must be unique or Add
               // throws.
               Dictionary < FailsafeBlockType, FailsafeBlockType > dicRefBlkType;
               dicRefBlkType = new Dictionary < FailsafeBlockType, FailsafeBlockType >();
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_FB, FailsafeBlockType.FAILSAFE_FB_DB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYN_Command, FailsafeBlockType.FAILSAFE_DYNDB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_BLOCK_FB, FailsafeBlockType.FAILSAFE_USER_DB);               
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_BLOCK_FC, FailsafeBlockType.FAILSAFE_USER_DB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_USER_BLOCK_FC_MULT, FailsafeBlockType.FAILSAFE_USER_DB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_ACTIVATOR, FailsafeBlockType.FAILSAFE_ACTIVATORDB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DRIVER, FailsafeBlockType.FAILSAFE_DRIVERDB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCK_IMAGE, FailsafeBlockType.FAILSAFE_CODEBLOCKIMAGEDB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_DYN_DOT_AP_AP, FailsafeBlockType.FAILSAFE_DYN_DOTDB);
               // Several image variants share the activator instance DB type, so the mapping is
               // many-to-one and cannot be inverted.
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCK_IMAGE_DB_MULTIPLE, FailsafeBlockType.FAILSAFE_ACTIVATORDB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_CODEBLOCK_IMAGE_DB, FailsafeBlockType.FAILSAFE_ACTIVATORDB);
               dicRefBlkType.Add(FailsafeBlockType.FAILSAFE_SELFTEST, FailsafeBlockType.FAILSAFE_SELFTESTDB);
               return dicRefBlkType;
            }
         }
         #endregion
         #endregion
         #region Construction / Destruction
         #region Public
         
         /// <summary>
         /// Constructor FailsafeBlockTypeToIdbMapping
         /// </summary>
         /// <param name="blkType">Defines failsafe block type</param>
         internal FailsafeBlockTypeToIdbMapping(FailsafeBlockType blkType)
         {
            m_BlkType = blkType;
         }
         #endregion
         #endregion
         #region Methods and Events
         #region Private
         /// <summary>
         /// Implements mappings for all failsafe block types for which an instance DB failsafe block type exists.
         /// </summary>
         /// <returns>referenced instance DB type</returns>
         internal FailsafeBlockType GetFailsafeIdbBlockType()
         {
            // Types without an instance DB, including instance DB types themselves, return UNKNOW
            // rather than throwing.
            if (FailsafeBlockTypeForIdbMapping.ContainsKey(m_BlkType))
            {
               return FailsafeBlockTypeForIdbMapping[m_BlkType];
            }
            return FailsafeBlockType.UNKNOW;
         }
         #endregion
         #endregion
      }
      #endregion


      internal class FailsafeKnowHowLogic
      {
         #region Methods and Events

         /// <summary>
         /// Gets the function of a failsafe block.
         /// </summary>
         /// <param name="blkType">Block type of fail safe blocks</param>
         /// <param name="blkLang">Failsave data block type </param>
         /// <param name="s7BlkType">s7 bock type enum</param>
         /// <param name="blkFamily">Failsave data block Family <FIXEDSKEY06>TypeGroup</FIXEDSKEY06> </param>
         /// <param name="idbCaller">A value that indicates the caller block</param>
         /// <returns>Function of failsave data block</returns>
         internal MultiLanguageString GetFBlkFunction(FailsafeBlockType blkType, ProgrammingLanguage blkLang, BlockClass s7BlkType, string blkFamily, IBlock idbCaller)
         {
            FailsafeBlockTypeToFBlkFunctionMapping fblkFunctionMapping = new FailsafeBlockTypeToFBlkFunctionMapping(blkType, blkLang, s7BlkType, blkFamily, idbCaller);
            return fblkFunctionMapping.GetFBlkFunction();
         }
         
         internal FailsafeBlockType GetFailsafeBlockTypeToIdbMapping(FailsafeBlockType fbBlkType)
         {
            FailsafeBlockTypeToIdbMapping failsafeIdbMapping = new FailsafeBlockTypeToIdbMapping(fbBlkType);
            return failsafeIdbMapping.GetFailsafeIdbBlockType();
         }
         
         internal FailsafeBlockType GetS7FBlkTypeDb(string headerName, string family, string headerVersion)
         {
            DbToFailsafeBlockTypeMapping failsafeDbMapping = new DbToFailsafeBlockTypeMapping(headerName, family, headerVersion);
            return failsafeDbMapping.GetFailsafeBlockTypeByBlockHeaderName();
         }
         
         internal FailsafeBlockSubtype GetS7FSubBlockType(FailsafeBlockType blockType, string csHeaderName)
         {
            BlockTypeToSubBlockTypeMapping blkTypeMapping = new BlockTypeToSubBlockTypeMapping(blockType, csHeaderName);
            return blkTypeMapping.GetFailsafeBlockSubtype();
         }

         #endregion

         #region Methods and Events
         #region Public

         
         /// <summary>
         /// Checks language is proxy language or not.
         /// <FIXEDSKEY01>FunctionName</FIXEDSKEY01>
         /// <FIXEDSKEY05>TypeGroup::type</FIXEDSKEY05> 
         /// </summary>
         /// <param name="blkLang">Programming language </param>
         /// <returns>True if programming language is proxy language else false</returns>
         internal bool IsProxyLanguage(ProgrammingLanguage blkLang)
         {
            // ST and GRAPH count as proxy languages as well as F_LAD and F_FBD, matching the user
            // block handling in the function mapping.
            if (blkLang == ProgrammingLanguage.F_LAD || blkLang == ProgrammingLanguage.F_FBD || blkLang == ProgrammingLanguage.ST || blkLang == ProgrammingLanguage.GRAPH)
            {
               return true;
            }
            return false;
         }

         /// <summary>
         /// Checks language is FLanguage or not.
         /// <FIXEDSKEY01>BasicsDefinitions::TypeHandling</FIXEDSKEY01>
         /// </summary>
         /// <param name="blkLang">Programming language</param>
         /// <returns>True if programming language is FLanguage else false</returns>
         internal bool IsFLanguage(ProgrammingLanguage blkLang)
         {
            // A superset of the proxy languages: it also includes F_DB, F_FUP and F_STL.
            if (blkLang == ProgrammingLanguage.F_DB || blkLang == ProgrammingLanguage.F_LAD || blkLang == ProgrammingLanguage.F_FBD
                || blkLang == ProgrammingLanguage.F_FUP || blkLang == ProgrammingLanguage.F_STL || blkLang == ProgrammingLanguage.ST || blkLang == ProgrammingLanguage.GRAPH)
            {
               return true;
            }
            return false;
         }

         /// <summary>
         /// Checks language is F_DB or PLCOpenXML or F_GRAPH data block programming language.
         /// <FIXEDSKEY01>TypeGroup::type</FIXEDSKEY01>
         /// </summary>
         /// <param name="blkLang">Programming language type</param>
         /// <returns>True if programming language is F_DB or PLCOpenXML or F_GRAPH else false.</returns>
         internal bool IsDbProgrammingLanguage(ProgrammingLanguage blkLang)
         {
            if (blkLang == ProgrammingLanguage.F_DB || blkLang == ProgrammingLanguage.PLCOPEN_XML || blkLang == ProgrammingLanguage.F_GRAPH)
            {
               return true;
            }
            return false;
         }

         /// <summary>
         /// Checks type correction is needed or not for instance and communication DB.
         /// In Safety Admin, type correction is only needed for instance DB and communication DB.
         /// <FIXEDSKEY01>FailsafeDef::S7FBlkType</FIXEDSKEY01>
         /// </summary>
         /// <param name="blkType">Failsafe block type.</param>
         /// <param name="refBlkType">Failsafe referenced block type.</param>
         /// <returns>True if type  correction is needed else false.</returns>
         internal bool IsTypeCorrectionNeeded(FailsafeBlockType blkType, FailsafeBlockType refBlkType)
         {
            // Correction applies only when the referenced type is one of these instance DB types
            // and differs from the block's own type; equal types never need correction.
            if (
               (refBlkType == FailsafeBlockType.FAILSAFE_DRIVERDB || refBlkType == FailsafeBlockType.FAILSAFE_DYNDB
               || refBlkType == FailsafeBlockType.FAILSAFE_ACTIVATORDB || refBlkType == FailsafeBlockType.FAILSAFE_CODEBLOCKIMAGEDB
               || refBlkType == FailsafeBlockType.FAILSAFE_DYN_DOTDB)
               && refBlkType != blkType)
            {
               return true;
            }
            return false;
         }

         /// <summary>
         /// Gets all block types which can be compared in a project.
         /// <FIXEDSKEY01>BlkUnitProgrammingTypeID</FIXEDSKEY01>
         /// <FIXEDSKEY05>FailsafeDef::FailsafeEnabledManagement</FIXEDSKEY05> 
         /// </summary>
         /// <param name="type">Select block type.</param>
         /// <returns>True if given block type is of compare relevance else false.</returns>
         internal bool IsCompareRelevance(FailsafeBlockType type)
         {
            // Listed system types are excluded from comparison; any other value, including UNKNOW,
            // NONE and types added later, counts as relevant.
            switch (type)
            {
               case FailsafeBlockType.FAILSAFE_MONITOR_BLOCK:
               case FailsafeBlockType.FAILSAFE_DYN_Command:
               case FailsafeBlockType.FAILSAFE_DYNDB:
               case FailsafeBlockType.FAILSAFE_ACTIVATORDB:
               case FailsafeBlockType.FAILSAFE_DYN_DOTDB:
               case FailsafeBlockType.FAILSAFE_NONEQUILIBRATY_ASSIGNMENT:
               case FailsafeBlockType.FAILSAFE_NONEQUILIBRATY_ASSIGNMENT_WITH_QUIT:
               case FailsafeBlockType.FAILSAFE_SR_FF:
               case FailsafeBlockType.FAILSAFE_SELFTEST:
               case FailsafeBlockType.FAILSAFE_SELFTESTDB:
               case FailsafeBlockType.FAILSAFE_DYNAMIC_DISCREPANCY:
               case FailsafeBlockType.FAILSAFE_CONFIGURATION_BLOCK:
               case FailsafeBlockType.FAILSAFE_VALUE_STATUS_CONVERSION:
                  return false;
               default:
                  return true;
            }
         }

         /// <summary>
         /// Gets the datablocktype for an instance db.
         /// </summary>
         /// <param name="block">Block.</param>
         /// <param name="typeNr">Type number.</param>
         /// <returns>Type of the instance block.</returns>
         internal DatablockType GetDatablocktype(IBlock block, out int typeNr)
         {
            // typeNr stays 0 when the block is not a data block, or is a standard or invalid DB,
            // since only typed DBs have a type number.
            typeNr = 0;
            DatablockType blkType = DatablockType.Invalid;
            IDataBlock idb = block as IDataBlock;
            if (idb != null)
            {
               blkType = idb.DatablockType.Type;
               if (blkType != DatablockType.Standard && blkType != DatablockType.Invalid)
               {
                  typeNr = idb.DatablockType.OfType.Number;
               }
            }
            return blkType;
         }

         #endregion
         #endregion
      }
   }
}
