/*
 * Supplies a fixed, read-only set of settings through IRseCpuSettingsData and IAttributeSet. Each
 * getter returns a constant, the shared minimum timestamp, or a value worked out at the moment it
 * is read, and every setter throws InvalidOperationException. The constructor fills three lists of
 * OB numbers plus one timestamp list, and it passes the OB lists, together with the supported
 * numbers, to OBConfigurationService.CleanOBNumberList. The array-typed getters then wrap copies
 * of those lists. The 15xx flag given to the constructor decides UseDiagnosticStatusDB and
 * DiagnosticStatusDBNumber, and reading CoreObject throws.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Welrator.Rse.Model;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    /// <summary>
    /// This is an "default value object". The purpose of it is to provide definite default values,
    /// different from the intialisation value of the XML serialiser.
    /// Setting of values is not supported.
    /// </summary>
    internal class RseSettingsDefaultValues : IRseCpuSettingsData, IAttributeSet
    {
        // Initialised to initialisation values of the XML serialiser (DateTime.Min, corresponds to UTC (January 1, 0001, 00:00:00 (Universal time)) during
        // file save and DateTime.MinUtc, (January 1, 0001, 00:00:00 (Universal) during file load)
        // We need the universal time here, otherwise we cannot do comparisons later between the stored value and the values that are set later
        public static DateTime s_TimeStampMinimum = DateTime.MinValue.ToUniversalTime();

        // Marks a block number that is not used.
        internal const int c_InvalidBlockNumber = -1;

        #region members

        /// <summary>
        /// Message used by most setters. LastGraphDescriptionString, SettingsChanged and
        /// SettingsHash throw the same exception type with a different message, and CoreObject has
        /// its own message on its getter.
        /// </summary>
        private const string c_ExceptionText = "This is an \"Default value\" object. Setting of values is not supported.";
        /// <summary>
        /// Set once in the constructor and read only by UseDiagnosticStatusDB and
        /// DiagnosticStatusDBNumber. True gives false and
        /// RseBlockService.DefaultDiagnosticStatusDBNumber, and false gives true and 127.
        /// </summary>
        private bool m_xIs15xxPLC;

        #endregion

        #region initialisation
        /// <summary>
        /// The list fields used here are declared further down, but their initializers run before
        /// this body, so each Add targets an existing list. Each list is filled first and handed to
        /// CleanOBNumberList afterwards, so all numbers added to that list pass through the
        /// cleaning step.
        /// </summary>
        public RseSettingsDefaultValues(IList<int> plcSupportedObNumbers, bool xIs15xxPLC)
        {
            m_xIs15xxPLC = xIs15xxPLC;
            // 80 goes only into the insert list and not into the create list. It is added before
            // the create list is cleaned, yet it is still cleaned with the rest of the insert list
            // at the end of the constructor.
            m_OBNumbersToInsertRSECalls.Add(80);

            // The create list holds 81 to 86 and 1. Of these, the insert list holds all but 84 and
            // 85.
            m_OBsToCreate.Add(81);
            m_OBsToCreate.Add(82);
            m_OBsToCreate.Add(83);
            m_OBsToCreate.Add(84);
            m_OBsToCreate.Add(85);
            m_OBsToCreate.Add(86);
            m_OBsToCreate.Add(1);
            // Runs before the remaining insert numbers are added, so this call cleans only the
            // create list.
            OBConfigurationService.CleanOBNumberList(plcSupportedObNumbers, m_OBsToCreate);

            m_OBNumbersToInsertRSECalls.Add(81);
            m_OBNumbersToInsertRSECalls.Add(82);
            m_OBNumbersToInsertRSECalls.Add(83);
            m_OBNumbersToInsertRSECalls.Add(86);
            m_OBNumbersToInsertRSECalls.Add(1);
            // Cleans the insert list, including the 80 added at the start of the constructor.
            OBConfigurationService.CleanOBNumberList(plcSupportedObNumbers, m_OBNumbersToInsertRSECalls);

            // Leaves exactly one entry, so TimeStampsOfLastGlobalDBs always yields a one-element
            // array. The entry is DateTime.MinValue itself and not s_TimeStampMinimum.
            m_TimeStampsOfLastGlobalDBs.Add(DateTime.MinValue);
        }

        #endregion

        #region IRSECPUSettingsData Members

        public bool AutoGenerateAndDownload
        {
            get { return true; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool CallUserBlock
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool CpuInStopByChannelError
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool CpuInStopByComponentError
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool CpuInStopByRackError
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool CpuInStopBySubComponentError
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// The DB, FB and FC block names each have a fixed default, and their numbers below all
        /// share 49.
        /// </summary>
        public string DBBlockName
        {
            get { return "RSE_DB"; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public int DBBlockNumber
        {
            get { return 49; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public bool ExportAfterGeneration
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string ExportDirectory
        {
            get { return String.Empty; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string FBBlockName
        {
            get { return "RSE_FB"; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public int FBBlockNumber
        {
            get { return 49; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }


        public string FCBlockName
        {
            get { return "RSE_FC"; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public int FCBlockNumber
        {
            get { return 49; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public bool GenerateByHWCompile
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string GlobalDBBlockName
        {
            get { return "RSE_GLOBAL_DB"; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        /// <summary>
        /// Uses 50, one above the 49 shared by the DB, FB and FC defaults.
        /// </summary>
        public int GlobalDBBlockNumber
        {
            get { return 50; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public string HMIExportDirectory
        {
            get { return String.Empty; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool ChangeAlarmBufferSize
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// Returns -1 through c_InvalidBlockNumber, the same value AlarmBufferSizeCalculated gives
        /// as a literal.
        /// </summary>
        public int MessageBufferSize
        {
            get { return c_InvalidBlockNumber; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public bool ChangeAlarmsPerCycle
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// Default: 1
        /// Messages reported to AS per RSE cycle of 100ms.
        /// </summary>
        public int MessagesPerCycle_1
        {
            get { return 1; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        /// <summary>
        /// Default: 2
        /// Messages reported to AS per RSE cycle of 200ms
        /// </summary>
        public int MessagesPerCycle_2
        {
            get { return 2; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        /// <summary>
        /// Default: 3
        /// Messages reported to AS per RSE cycle of 300ms
        /// </summary>
        public int MessagesPerCycle_3
        {
            get { return 3; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        /// <summary>
        /// Static, so it is read through the class and cannot serve as an instance member of
        /// IRseCpuSettingsData. Its setter throws like the others.
        /// </summary>
        public static bool NetworkFaultsAsMaintenance
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        private List<int> m_OBNumbersToDeleteRSECalls = new List<int>();
        public CoreArrayInt32 OBNumbersToDeleteRSECall
        {
            // ToArray takes a new snapshot on each read, so nothing a caller does with the
            // returned array reaches the internal list.
            get { return new CoreArrayInt32(m_OBNumbersToDeleteRSECalls.ToArray()); }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        private List<int> m_OBNumbersToInsertRSECalls = new List<int>();
        public CoreArrayInt32 OBNumbersToInsertRSECall
        {
            // Returns the insert list as cleaned in the constructor. With the numbers added there,
            // it holds at most 80, 81, 82, 83, 86 and 1.
            get { return new CoreArrayInt32(m_OBNumbersToInsertRSECalls.ToArray()); }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        private List<int> m_OBsToCreate = new List<int>();
        public CoreArrayInt32 OBsToCreate
        {
            // Returns the create list as cleaned in the constructor. With the numbers added there,
            // it holds at most 81 to 86 and 1.
            get { return new CoreArrayInt32(m_OBsToCreate.ToArray()); }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string PBBlockName
        {
            get { return String.Empty; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        /// <summary>
        /// PB and PN numbers return c_InvalidBlockNumber (-1) and their names return String.Empty.
        /// </summary>
        public int PBBlockNumber
        {
            get { return c_InvalidBlockNumber; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public string PNBlockName
        {
            get { return String.Empty; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public int PNBlockNumber
        {
            get { return c_InvalidBlockNumber; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public bool ProfiNetIODB
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool ProfibusDPDB
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool SendHMIMessages
        {
            get { return true; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// All the single-block timestamps return the shared s_TimeStampMinimum. Comparing them
        /// with stored values therefore always uses the same UTC-converted minimum.
        /// </summary>
        public DateTime TimeStampOfLastDB
        {
            get { return s_TimeStampMinimum; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public DateTime TimeStampOfLastFB
        {
            get { return s_TimeStampMinimum; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public DateTime TimeStampOfLastFC
        {
            get { return s_TimeStampMinimum; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public DateTime TimeStampOfLastGeneration
        {
            get { return s_TimeStampMinimum; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public DateTime TimeStampOfLastProfiNetIODB
        {
            get { return s_TimeStampMinimum; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public DateTime TimeStampOfLastProfibusDPDB
        {
            get { return s_TimeStampMinimum; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        private List<DateTime> m_TimeStampsOfLastGlobalDBs = new List<DateTime>();
        public CoreArrayDateTime TimeStampsOfLastGlobalDBs
        {
            // Wraps a fresh copy of the one-entry list filled in the constructor.
            get { return new CoreArrayDateTime(m_TimeStampsOfLastGlobalDBs.ToArray()); }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// Static like NetworkFaultsAsMaintenance, so it is read on the type rather than through
        /// the interface.
        /// </summary>
        public static bool DB127SchonVorhanden
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// The only boolean default here that depends on constructor input.
        /// </summary>
        public bool UseDiagnosticStatusDB
        {
            get
            {
                bool useStatusDb;

                // For example, an instance built with xIs15xxPLC true reports false here, and one
                // built with false reports true.
                if (m_xIs15xxPLC)
                {
                    // return constant to show that this can not be changed for a 15XX PLC
                    useStatusDb = false;
                }
                else
                {
                    useStatusDb = true;
                }
                return useStatusDb;
            }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public CoreArrayCoreXmlBlob UserBlockInterfaceArguments
        {
            // A new instance is built on every read with the argument 11, so two reads never
            // return the same object.
            get { return new CoreArrayCoreXmlBlob(11); }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string UserDBBlockName
        {
            get { return String.Empty; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        /// <summary>
        /// The user DB and user FB numbers return c_InvalidBlockNumber (-1), matching their empty
        /// names.
        /// </summary>
        public int UserDBBlockNumber
        {
            get { return c_InvalidBlockNumber; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string UserFBBlockName
        {
            get { return String.Empty; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public int UserFBBlockNumber
        {
            get { return c_InvalidBlockNumber; }
            set
            {
                throw new InvalidOperationException(c_ExceptionText);
            }
        }

        public string DiagnosticStatusDBName
        {
            get
            { return "RSE_DIAGNOSTIC_STATUS_DB"; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// The diagnostic status DB number also depends on the flag. For example, false yields 127,
        /// and true yields whatever RseBlockService.DefaultDiagnosticStatusDBNumber holds.
        /// </summary>
        public int DiagnosticStatusDBNumber
        {
            get
            {
                int statusDbNumber;
                if (m_xIs15xxPLC)
                {
                    // The value comes from RseBlockService rather than from a literal in this
                    // class.
                    statusDbNumber = RseBlockService.DefaultDiagnosticStatusDBNumber;
                }
                else
                {
                    statusDbNumber = 127;
                }
                return statusDbNumber;
            }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public DateTime RTDataConsistencyTimeStamp
        {
            // Unlike the other timestamps this one is not fixed: each read returns the current UTC
            // time, so two reads in a row can differ.
            get { return DateTime.UtcNow; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string RseVersionAtLastGeneration
        {
            // Worked out on each read by RseAwlCodeGeneration.GetRseVersion instead of being
            // stored in this object.
            get { return RseAwlCodeGeneration.GetRseVersion(); }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public int HashOfLastGraphDescription
        {
            // Zero is returned as the default hash, the same as SettingsHash.
            get { return 0; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public CoreArrayCoreBlob LastGraphDescriptionBlob
        {
            // Callers reading this default get null and not an empty array, so they must check for
            // null before use.
            get { return null; } // this method is used to load the old byte array format from old RSE project entries. It was formerly only used in RSE project commands.
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public string LastGraphDescriptionString
        {
            get { return String.Empty; }
            // This setter and the next two use a different message from c_ExceptionText, but they
            // throw the same exception type.
            set { throw new InvalidOperationException("The method or operation is not implemented."); }
        }

        public bool SettingsChanged
        {
            get { return false; }
            set { throw new InvalidOperationException("The method or operation is not implemented."); }
        }

        public int SettingsHash
        {
            get { return 0; }
            set { throw new InvalidOperationException("The method or operation is not implemented."); }
        }
        #endregion

        #region IAttributeSet Members

        /// <summary>
        /// Reading this always throws, so code that needs a backing core object cannot use this
        /// instance for it.
        /// </summary>
        public ICoreObject CoreObject
        {
            get { throw new InvalidOperationException("This is an \"Default value\" object. No CoreObject exists"); }
        }

        #endregion

        /// <summary>
        /// Nothing to reset, the values are fixed defaults.
        /// </summary>
        public void ResetToDefaultValues()
        {
        }

        #region rseInternalSettingIL
        /// <summary>
        /// Returns -1 as a fixed default, the same as MessageBufferSize.
        /// </summary>
        public int AlarmBufferSizeCalculated
        {
            get { return -1; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        /// <summary>
        /// EnableRse and the two device-deactivation flags below all default to false and cannot be
        /// set.
        /// </summary>
        public bool EnableRse
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool EvalDeviceDeactivated
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }

        public bool SendAlarmForDeviceDeactivated
        {
            get { return false; }
            set { throw new InvalidOperationException(c_ExceptionText); }
        }
        #endregion
    }
}
