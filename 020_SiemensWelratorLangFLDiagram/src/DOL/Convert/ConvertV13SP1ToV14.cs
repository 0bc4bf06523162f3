using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.OrWireInKOP;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.TemplateVariablesOfParts;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Convert
{
    /// <summary>
    /// Class implements the convert operations 
    /// from FLD version V13SP1 to V14.
    /// </summary>
    public sealed class ConvertV13SP1ToV14 : IConvertV13SP1ToV14
    {
        #region Members.

        /// <summary>
        /// The compile unit is fixed at construction and never null; every method reaches its
        /// parent block through it.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;
        /// <summary>
        /// Null until TryReadXml runs and again after a TAB repair, so methods that dereference it
        /// without a check throw in those states.
        /// </summary>
        private IFLDNet m_Net;
        /// <summary>
        /// Set only by a passing CheckTABBetweenPowerlineAndLogicO and cleared by the repair, so
        /// one passing check allows only one repair.
        /// </summary>
        CheckForTabBetweenPowerlineAndOr m_CheckForTabBetweenPowerlineAndOr;
        #endregion

        #region private helper methods

        /// <summary>
        /// Settings are refreshed only when the block has a compiler settings logic and its check
        /// fails, so a valid block is never touched.
        /// </summary>
        private void UpdateCompilerSettingsIfRequired()
        {
            var compilerSettingsBlockLogic = m_CompileUnit?.Parent?.GetCompilerSettingsBlockLogic();

            if(compilerSettingsBlockLogic != null && !compilerSettingsBlockLogic.CheckSettings())
            {
                compilerSettingsBlockLogic.UpdateSettings();
            }
        }

        #endregion private helper methods

        #region Constructors.

        /// <summary>
        /// Constructor of the convter-class, needs a compile unit.
        /// </summary>
        /// <param name="compileUnit"></param>
        public ConvertV13SP1ToV14(ICompileUnit compileUnit)
        {
            if(compileUnit == null)
                throw new System.ArgumentNullException("compileUnit");

            // Set member.
            m_CompileUnit = compileUnit;
        }
        #endregion

        #region Methods.

        /// <summary>
        /// Method reads the XML-structure from the compileUnit.
        /// The method creates the appropriate objects
        /// to be able to use the compilable fld-interface.
        /// </summary>
        /// <returns>True if no error encountered when reading the xml representation.</returns>
        public bool TryReadXml()
        {
            // Note: inside the method parameter of the net does not matter since there
            //       is just one language supported at the end.
            // Update the compiler settings of the block if they are out dated.
            // The UpdateSettings does not check the block language whether they are sensible and as result it fails.
            this.UpdateCompilerSettingsIfRequired();
            // A fresh net replaces any earlier one; the language passed is ignored because only
            // one language remains supported.
            m_Net = new Net(m_CompileUnit, default(ProgrammingLanguage));

            // Reading uses the legacy serializer, because the stored network is still in the older
            // format.
            return m_Net.LegacySerialization.TryReadXmlFromCompileUnit().Success;
        }

        /// <summary>
        /// This method writes the XML-structure of the net which is availiable
        /// and associated with the instance of the class, to the parameter
        /// compileUnit which needs to be containd within the block of the net.
        /// </summary>
        /// <returns>True if write operation did not raise an error.</returns>
        public bool TryWriteXml()
        {
            // Ensure correcr entry/view mode, and
            //        do not increment modify date.
            if (m_Net == null)
                return false;

            // Ensure to start with active trigger and that the block logic changes time stamp is not updated.
            using (m_CompileUnit.Parent.TimeStamps?.LockoutChanges())
            {
                // Writing uses the current serializer with the V14 version string, so a read
                // followed by a write migrates the stored format.
                return m_Net.Serialization.TryWriteXmlToCompileUnit(Serialization.XmlStrings.XmlStringsV14.Values.Version_V14).Success;
            }
        }

        /// <summary>
        /// This method removes all FLD content from the compile unit.
        /// All that remains are the primary attributes.
        /// </summary>
        public void PurgeFLDContentFromCompileUnit()
        {
            // Needs a net that has been read, because the purger takes the ident manager from it.
            PurgeContentFromCompileUnit.PurgeFLDContentFromCompileUnit purger
                = new PurgeContentFromCompileUnit.PurgeFLDContentFromCompileUnit(m_CompileUnit
                                                                               , m_Net.Dependency.IdentManager);
            purger.Purge();
        }

        /// <summary>
        /// This method adds a none compileable FLD compile unit to the
        /// nassociated block instance.
        /// It adds some notes depending on the failing compile unit.
        /// All that is already present within the network is overwritten.
        /// </summary>
        public void AddNotCompileableFLDNetwork()
        {
            AddNotCompileableNetwork.AddNotCompileableFLDNetwork addNotCompileableNetwork
                = new AddNotCompileableNetwork.AddNotCompileableFLDNetwork(m_CompileUnit);

            // The placeholder network is written with the V14 version string, the same as
            // TryWriteXml.
            addNotCompileableNetwork.Add(Serialization.XmlStrings.XmlStringsV14.Values.Version_V14);
        }

        /// <summary>
        /// This method corrects some constants that were entered
        /// with a WR or WORD (WRDINT, DWORD, DWRDINT)
        /// operand type.
        /// Those are corrected to a suitable constant type so
        /// that the appropriate constant conversions can take
        /// place when the new instructions at the newly entered
        /// constants are inserted to the old instruction's
        /// positions.
        /// </summary>
        /// <param name="constantWasSemanticallyChanged">
        /// True if the constant val has changed in its meaning. False otherwise.
        /// </param>
        /// <param name="newConstants">
        /// List of constants of which the operand type was updated.
        /// </param>
        public void UpdateOperandTypeOfConstants(out bool constantWasSemanticallyChanged,
                                                 out IList<IConstant> newConstants)
        {
            // Stays null when no constant changes, so callers receive null rather than an empty
            // list.
            IList<IConstant> tmpConstants = null;

            IFLDUpdateOperandTypeOfConstants constantsUpdate
                                                = UpdateOperandTypeOfConstantsHelper.Create(m_Net);

            // Called once per reference and pin type; it captures constantsUpdate and tmpConstants
            // from this method.
            void ConstantUpdateMethod(IFLDReference reference
                                      ,CrossRefLocation currentXRefLocation
                                      ,TypeClass pinType
                                      ,out bool continueWithNextPinType
                                      ,out bool elementChanged)
            {
                // The const is seen as constant value, than access value and type of that value.

                var constValue = reference?.Ident is IConstant constantIdent ? constantIdent.ConstantValue : null;
                // The type is captured before the re-typing below, so it can be compared with the
                // type afterwards.
                TypeClass typeOred = reference?.Operand?.Type?.TypeClass ?? TypeClass.UNKNOWN;

                constantsUpdate.CreateConstantWithCorrectTypeReparseValueString(reference
                                                                              , currentXRefLocation
                                                                              , pinType
                                                                              , out continueWithNextPinType
                                                                              , out elementChanged);

                // Only constants that were really replaced are collected for the caller.
                if(elementChanged && reference.Ident is IConstant newConstIdent)
                {
                    if(tmpConstants == null)
                        tmpConstants = new List<IConstant>();

                    tmpConstants.Add(newConstIdent);
                }

                // Read after the update; it assumes a non-null reference whenever the update has
                // run.
                var identInfo = reference.Net.Dependency.IdentInfo;

                // Update elementChanged only from old and new constant value and its types.
                // Due to mindless base type convert we may overwrite and loose valid original
                // constant, so we roll back here to original constant value.
                // This is big workaround but no other way.
                // Example: user entered DWORD constant DW#16#00000001 and 
                //          before update we generated D#2000-01-01 because DINT shares
                //          the same internal type with INT and DINT with value 1.
                //          After update we are still with DINT constant, but because is on DWORD
                //          position we have to convert it with HW bit to bit transfer
                //          which generates the different result.
                //          Instead of performing too complex check and fix algorithms to
                //          inspect the constant value conversion outcome by implementing
                //          same in code conditions, we let the original constant be,
                //          as there was ne need to re-type it at all.
                //          Updated constant can be still used somewhere in other instructions.
                if(elementChanged && constValue != null
                    && ConstantUpdateExtension.HWTypeToBaseType(typeOred).IsIntOrUnsignedIntOrUnorderedType(identInfo))
                {
                    // A change counts only when both the old and new types are integer-like and
                    // the 64-bit value differs; an equal Value64, for example 1 and 1, does not
                    // count as a semantic change.
                    var newConstValue = (reference?.Ident as IConstant)?.ConstantValue;
                    TypeClass typeNew = reference?.Operand?.Type?.TypeClass ?? TypeClass.UNKNOWN;

                    if(newConstValue != null && ConstantUpdateExtension.HWTypeToBaseType(typeNew).IsIntOrUnsignedIntOrUnorderedType(identInfo)
                        && constValue.Value64 == newConstValue.Value64)
                    {
                        elementChanged = false;
                    }
                }
            }

            // All parts are visited; the callback decides per pin type whether to go on to the
            // next one.
            constantsUpdate.UpdateOperandTypeOfConstants(m_Net.Parts.Values
                                                        ,ConstantUpdateMethod
                                                        ,out constantWasSemanticallyChanged);

            newConstants = tmpConstants;
        }

        /// <summary>
        /// This method updates the ZI Order if it is necessary.
        /// This mainly affects OR-Elements that are connected with other OR elements.
        /// NOTE: The method updates the referenced network of this instance of R13SP1V14Converter.
        /// </summary>
        /// <returns>Returns the ZI Order correction count for warning.</returns>
        public int UpdateZIOrderWarnings()
        {

            // Returns the ZI-Order warnings.
            int retView = 0;

            // Get me the net.
            if(m_Net != null
                && m_Net.Parts.Count > 1)
            {
                // Update the network to be able to get the tree.
                IFLDFldToTree fldToTree = m_Net.AccessHelper.GetNewFldToTree();

                // The ZI order can only be checked on a tree built with coordinates; if the tree
                // cannot be built, the count stays 0.
                if(fldToTree.ToTree(true
                                    , true
                                    , m_CompileUnit.Parent.PLC.IsPlusPLC))
                {

                    IZICheckResult zIResult = ZIOrderCheck.RunZIOrderCheck(new ZIOrderDependency(m_Net, fldToTree)
                                                                            {
                                                                                FixZIOrderIfPossible = true
                                                                            });

                    // The result is the number of fixed parts plus fixed wires, for example 2
                    // parts and 3 wires give 5 warnings.
                    retView = (zIResult?.PartMismatchesAgainstExpectedFixed?.Count() ?? 0)
                                + (zIResult?.WireMismatchesAgainstExpectedFixed?.Count() ?? 0);
                }
            }

            // A net that is missing or has fewer than two parts has no order to correct and
            // returns 0.
            return retView;
        }

        /// <summary>
        /// This method updates the connection kind of all wires within the net.
        /// </summary>
        /// <param name="netWasModified">
        /// Outputs wether or not the net was modified. True if connections were updated.
        /// </param>
        /// <returns>Returns true if the operation was successful.</returns>
        public bool UpdateConnectionKind(out bool netWasModified)
        {
            // A null check result yields false with the net unmodified.
            bool retView = false; // Default is that the check did not deliver a result.
            netWasModified = false; // Default is that the net was not modified.

            // Check them.
            ICheckConnectionKindResult checkConnectionKindResult = CheckConnectionKind.RunCheck(m_Net, fixIfPossible: true);

            if(checkConnectionKindResult != null)
            {
                // If there were updated connections we flag as modified.
                if(checkConnectionKindResult.UpdatedConnections?.Count > 0)
                {
                    netWasModified = true;
                }

                // Check if there was any error.
                retView = !checkConnectionKindResult.Error;
            }

            return retView;
        }

        /// <summary>
        /// This method repairs faulty xreflocations.
        /// This is currently only applied to variables of array-type.
        /// If for example before migration two simple variable are used within the network
        /// one of accesstype COMPLETE and one of accesstype INDEXED and after migration it is accessed
        /// in both cases with accesstype COMPLETE the FLD need not see this kind of access.
        /// It will be over specified with COMPLETE, NONE, COMPLETE and need to be specified with COMPLETE, COMPLETE.
        /// </summary>
        public void IronAllXRefLocations()
        {
            // Throws if TryReadXml has not run, because the net is still null.
            m_Net.NetUpdate.UpdateAllXRefLocactions();
        }

        /// <summary>
        /// This method collapses ORs connected with a short wire(merges the connecting part).
        /// </summary>
        /// <param name="netWasModified">Flags wether or not the net was modified as consequence of the operation.</param>
        /// <returns>Returns true if the operation was successful, false otherwise.</returns>
        public bool CombineOrsConnectedWithShortWireInLAD(out bool netWasModified)
        {
            CheckOrWireInKOPResult checkResult = CheckOrWireInKOP.RunRepair(m_Net);

            netWasModified = checkResult?.OrsRepaired?.Count > 0;

            // The result is false if any OR could not be repaired, even when others were merged.
            return (checkResult?.OrsWithError?.Count > 0) ? false : true;
        }

        /// <summary>
        /// This method attempts to repair a potential floating fld part id id FLDDictID.
        /// It is possible that a floating id value is existing in FLDDictID. In that case all ids of the board are distributed at once but
        /// the error is not repared and later affects the operation GetNetFromCompileUnit.
        /// </summary>
        /// <returns>Returns true if the operation was successful, false otherwise.</returns>
        public bool RepairFloatingCommentId()
        {
            bool result = true;

            // Run the check.
            FLDDictIdCheck fldDictIdCheck = new FLDDictIdCheck(m_Net, m_CompileUnit, repair: true);

            // Floating ids still returned after a run with doUpdate set are the ones the repair
            // could not fix.
            IList<int> floatingIds = fldDictIdCheck.CheckDictId();

            // If there were floating ids the repair function must have failed to repair it. In that case we flag.
            if(floatingIds != null && floatingIds.Count > 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// This method checks if a TAB occurs between a PowerLine and a LogicOr.
        /// In that case the conversion must be rejected since TAB in combination
        /// with PowerLine does not occur on HW13SP1 since no jump behaved TAB is existing
        /// in this version at all.
        /// </summary>
        /// <returns>Returns true if the check was required and passed. False otherwise.</returns>
        public bool CheckTABBetweenPowerlineAndLogicO()
        {
            // Only LAD, FBD and LAD_Trace are checked; every other language returns false and
            // leaves no repair pending.
            ProgrammingLanguage fldLanguage = m_Net.Language;

            if(fldLanguage == ProgrammingLanguage.LAD
                || fldLanguage == ProgrammingLanguage.FBD
                || fldLanguage == ProgrammingLanguage.LAD_Trace)
            {
                CheckForTabBetweenPowerlineAndOr checkForTab = new CheckForTabBetweenPowerlineAndOr();

                if(checkForTab.CheckRequired(m_Net))
                {
                    // A convert tree is built only when the net has none; if building it fails,
                    // the conversion is rejected.
                    if(m_Net.Tree == null)
                    {
                        var fldToTree = m_Net.AccessHelper.GetNewFldToTree();
                        var rc = fldToTree.ToConvertTree();
                        if(!rc)
                        {
                            return false;
                        }
                    }

                    if(checkForTab.RunCheck(m_Net.Tree) == CheckForTabBetweenPowerlineAndOr.State.CheckOkNothingFound)
                    {
                        // The passing check object is kept, so that
                        // RepairTABBetweenPowerlineAndLogicO repairs the same tree it checked.
                        m_CheckForTabBetweenPowerlineAndOr = checkForTab;
                        return true;
                    }
                    else
                    {
                        // Check is not ok.
                        // I.e. conversion will be rejected.
                    }
                }
                else
                {
                    // No powerline and logical or connected and TAB existing.
                }
            }

            // Nothing to check or check is not ok.
            return false;
        }

        /// <summary>
        /// This method can only be performed if the check above i.e. CheckTABBetweenPowerlineAndLogicO returned true.
        /// Because of that the class CheckForTabBetweenPowerlineAndLogicO is only reachable with a null reference and to
        /// avoid copying it it is refered as outside member.
        /// </summary>
        public void RepairTABBetweenPowerlineAndLogicO()
        {
            // Without a prior passing check this method does nothing.
            if(m_CheckForTabBetweenPowerlineAndOr != null)
            {
                // The repair writes straight to the compile unit, so the in-memory net is out of
                // date and is dropped below.
                m_CheckForTabBetweenPowerlineAndOr.RunRepair(m_CompileUnit);
                m_CheckForTabBetweenPowerlineAndOr = null;

                // Access of this class will throw if the operation was not successful.
                m_Net = null;
            }
        }

        /// <summary>
        /// This method can be used in summary correction rigorous mode.
        /// Based on OCM expectation, the operation will remove superfluous template values
        /// based on allowed template parameters, which are based on current entry
        /// or based on referenced inout declaration.
        /// or based on active action assignment.
        /// This analysis is defined by sheme of section. If section is not existing
        /// type is farder outer scope.
        /// Sections are expected lowercase. If not lower-case the removal will fail.
        /// That situation could appear if in version prior migration the user
        /// has provided lowercase equivalent of standard defined template parameters which
        /// is wrong, OR could happen if user has provided extended template parameter in non- lower-case.
        /// </summary>
        public void RemoveSuperflousTemplateValues()
        {
            // Template usage is looked up per compile unit, so the unit's RefID is the location
            // key.
            int locationId = this.m_CompileUnit.RefID;

            foreach (IFLDInstructionPart part in this.GetAllInstructionParts())
            {
                ITemplateValueHandler hndlr = part.GenericInterface
                                              ?.GetInstructionUsageForLocation(
                                                  locationId
                                                  ,part.UId)
                                              ?.TemplateValueHandler;

                var currentUsedTemplateValues = hndlr?.GetTemplateValues();

                // A part with no template values is skipped, so the handler is never called with
                // an empty set.
                if (currentUsedTemplateValues == null
                    || currentUsedTemplateValues.Count <= 0)
                {
                    continue; // No templates used, just panel or any other situation.
                }

                var declaredTemplateParameters = GetTemplateTypeToNames(part);

                // A value is kept only if its type is declared and its lowercased name is among
                // the lowercased declared names.
                var finallyUsedTemplateValues =
                    currentUsedTemplateValues.Where( a => declaredTemplateParameters.TryGetValue(a.Type
                                                        , out var declaredNames)? declaredNames.Contains(a.Name.ToLowerInvariant()): false)
                    .Select(a => new TemplateValue(a.Type,a.Name, a.Value))
                    .ToList();

                // Values are rewritten only when something was removed; a matching count means
                // every value was kept.
                if (currentUsedTemplateValues.Count != finallyUsedTemplateValues.Count)
                {
                    hndlr.SetTemplateValues(finallyUsedTemplateValues);
                }

            }
        }

        /// <summary>
        /// Null parts and parts that are not instruction parts are left out.
        /// </summary>
        private IEnumerable<IFLDInstructionPart> GetAllInstructionParts()
        {
            return this.m_Net.Parts.Values
                       .Where(a => a?.AsInstructionPart != null)
                       .Select(a => a.AsInstructionPart);
        }

        /// <summary>
        /// Maps each template type to its distinct lowercased parameter names; a name declared
        /// twice is listed once.
        /// </summary>
        private static IDictionary<TemplateType, IList<string>> GetTemplateTypeToNames(IFLDInstructionPart part)
        {
            IDictionary<TemplateType, IList<string>> retFinalValid = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<TemplateType, IList<string>>();

            foreach (TemplateParameter paramInfo in part.GenericInterface.TemplateParameterInfo)
            {
                IList<string> nameList;
                if (!retFinalValid.TryGetValue(paramInfo.Type, out nameList))
                {
                    nameList = new List<string>();
                    retFinalValid.Add(paramInfo.Type, nameList);
                }

                if (!nameList.Contains(paramInfo.Name.ToLowerInvariant()))
                {
                    nameList.Add(paramInfo.Name.ToLowerInvariant());
                }
            }
            return retFinalValid;
        }

        /// <summary>
        /// This method is intended to be called from summary rigorous mode.
        /// It delets all superflous template variables of all parts in the net represented by the converter.
        /// </summary>
        public int DeleteSuperflousTemplateVariablesOfParts()
        {
            CheckTemplateVariablesOfParts checkTemplateVariables = new CheckTemplateVariablesOfParts(m_Net);

            // The result is the number of fixed errors, and 0 when the fixer returns null.
            return checkTemplateVariables.FixTemplateVariableErrors()?.Count ?? 0;
        }

        /// <summary>
        /// This function marks the block as binary changed if a negated CMP==/<> with
        /// source type VARIANT exists in the net.
        /// </summary>
        public void InvalidateNegatedVariantCompares()
        {
            // Only equal and not-equal compare gates are candidates.
            var componentsCompareFaulty = this.m_Net.Parts?.Values
                                        ?.Where(part => (part?.Gate?.Type == GateTypeInternal.Eq
                                                        || part?.Gate?.Type == GateTypeInternal.Ne));
            
            if( componentsCompareFaulty == null)
            {
                return;
            }

            // If a negated comparison with variant type exists, raise the binary change flag.
            if (componentsCompareFaulty.Any(
                                    comparePart => comparePart.SrcType == TypeClass.POINTER_TO_ANY
                                                && this.IsLineoutNegated(comparePart)))
            {
                // Entry has to be set, so the DB gets the new version.
                m_CompileUnit.Parent.CurrentChangeState = ChangeState.Binary_Data;
            }
        }

        private bool IsLineoutNegated(IFLDPart comparePart)
        {
            // Assumes every compare part has a line-out connection.
            return comparePart.AccessHelper.GetLineOutConnection().Negated;
        }
        #endregion
    }
}
