/*
 * Computes one communication parameter of a runtime group: the partner IDB number, the
 * communication DB number, the partner communication DB's MC7 length, or the shadow DB number. A
 * partner number is read from the parameter name and resolved to a partner runtime group through
 * the internal program. If a number is read but no other group resolves, placeholder values are
 * set. Otherwise the resolved group's data, or the own group's, is used. Results are left in
 * Value, IsSet, IsComplem, IsComplemNr and ProvideWithNumber, and Calculate returns 0, or -1 on a
 * scan failure or an unhandled type.
 */
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Provider for generating ALGCOMM-PAD-Parameters
    /// </summary>
    internal class AlgComProvider : ProviderBase
    {
        private const string ParnameAlgcomIdbPartner = "IDB_NR_P";

        /// <summary>
        /// Calculate dereferences Rtg and reads its Program directly, so Rtg must be non-null when
        /// Calculate runs.
        /// </summary>
        public IFailsafeRuntimegroup Rtg { get; set; }

        public AlgComProvider(IFailsafeLibBlkParamDescr paramDescr, IFailsafeRuntimegroup rtg, bool isComplem)
            : base(paramDescr, isComplem)
        {
            Rtg = rtg;
            IsComplem = isComplem;
        }
        public override long Calculate()
        {
            long result = 0;
            bool algcomInfoIsUpdated = false;

            bool partnerAlgNrFound = false;

            IFailsafeProgram fprog = Rtg.Program;
            // Internal Program has access to internal functions.
            IFailsafeInternProgram intern = fprog as IFailsafeInternProgram;

            IFBlock db = null;

            var searchTag = string.Empty;
            // Picks the name prefix that precedes the partner number: "IDB_NR_P" for
            // PfcmIdbPartner and "P" for every other type.
            if (ParamDescr.ParamType == FailsafeLibBlkParamType.PfcmIdbPartner)
            {
                if (searchTag.Length == 0)
                {
                    searchTag = ParnameAlgcomIdbPartner;
                }
            }
            if (searchTag.Length == 0)
            {
                searchTag = "P";
            }

            // Defaults to the own runtime group and changes only when a partner number resolves,
            // so otherwise the else branch below reads the own group's data.
            IFailsafeRuntimegroup searchRtg = Rtg;

            if (fprog != null)
            {
                /* 
                * This part of code answers the question:
                * What is the #ALGCOM-Number of the partner-RTG described by this ParamDescr?
                */
                int tmpInt = 1;
                // Names that do not start with the prefix are not scanned; for those
                // partnerAlgNrFound stays false.
                if (ParamDescr.ParamName.StartsWith(searchTag))
                {
                    // Appending "{0}" turns the prefix into the pattern passed to Scan, so "P"
                    // becomes "P{0}" and "IDB_NR_P" becomes "IDB_NR_P{0}".
                    searchTag += "{0}";

                    try
                    {
                        var scanner = new Scanner();
                        object[] args = { 0 };
                        scanner.Scan(ParamDescr.ParamName, searchTag, args);

                        if (args != null && args.Length > 0)
                        {
                            // args starts as {0}, so if Scan leaves it untouched, tmpInt becomes 0
                            // and no partner counts as found. If Scan stores 2 for "P2", ALGCOM
                            // number 2 is requested below.
                            tmpInt = (int)args[0];
                        }

                        if (tmpInt >= 1)
                        {
                            partnerAlgNrFound = true;
                            // ALGCOM-number found

                            // now get the corresponding RTG
                            searchRtg = intern.GetAlg4AlgComm(Rtg, tmpInt);

                            //  In der Eigenschaft ist auf jeden Fall eine Referenz zu einer Kommunikationsdatenbausteinnummer enthalten. Es muss aber weder
                            //    der zugehörige Kommunikationsdatenbaustein noch die zugehörige Ablaufgruppe existieren.
                            //    Bei Instanziierung der Technologischen Funktion muss die Referenz in einen Baustein Nummer und Baustein typ übersetzt werden
                            //    um zu klären, ob der Kommunikationsdatenbaustein und die Ablaufgruppe schon existiert.
                            //    
                            if (searchRtg != null && searchRtg != Rtg)
                            {
                                // Set only when the lookup yields a group other than the own one.
                                // A null result or the own group leaves it false, which leads into
                                // the placeholder branch below.
                                algcomInfoIsUpdated = true;
                            }
                        }
                    }
                    catch (ScanException)
                    {
                        // When Scan throws, partnerAlgNrFound is still false, so the else branch
                        // below runs for the own runtime group and may still set Value even though
                        // -1 is returned.
                        result = -1;
                    }

                }
            }

            // A partner number was read but no distinct partner group exists yet, so no real
            // partner data can be supplied.
            if (partnerAlgNrFound && !algcomInfoIsUpdated)
            {
                switch (ParamDescr.ParamType)
                {
                    case FailsafeLibBlkParamType.PfcmIdbPartner:
                        // IDB reference: Partner-Alg is not instantiated yet, modifie reference now
                        if (fprog != null && db != null)
                        {
                            Value = (uint)db.BlockNumber;
                            IsComplem = false;
                            IsSet = true;
                        }
                        break;
                    // Each of the three communication-DB types gets a set, uncomplemented 0 as a
                    // placeholder.
                    case FailsafeLibBlkParamType.PfcbydbxAlgcomDb:
                    case FailsafeLibBlkParamType.PfcbydbxAlgcomDbRef:
                    case FailsafeLibBlkParamType.PfcbydbxAlgcomDbPartner:
                        // both #algcom.cdb or #algcom_p.cdb are not initialized yet
                        Value = 0;
                        IsSet = true;
                        IsComplem = false;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // partner alg is instantiated, send data
                if (searchRtg != null && searchRtg.AlgInfo != null)
                {
                    // Only the first AlgComms entry is used. algcom stays null when the list is
                    // null or empty, which the DB cases below turn into a set 0.
                    FailsafeRuntimegroupCommunication algcom = null;
                    if (searchRtg.AlgInfo.AlgComms != null
                        && searchRtg.AlgInfo.AlgComms.Count > 0)
                    {
                        algcom = searchRtg.AlgInfo.AlgComms[0];
                    }


                    switch (ParamDescr.ParamType)
                    {
                        // use Idb number
                        case FailsafeLibBlkParamType.PfcmIdbPartner:
                            // If CopyDb or its Idb is missing, Value and IsSet keep their previous
                            // values and 0 is returned.
                            if (searchRtg.CopyDb != null)
                            {
                                IFDataBlock idb = searchRtg.CopyDb.Idb;
                                if (idb != null)
                                {
                                    Value = (uint)idb.BlockNumber;
                                    IsSet = true;
                                }
                            }
                            break;
                        // use Cdb number / length, address ?!?
                        case FailsafeLibBlkParamType.PfcbydbxAlgcomDb:
                        case FailsafeLibBlkParamType.PfcbydbxAlgcomDbPartner:
                            if (algcom != null)
                            {
                                // Value first holds the communication DB number, and
                                // ProvideWithNumber holds the program's DB with that number, or
                                // null when there is no program.
                                Value = (uint)algcom.RuntimegroupCommDbNumber;
                                ProvideWithNumber = null;
                                if (fprog != null)
                                {
                                    ProvideWithNumber = fprog.GetBlock
                                        (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.eDB, (int)Value);
                                }

                                // For the partner type, Value is then replaced by the MC7 length
                                // of that DB's loadable binary; for example, DB 12 with MC7Length
                                // 96 ends as Value 96.
                                if (ParamDescr.ParamType == FailsafeLibBlkParamType.PfcbydbxAlgcomDbPartner)
                                {
                                    IFBlock cdb = ProvideWithNumber as IFBlock;
                                    if (cdb != null)
                                    {
                                        // When IsComplem is set, the DB is fetched again by name
                                        // from the own runtime group and IsComplem is cleared, so
                                        // on every path this parameter type ends uncomplemented.
                                        if (IsComplem)
                                        {
                                            // If cdb is not available in cache.
                                            string name = cdb.Name;
                                            cdb = Rtg.GetCodedBlock(name);
                                            IsComplem = false;
                                        }
                                        if (cdb != null)
                                        {
                                            Siemens.Welrator.PlcLanguages.BlockLogic.ILoadableBinary binary
                                                = cdb.LoadableBlockBinary as Siemens.Welrator.PlcLanguages.BlockLogic.ILoadableBinary;

                                            if (binary != null)
                                            {
                                                Value = (uint)binary.MC7Length;
                                                IsSet = true;
                                            }
                                            else
                                            {
                                                // Value still holds the DB number here, so DB 12 is
                                                // logged as "DB 12" before Value drops to 0. The
                                                // parameter is still marked set.
                                                string tmpStr = "DB " + Value.ToString();
                                                intern.LogErrorMessage("S7FCO_ERR_INTERNAL_FCOMPILER", tmpStr);  // MC7Converter-BinaryLoadable not available for my DB...
                                                Value = 0;
                                                IsSet = true;
                                            }
                                        }
                                        else
                                        {
                                            string tmpStr = "DB " + Value.ToString();
                                            intern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", tmpStr);  // Cannot be located
                                            Value = 0;
                                            IsSet = true;
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the program has no DB with that number or
                                        // the block found is not an IFBlock.
                                        string tmpStr = "DB " + Value.ToString();
                                        intern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", tmpStr);  // Cannot be located
                                        Value = 0;
                                        IsSet = true;
                                        IsComplem = false;
                                    }
                                    break;      // if PfcbydbxAlgcomDbPartner
                                }
                                // For PfcbydbxAlgcomDb the DB number stays in Value and
                                // IsComplemNr is set, while IsComplem keeps its incoming value.
                                IsComplemNr = true;
                                IsSet = true;
                            }
                            else
                            {
                                // With no communication entry, the result is a set, uncomplemented
                                // 0.
                                Value = 0;
                                IsSet = true;
                                IsComplem = false;
                            }
                            break;
                        case FailsafeLibBlkParamType.PfcbydbxAlgcomDbRef:
                            if (algcom != null)
                            {
                                Siemens.Welrator.Safety.Interface.FOM.IFBlock shadowDB = algcom.SchattenDb;
                                if (shadowDB == null)
                                {
                                    // A missing shadow DB, or one whose number is still -1 as
                                    // checked below, leaves the parameter unset while 0 is
                                    // returned.
                                    break;
                                }

                                int dbNumber = shadowDB.BlockNumber;
                                if (dbNumber == -1)
                                {
                                    // Block is uninitialized yet.
                                    break;
                                }
                                Value = (uint)dbNumber;

                                IsSet = true;
                                ProvideWithNumber = shadowDB;
                                IsComplemNr = true;                                
                            }
                            else
                            {
                                Value = 0;
                                IsSet = true;
                                IsComplem = false;
                            }
                            break;
                        default:
                            // Any other parameter type returns -1 without touching Value or IsSet.
                            result = -1;
                            break;
                    }
                }
            }

            return result;
        }
    }
}
