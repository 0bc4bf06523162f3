using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Classic.Provider;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Represents safety data blocks the compiler works on.
    /// </summary>
    internal class F_DataBlock : F_Block
    {
        #region Construction

        /// <summary>
        /// Constructs an instance of F_DataBlock class.
        /// </summary>
        /// <param name="compileFactory">The safety compiler service instance.</param>
        /// <param name="devSettingService">Used for the determination of CRC flavor.</param>
        /// <param name="failsafeKnowHowProtection">Used for the loading of fail-safe profiles depending on knowHowUri.</param>
        /// <param name="objectFactory">The safety object factory.</param>
        internal F_DataBlock(IClassicCompileFactory compileFactory,
            IFailsafeDevSetting devSettingService, IFailsafeKnowHowProtection failsafeKnowHowProtection, IFailsafeObjectFactory objectFactory)
            : base(compileFactory, devSettingService, failsafeKnowHowProtection, objectFactory)
        {
        }
        #endregion

        #region Additional Public interface

        /// <summary>
        /// Check whether source block and copy match and provide the IDB with block library parameter values
        /// if copy is based on a block library block.
        /// </summary>
        /// <param name="fb">Source function block</param>
        /// <param name="idb">Copy of pfb instance type data block</param>
        /// <param name="stdIdb">Standard copy of pfb instance type data block</param>
        /// <param name="prog">The program object</param>
        /// <param name="alg">The runtime group object</param>
        /// <param name="module">The module object</param>
        /// <param name="bgObj">The runtime scope object</param>
        /// <param name="trInst">Tree instance representing the block info object</param>
        /// <param name="globalHwcnInfo">The hardware configuration information object</param>
        /// <param name="syntaxCheck">The syntax checker object</param>
        /// <returns> return 0 if everything is ok, -1 otherwise </returns>
        internal long ProvideFLibBlkParamValues(IFCodeBlock fb, IFDataBlock idb, IFBlock stdIdb,
            IFailsafeProgram prog, IFailsafeRuntimegroup alg, IFModule module, IFailsafeModuledataInfo bgObj, IFailsafeNode trInst, IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxCheck)
        {
            var progIntern = (IFailsafeInternProgram)prog;

            // check, if every block has same timestemp as codeblock
            if (fb != null && idb != null)
            {
                // The IDB must have been generated from the current interface of the FB. Any
                // difference in the interface timestamp rejects the block with an FMAKE error.
                if(fb.TimeStamps.InterfaceModificationTime != idb.TimeStamps.InterfaceModificationTime)
                {
                    progIntern.LogErrorMessage("S7FCO_ERR_FMAKE", idb.Name, null, null);
                    return -1;
                }
            }
            else
            {
                // A missing FB or IDB is reported with a blank name, because neither block is
                // available to name.
                progIntern.LogErrorMessage("S7FCO_ERR_CO_BLK_NOT_FOUND", " ", null, null);
                return -1;
            }

            string blockName = fb.HeaderName;
            string author = fb.HeaderAuthor;
            string versionId = null;
            if (trInst != null && trInst.InstructionIdent != null)
            {
                // The version is upper-cased with the invariant culture so that the descriptor
                // lookup does not depend on the machine's culture.
                versionId = trInst.InstructionIdent.VersionId.ToString().ToUpper(CultureInfo.InvariantCulture);
            }

            IFailsafeLibDescr libDescr = null;
            IFailsafeLibBlkDescr libBlkDescr = null;

            if (progIntern != null)
            {
                // The library descriptor is found through the FB's header author, and the block
                // descriptor through the header name and version. If either one is missing,
                // libBlkDescr stays null and members are left unfilled without any error.
                libDescr = progIntern.GetFLibDescrByAuthor(author);
            }

            if (libDescr != null)
            {
                libBlkDescr = libDescr.GetFLibBlkDescrByName(blockName, versionId);
            }

            IProviderFactory providerFactory = new ProviderFactory(globalHwcnInfo,
                module, bgObj, idb, stdIdb, prog, alg, trInst, syntaxCheck);

            return ProvideMembers(idb, stdIdb, prog, alg, trInst, providerFactory, libBlkDescr);
        }

        #endregion Additional Public interface

        #region Implementation

        /// <summary>
        /// Fill the members of the passed IDB with the correct information
        /// </summary>
        /// <param name="idb">IDB from the codepool or generated by the compiler.</param>
        /// <param name="stdIdb">Standard IDB </param>
        /// <param name="prog">The program object</param>
        /// <param name="alg">The runtime group object</param>
        /// <param name="trInst">Tree instance representing the block info object</param>
        /// <param name="providerFactory">A factory for data block parameter value providers.</param>
        /// <param name="libBlkDescr">The current used block library block descriptor</param>
        private long ProvideMembers(IFDataBlock idb, IFBlock stdIdb, IFailsafeProgram prog,
            IFailsafeRuntimegroup alg, IFailsafeNode trInst, IProviderFactory providerFactory, IFailsafeLibBlkDescr libBlkDescr)
        {
            IMemberView rootNavi = GetMemberView(idb);
            // All member writes happen in bulk mode. Leaving the using block ends bulk mode, even
            // on the early error return.
            using (rootNavi.UseBulkMode())
            {
                foreach (var member in rootNavi.Children)
                {
                    // The first member that returns nonzero stops the fill, and descriptors that
                    // were not used are then not processed.
                    var returnVal = ProvideFLibBlkParamValuesElem(providerFactory, member, stdIdb, libBlkDescr, prog, alg, trInst, null);
                    if (returnVal != 0)
                    {
                        return returnVal;
                    }
                }

                // check for paramDescrs which are not yet processed and provide it with their standard values
                if (libBlkDescr != null)
                {
                    // Descriptors with no member of the same top-level name are still run through
                    // their providers, so the calculations happen even though no IDB member takes
                    // the value. The results are thrown away.
                    ProcessNotYetUsedParamDescr(providerFactory, rootNavi, libBlkDescr, prog, trInst);
                }
            }

            return 0;
        }

        /// <summary>
        /// Check whether source block and copy match and provide the IDB with block library parameter values
        /// if copy is based on a block library block.
        /// </summary>
        /// <param name="fb">Source function block.</param>
        /// <param name="idb">Copy of pfb instance type data block.</param>
        /// <param name="prog">The program object</param>
        /// <param name="alg">The runtime group object</param>
        /// <param name="module">The module object</param>
        /// <param name="bgObj">The runtime scope object</param>
        /// <param name="trInst">Tree instance representing the block info object</param>
        /// <param name="globalHwcnInfo">The hardware configuration information object</param>
        /// <param name="syntaxCheck">The syntax checker object</param>
        /// <returns> return 0 if everything is ok, -1 otherwise </returns>
        internal long ProvideFLibBlkParamValues(IFCodeBlock fb, IFDataBlock idb, IFailsafeProgram prog,
            IFailsafeRuntimegroup alg, IFModule module, IFailsafeModuledataInfo bgObj, IFailsafeNode trInst, IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxCheck)
        {
            // This overload has no standard IDB, so multi-instance offsets are looked up through
            // the tree instance's IDB only.
            return ProvideFLibBlkParamValues(fb, idb, null, prog, alg, module, bgObj, trInst, globalHwcnInfo, syntaxCheck);
        }

        /// <summary>
        /// Checks whether the given paramDescr is already processed or not
        /// </summary>
        /// <param name="paramDescr">Current used IFailsafeLibBlkParamDescr</param>
        /// <param name="rootNavi">The root member of interface navigator</param>
        /// <returns>bool</returns>
        private bool IsParamDescrAlreadyProcessed(IFailsafeLibBlkParamDescr paramDescr, IMemberView rootNavi)
        {
            bool bResult = false;
            // The match is an exact, case-sensitive name comparison against the direct members of
            // the root only.
            if (rootNavi.FirstOrDefault(t => t.Name.Equals(paramDescr.ParamName)) != null)
                bResult = true;

            return bResult;
        }

        /// <summary>
        /// Process IFailsafeLibBlkParamDescr which are not yet used
        /// </summary>
        /// <param name="providerFactory">A factory for data block parameter value providers.</param>
        /// <param name="rootNavi">The root member of interface navigator.</param>
        /// <param name="libBlkDescr">The current used block library block descriptor</param>
        /// <param name="prog">The program object</param>
        /// <param name="trInst">Tree instance representing the block info object</param>
        private void ProcessNotYetUsedParamDescr(IProviderFactory providerFactory, IMemberView rootNavi,
            IFailsafeLibBlkDescr libBlkDescr, IFailsafeProgram prog, IFailsafeNode trInst)
        {
            List<IFailsafeLibBlkParamDescr> paramDescrs = libBlkDescr.GetAllParamDescrs();
            if (paramDescrs != null)
            {
                foreach (var paramDescr in paramDescrs)
                {
                    if (!IsParamDescrAlreadyProcessed(paramDescr, rootNavi))
                    {
                        uint val = 0;
                        IOfflineBlockBase provideWithNr = null;
                        bool isSet= false, isIgnore = false, isComplem = false, isComplemNr = false;
                        ProvideFLibBlkParamValuesElemGetValue(providerFactory, null, paramDescr, prog, trInst, null, ref val, ref provideWithNr, ref isSet, ref isIgnore, ref isComplem, ref isComplemNr);
                    }
                }
            }
        }

        /// <summary>
        /// Check for coded postfix and cut the name
        /// </summary>
        /// <param name="parname">param name to check</param>
        /// <param name="isComplem">bool : coded postfix found</param>
        /// <param name="isProvLow">bool : low part coded postfix found</param>
        /// <param name="isProvHigh">bool : high part coded postfix found</param>
        /// <returns>param name without coded postfix</returns>
        private string CheckParname4CodedPostfix(string parname, out bool isComplem, out bool isProvLow, out bool isProvHigh)
        {
            string newParName = parname;

            isComplem = false;
            isProvLow = false;
            isProvHigh = false;

            // The plain "_C" suffix is checked first. Names such as "_C_L" and "_C_LOW" therefore
            // fall to the low branch, and "_C_H" and "_C_HIGH" to the high branch. For example,
            // "F_ID_C" becomes "F_ID" with only the complement flag set, and "X_C_LOW" becomes "X"
            // with the low and complement flags set.
            if (parname.EndsWith("_C", StringComparison.Ordinal))
            {
                isComplem = true;
                newParName = parname.Substring(0, parname.Length - "_C".Length);
            }
            else if (parname.EndsWith("_L", StringComparison.Ordinal) || parname.EndsWith("_C_L", StringComparison.Ordinal) || parname.EndsWith("_C_LOW", StringComparison.Ordinal))
            {
                isProvLow = true;
                isComplem = true;

                // The longer suffix is tested first, so a name ending in "_C_L" loses all of "_C_L".
                if (parname.EndsWith("_C_L", StringComparison.Ordinal))
                {
                    newParName = parname.Substring(0, parname.Length - "_C_L".Length);
                }
                else if(parname.EndsWith("_L", StringComparison.Ordinal))
                {
                    newParName = parname.Substring(0, parname.Length - "_L".Length);
                }
                else
                {
                    newParName = parname.Substring(0, parname.Length - "_C_LOW".Length);
                }
            }
            else if (parname.EndsWith("_H", StringComparison.Ordinal) || parname.EndsWith("_C_H", StringComparison.Ordinal) || parname.EndsWith("_C_HIGH", StringComparison.Ordinal))
            {
                isProvHigh = true;
                isComplem = true;

                if (parname.EndsWith("_C_H", StringComparison.Ordinal))
                {
                    newParName = parname.Substring(0, parname.Length - "_C_H".Length);
                }
                else if (parname.EndsWith("_H", StringComparison.Ordinal))
                {
                    newParName = parname.Substring(0, parname.Length - "_H".Length);
                }
                else
                {
                    newParName = parname.Substring(0, parname.Length - "_C_HIGH".Length);
                }
            }

            return newParName;
        }

        /// <summary>
        /// The setting value could be an complex structure, the function perform deep recursion for complex ANYtype or ARRAY[1..X] OF ANYTYPE
        /// </summary>
        /// <param name="providerFactory">A factory for data block parameter value providers.</param>
        /// <param name="varsElem">The element for which value should be set</param>
        /// <param name="stdIdb">The data block type been compiled now.</param>
        /// <param name="libBlkDescr">The Failsafe library block descriptor been compiled now.</param>
        /// <param name="prog">The compiled Failsafe program.</param>
        /// <param name="alg">The Failsafe runtime group been compiled now.</param>
        /// <param name="treeInst">The block instance currently compiled.</param>
        /// <param name="multiInstPar">bool if instance belongs to a multi instance or not (needed for topologie in multiple module)</param>
        /// <returns> return 0 if everything is ok, -1 otherwise </returns>
        private long ProvideFLibBlkParamValuesElem(IProviderFactory providerFactory, IMember varsElem,
            IFBlock stdIdb, IFailsafeLibBlkDescr libBlkDescr,
            IFailsafeProgram prog, IFailsafeRuntimegroup alg, IFailsafeNode treeInst, IMember multiInstPar)
        {
            bool isSet = false;
            bool isProvLow = false;
            bool isProvHigh = false;
            bool isComplem = false;
            bool isComplemNr = false;
            bool isIgnore = false;
            IOfflineBlockBase provideWithNr = null;
            uint val = 0;

            long returnVal = 0;

            IFailsafeInternProgram progIntern = prog as IFailsafeInternProgram;

            // In a section, the error for each failing element is logged, but the remaining
            // elements are still processed and the section always reports success.
            if (varsElem != null && varsElem.IsSection)  // no data element but Input/Output/IOSection/Static Section
            {
                foreach (var elem in varsElem)
                {
                    returnVal = ProvideFLibBlkParamValuesElem(providerFactory, elem, stdIdb, libBlkDescr, prog, alg, treeInst, multiInstPar);
                    if (returnVal != 0)
                    {
                        progIntern.LogErrorMessage("S7FCO_ERR_PROVIDE_PARAM_BG", elem.Name, null, null);
                    }
                }
                return 0;
            }

            if (varsElem == null)
            {
                return returnVal;
            }

            // A member of FB type is a multi-instance. Its children are resolved against the
            // library descriptor of that FB, not the outer one, and the FB member is passed down
            // as multiInstPar.
            if (varsElem.TypeData.OperandType == TypeClass.FB)   // got deeper into struct
            {
                string versionId = null;

                IFailsafeLibDescr libDescr = null;
                IFailsafeLibBlkDescr libBlkDescr2 = null;
                IFCodeBlock fb = null;

                ICoreObject codeBlock = varsElem.TypeData.GetExternalType();
                if (codeBlock != null)
                {
                    fb = ObjectFactory.Create<IFCodeBlock>(codeBlock);

                    if (codeBlock.GetTarget() != null)
                    {
                        // The version id comes from the library block extension only when the
                        // external type has a target. Otherwise it stays null for the descriptor
                        // lookup.
                        if (fb.FBlockExtension is IFLibraryBlock fLibBlock)
                        {
                            versionId = fLibBlock.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture);
                        }
                    }
                }

                if(fb != null)
                {
                    if (progIntern != null)
                    {
                        libDescr = progIntern.GetFLibDescrByAuthor(fb.HeaderAuthor);
                    }

                    if (libDescr != null)
                    {
                        libBlkDescr2 = libDescr.GetFLibBlkDescrByName(fb.HeaderName, versionId);
                    }
                }

                foreach (var elem in varsElem.Children)
                {
                    returnVal = ProvideFLibBlkParamValuesElem(providerFactory, elem, stdIdb, libBlkDescr2, prog, alg, treeInst, varsElem);
                    if (returnVal != 0)
                    {
                        // Unlike in a section, the first failing child of a multi-instance stops
                        // processing and returns -1 without logging here.
                        return -1;
                    }
                }
                return 0;
            }

            //get the name of the current item
            string parname = varsElem.Name;

            //check for coded
            string newParName = CheckParname4CodedPostfix(parname, out isComplem, out isProvLow, out isProvHigh);

            IFailsafeLibBlkParamDescr paramDescr = null;
            if (libBlkDescr != null)
            {
                paramDescr = libBlkDescr.GetParamDescr(parname);
                // The full member name is tried first. The name without its suffix is tried only
                // if that lookup fails and a suffix was actually removed. In every other case the
                // complement flag is cleared, so a descriptor that matches the full name is
                // treated as uncoded. When libBlkDescr is null, the flags from the suffix check
                // stay as they are.
                if (paramDescr == null && newParName != parname)
                {
                    paramDescr = libBlkDescr.GetParamDescr(newParName);
                }
                else
                {
                    isComplem = false;
                }
            }

            if(paramDescr != null)
            {
                ProvideFLibBlkParamValuesElemGetValue(providerFactory, stdIdb, paramDescr, prog, treeInst, multiInstPar, ref val, ref provideWithNr, ref isSet, ref isIgnore, ref isComplem, ref isComplemNr);

                if (!isIgnore)
                {
                    if (isSet)
                    {
                        if (isComplem)
                        {
                            // A coded member with children is a struct, so both its LOW and HIGH
                            // children are filled, whatever the suffix said.
                            if (varsElem.Children != null && varsElem.Children.Count > 0)   // type is struct
                            {
                                isProvLow = true;
                                isProvHigh = true;
                            }
                            uint nr = 0;
                            uint nr2 = 0;
                            // A complement-number value is a block number, not a split value. It
                            // always goes into the whole member, because the LOW and HIGH flags
                            // are cleared here.
                            if (isComplemNr)
                            {
                                if (provideWithNr != null)
                                {
                                    isProvLow = false;
                                    isProvHigh = false;
                                    nr = (uint)alg.GetImageDbNr(provideWithNr.BlockNumber);
                                    // A block number of 0 means the image DB number is unknown, so
                                    // the number of the program's image block is used. If that
                                    // block is also missing, 0 is written.
                                    if (nr == 0) // block property DB-no may be 0 => get IDB-no from program
                                    {
                                        IFBlock idbObject = alg.ProgramIntern.GetImageBlock(provideWithNr);
                                        if (idbObject != null)
                                        {
                                            nr = (uint)idbObject.BlockNumber;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The value is split into two parts according to the member's
                                // operand type: nr goes to LOW and nr2 goes to HIGH.
                                F_Param.GetCompiledValues(varsElem.TypeData.OperandType, val, out nr, out nr2);
                            }
                            IMember low = null;
                            IMember high = null;
                            if (isProvLow)
                            {
                                low = GetChildItem(varsElem, "LOW");
                                if (low != null)
                                {
                                    string value = F_Param.GetValueString(nr, low.TypeData.OperandType);
                                    low.SetValue(value, true);
                                }
                                else
                                {
                                    // Without a LOW child the low part is not written on its own.
                                    // If HIGH is also missing, nr is written to the whole member
                                    // further down.
                                    isProvLow = false;
                                }
                            }

                            if (isProvHigh)
                            {
                                high = GetChildItem(varsElem, "HIGH");
                                if (high != null)
                                {
                                    string value = F_Param.GetValueString(nr2, high.TypeData.OperandType);
                                    high.SetValue(value, true);
                                }
                                else
                                {
                                    // Without a HIGH child, the high part becomes the value
                                    // written to the whole member. This also applies to names that
                                    // select LOW, whose LOW child was already written.
                                    isProvHigh = false;
                                    nr = nr2;
                                }
                            }
                            // A member is written whole only when neither half was written to a
                            // child.
                            if (!isProvHigh && !isProvLow)
                            {
                                string value = F_Param.GetValueString(nr, varsElem.TypeData.OperandType);
                                varsElem.SetValue(value, true);
                            }
                        }
                        else        // if standard interface HIGH/LOW not used use complete variable
                        {
                            string value = F_Param.GetValueString(val, varsElem.TypeData.OperandType);
                            varsElem.SetValue(value, true);
                        }
                    }
                    else 
                    {
                        // A matching descriptor whose provider did not set a value is an error for
                        // this member.
                        returnVal = -1;
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// get the value of a param, depending on the param descr, the data type of the member etc.
        /// </summary>
        /// <param name="providerFactory">A factory for data block parameter value providers.</param>
        /// <param name="stdIdb">The data block type been compiled now.</param>
        /// <param name="paramDescr">The parameter descriptor.</param>
        /// <param name="program">The compiled Failsafe program.</param>
        /// <param name="treeInst">The block instance currently compiled.</param>
        /// <param name="multiInstPar">bool if instance belongs to a multi instance or not (needed for topologie in multiple module)</param>
        /// <param name="val">ref calculated uint val</param>
        /// <param name="provideWithNr">ref <see cref="IOfflineBlockBase"/> to provide with number</param>
        /// <param name="isSet">ref bool if param value is set</param>
        /// <param name="isIgnore">ref bool if param descr should not be calculated (e.g. addresses for CRC stuff identical for CRC CPU and CRC iPAR)</param>
        /// <param name="isComplem">ref bool if param descr code with postfix_C</param>
        /// <param name="isComplemNr">ref bool if param descr code with postfix_C_NR</param>
        /// <returns> return 0 if everything is ok, -1 otherwise </returns>
        private long ProvideFLibBlkParamValuesElemGetValue(IProviderFactory providerFactory, IFBlock stdIdb, IFailsafeLibBlkParamDescr paramDescr,
            IFailsafeProgram program, IFailsafeNode treeInst, IMember multiInstPar, ref uint val,
            ref IOfflineBlockBase provideWithNr, ref bool isSet, ref bool isIgnore, ref bool isComplem, ref bool isComplemNr)
        {
            long returnVal = 0;

            var progIntern = program as IFailsafeInternProgram;

            // In a delta compile, TLIB_B_ADRESS and the CPUSIL..SIL_SLAVE_HIGH range are flagged
            // as ignored before any provider runs. The caller then leaves those members as they
            // are.
            if(progIntern != null && progIntern.CompileState == FailsafeCompileState.Delta && IsParamTypeToIgnoreForDriverDeltaCompile(paramDescr.ParamType))
            {
                isIgnore = true;
                return returnVal;
            }

            // The provider gets the complement flag worked out from the name suffix, and its own
            // IsComplem result replaces that flag below.
            var provider = providerFactory.Create(paramDescr, isComplem);

            if (provider != null)
            {
                returnVal = provider.Calculate();

                val = provider.Value;
                provideWithNr = provider.ProvideWithNumber;
                isSet = provider.IsSet;
                isComplem = provider.IsComplem;
                isComplemNr = provider.IsComplemNr;
                isIgnore = provider.IsIgnore;
            }

            // This check runs after the provider, so for MULTIINSTOFST its Value and IsSet are
            // always replaced.
            if (paramDescr.ParamType == FailsafeLibBlkParamType.MULTIINSTOFST)    // special parameterization of IDB MultiInstanceOffset in case of multiple modules
            {
                val = 0;
                isSet = true;
                
                // When no uncoded member is found, the value stays 0 but still counts as set, so
                // the IDB member is written as 0 and no error is raised.
                IMember member = GetMemberInUncodedBlock(multiInstPar, treeInst, stdIdb);
                if (member != null)
                {
                    uint bitOffset = 0;
                    uint sbBitOffset = 0;
                    CalculateOffsets(member, out bitOffset , out sbBitOffset);
                    // The offset is stored in bytes: the member's bit offset plus the bit offset
                    // from CalculateOffsets is divided by 8 and the remainder is dropped. For
                    // example, 96 + 32 bits gives 16, and 100 + 0 bits gives 12.
                    val = (bitOffset + sbBitOffset) / 8;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Return true if the param descr param type should be ignored when recompile topo in delat
        /// </summary>
        /// <param name="paramType">Param type</param>
        /// <returns>result</returns>
        private bool IsParamTypeToIgnoreForDriverDeltaCompile(FailsafeLibBlkParamType paramType)
        {
            // TLIB_B_ADRESS is ignore because for CPU and iPar we have the same address
            if(paramType == FailsafeLibBlkParamType.TLIB_B_ADRESS ||
               (paramType >= FailsafeLibBlkParamType.CPUSIL && paramType <= FailsafeLibBlkParamType.SIL_SLAVE_HIGH))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return the member in an uncoded block by using the member path in the coded block corresponding to the member to get the value of
        /// </summary>
        /// <param name="multiInstPar">The member to get the value for, in the  multi instance of a coded block instance</param>
        /// <param name="treeInst">The block instance currently compiled.</param>
        /// <param name="stdIdb">The data block type been compiled now.</param>
        /// <returns>The member in an uncoded block by using the member path in the coded block corresponding el to get the value of</returns>
        private IMember GetMemberInUncodedBlock(IMember multiInstPar, IFailsafeNode treeInst, IFBlock stdIdb)
        {
            IMember member = multiInstPar;

            if (member != null)
            {
                IFBlock idb = stdIdb;

                if (treeInst != null)
                {
                    // The tree instance's IDB takes precedence over the standard IDB.
                    idb = treeInst.GetIDB();
                }

                if (idb != null)
                {
                    List<string> paths = new List<string>();

                    // The path is built from the innermost member outwards, and each part is
                    // inserted at the front so that the list runs root first. A member's comment
                    // is used in place of its name whenever the comment is not empty.
                    for (IMember el = member; el != null; el = GetMemberParent(el))
                    {
                        if (!string.IsNullOrEmpty(el.Comment))
                        {
                            paths.Insert(0, el.Comment);
                        }
                        else
                        {
                            paths.Insert(0, el.Name);
                        }
                    }

                    IMemberDataView interfaceNavi = CreateDataView(idb);
                    if (interfaceNavi != null)
                    {
                        AccessPathPart[] aPath = new AccessPathPart[paths.Count];

                        int i = 0;
                        foreach (var path in paths)
                        {
                            string p = path;
                            // Coding suffixes are removed from each path part, so the lookup finds
                            // the corresponding member in the uncoded block.
                            if (path.EndsWith("_C"))
                            {
                                p = path.Substring(0, path.Length - "_C".Length);
                            }
                            else if (path.EndsWith("_H"))
                            {
                                p = path.Substring(0, path.Length - "_H".Length);
                            }
                            else if (path.EndsWith("_L"))
                            {
                                p = path.Substring(0, path.Length - "_L".Length);
                            }
                            aPath[i] = new AccessPathPart(p);
                            i++;
                        }

                        member = interfaceNavi.Lookup(aPath).Member;
                    }
                }
            }

            return member;
        }

        /// <summary>
        /// Return the parent member or null if parent is the member root
        /// </summary>
        /// <param name="member">current member</param>
        /// <returns>member parent or null if the parent is member root</returns>
        private IMember GetMemberParent(IMember member)
        {
            for (IMember el = member; el != null; el = el.Parent as IMember)
            {
                // Sections and the member root are skipped, so the path holds only data members.
                if (!el.Parent.IsSection && !(el.Parent is IMemberRoot))
                {
                    return (IMember)el.Parent;
                }
            }

            return null;
        }

        /// <summary>
        /// Return the child specified by his name
        /// </summary>
        /// <param name="parent">The parent in which we try to find the child</param>
        /// <param name="name">The name of the child</param>
        /// <returns>The child specified by his name</returns>
        private IMember GetChildItem(IMember parent, string name)
        {
            IMember member = null;

            if (parent != null && parent.Children != null)
            {
                foreach (var el in parent.Children)
                {
                    // The name comparison is exact and case-sensitive, and the first matching
                    // child is returned.
                    if (el.Name == name)
                    {
                        member = el;
                        break;
                    }
                }
            }

            return member;
        }
        #endregion Implementation
    }
}
