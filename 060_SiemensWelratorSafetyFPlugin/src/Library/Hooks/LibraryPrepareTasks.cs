/*
 * Prepares library blocks for coded protection by filling coded interface members, propagation
 * expectations, tracer start values and communication constants in the block interface. It also
 * pushes B-signature values into the driver-block signature repository and validates coded
 * identification against it. Coded values come from a plain value and a B-signature constant: the
 * plain value is taken from a PLAIN_VALUE(...) comment or a matching plain variable, and the
 * constant is found by a name derived from the coded member's name. The static regexes read these
 * directives from member comments. Repository and validation steps run inside development-setting
 * switchers that are enabled only for the duration of the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.VariableViolations;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using static Siemens.Welrator.Safety.Interface.Common.ParameternameConventions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Utilities.BusinessLogic;
using Siemens.Welrator.Safety.Utilities.Common;
using Siemens.Welrator.Safety.Utilities.Runtime;
using CodedProtectionId = Siemens.Welrator.Safety.Flx.Compiler.Plus.CodedProtectionId;

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Implements the prepare-stage library hooks on top of LibraryTasksBase, whose factories and
    /// coded-protection services are used throughout; ILibraryCommonTasks is the only extra
    /// dependency.
    /// </summary>
    internal class LibraryPrepareTasks : LibraryTasksBase, ILibraryPrepareTasks
    {
        /// <summary>
        /// Matches a trailing "_C[n]" and captures n, so "Speed_C[3]" yields Index 3;
        /// GetBSignatureName uses it to build array-specific constant names.
        /// </summary>
        private static readonly Regex s_ArrayRegex = new Regex(@"_C\[(?<Index>\d+)\]$");
        /// <summary>
        /// Finds INIT_MANIPULATION(offset) anywhere in a member comment, with an optional single
        /// sign, for example "INIT_MANIPULATION(-2)" gives Offset "-2".
        /// </summary>
        private static readonly Regex s_InitManipulationRegex = new Regex(@"INIT_MANIPULATION\((?<Offset>[+-]{0,1}\d+)\)");
        /// <summary>
        /// Finds PLAIN_VALUE(value) anywhere in a member comment, with an optional sign; when
        /// present it takes priority over looking up a plain variable.
        /// </summary>
        private static readonly Regex s_PlainValueRegex = new Regex(@"PLAIN_VALUE\((?<Value>[+-]{0,1}\d+)\)");
        /// <summary>
        /// The whole comment, apart from surrounding whitespace, must be SetMsb(name) or
        /// ToggleMsb(name); the greedy name group runs up to the last closing parenthesis.
        /// </summary>
        private static readonly Regex s_ToggleMsbRegex = new Regex(@"^\s*(?<MsbMode>SetMsb|ToggleMsb)\((?<BSignatureName>.+)\)\s*$");

        /// <summary>
        /// Version GUIDs skipped by UpdateCodedIdentificationContent even when the repository file
        /// lists them as involved.
        /// </summary>
        private static readonly HashSet<Guid> s_DriverBlocksWithoutBSignaturesInLibrary = new HashSet<Guid>
           {
              new Guid("D8120D14-D864-47D9-A9E4-58C944AFC440"),
              new Guid("D87C6096-1FBE-4BF3-AC5C-B896EDB6C14D"),
              new Guid("77B98D4F-7619-46CC-AF53-AD145F01D882"),
              new Guid("0E277992-F0D1-4E4A-A915-5FAD0B2A810B"),
              new Guid("18621966-95FB-4EC7-87F3-3F42968CDE73")
           };

        /// <summary>
        /// Used only to check whether persisted B-signatures exist and to toggle the safety subtype
        /// while protecting.
        /// </summary>
        private readonly ILibraryCommonTasks m_LibraryCommonTasks;

        public LibraryPrepareTasks(ILibraryCodedProtection libraryCodedProtection, ILibraryKnowHowPlus libraryKnowHowPlus, IFailsafeBSignatureFactory failsafeBSignatureFactory, IFailsafeCoreObjectFactory failsafeCoreObjectFactory, ISupplementCachingFailsafeObjectFactory supplementCachingFactory, IIdentifierMappingFactory identifierMappingFactory, ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory, IDevelopmentSettingSwitchFactory developmentSettingSwitchFactory, ILibraryCommonTasks libraryCommonTasks)
           : base(libraryCodedProtection, libraryKnowHowPlus, failsafeBSignatureFactory, failsafeCoreObjectFactory, supplementCachingFactory, identifierMappingFactory, libraryIdentifierMappingFactory, developmentSettingSwitchFactory)
        {
            // Fails at construction, so no later call can hit a null dependency.
            if (libraryCommonTasks == null)
            {
                throw new ArgumentNullException(nameof(libraryCommonTasks));
            }
            m_LibraryCommonTasks = libraryCommonTasks;
        }

        #region ILibraryPrepareTasks Members

        /// <summary>
        /// Only BRIVOBEX data blocks whose names do not start with "FG" need pre/post processing.
        /// </summary>
        public bool NeedPrePostProcessing(IOfflineBlockBase blockBase)
        {
            // All three conditions must hold; the "FG" prefix test uses string.StartsWith(string),
            // which is a culture-sensitive, case-sensitive comparison.
            return blockBase.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Brivobex &&
                    blockBase.BlockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.DB &&
                    !blockBase.Name.StartsWith("FG");
        }

        /// <summary>
        /// Passes a predicate that accepts every repository entry, so every signature listed for
        /// the block's version GUID is refreshed.
        /// </summary>
        public bool UpdateAllCodedIdentificationContent(IEngineeringBlock block)
        {
            return UpdateCodedIdentificationContent(
               block,
               x => true);
        }

        /// <summary>
        /// The signature is cast to IPersistedFixedBSignature; any other type turns into null, the
        /// predicate then rejects every entry, and only the final repository update still runs.
        /// </summary>
        public bool UpdateCodedIdentificationContent(IEngineeringBlock block, IBSignature signatureToUpdate)
        {
            return UpdateCodedIdentificationContent(
               block,
               x => CompareSignatures(x, signatureToUpdate as IPersistedFixedBSignature));
        }

        /// <summary>
        /// Returns false for a null signature; otherwise matches on fixed type, signature name and
        /// array qualifier.
        /// </summary>
        private bool CompareSignatures(BSignatureData bSignatureData, IPersistedFixedBSignature persistedFixedBSignature)
        {
            return persistedFixedBSignature != null && SignatureUtilities.CompareSignatures(
                                                          bSignatureData,
                                                          persistedFixedBSignature.FixedType,
                                                          persistedFixedBSignature.SignatureName,
                                                          persistedFixedBSignature.ArrayQualifier);
        }

        /// <summary>
        /// Returns false without touching the repository when the block has no persisted
        /// B-signatures, no version GUID, is in the exclusion set, or is not listed in the
        /// repository file. Otherwise it returns the result of UpdateRepository.
        /// </summary>
        private bool UpdateCodedIdentificationContent(IEngineeringBlock block, Func<BSignatureData, bool> signatureFunc)
        {
            if (m_LibraryCommonTasks.ArePersistedBSignaturesAvailable(block))
            {
                // The repository file is read from this relative path on every call; only its set
                // of involved version GUIDs is used here.
                var involvedVersionGuids = new DriverBlocksBSignatureRepositoryReader("data\\S7FP\\BusinessLogic\\CodedProtection", "DriverBlocksBSignatureRepository.xml").InvolvedVersionGuids;
                IDriverBlocksBSignatureRepositoryUpdate signatureRepository = LibraryCodedProtection.GetSignatureRepositoryUpdate();

                // HasVersionGuid is tested first so VersionGuid is read only when it exists.
                if (block.HasVersionGuid && !s_DriverBlocksWithoutBSignaturesInLibrary.Contains(block.VersionGuid) && involvedVersionGuids.Any(t => t.Equals(block.VersionGuid)))
                {
                    // Single throws if the repository holds no container, or more than one
                    // container, for this version GUID.
                    var codedIdentificationSignatures = signatureRepository
                        .BSignatureContainers.Single(x => x.VersionGuid.Equals(block.VersionGuid)).BSignatures
                        .Where(signatureFunc);

                    foreach (BSignatureData codedIdentificationSignature in codedIdentificationSignatures)
                    {
                        // Resolves the block's current signature for the entry through its "_C"
                        // data member; a null result means the repository names a variable or type
                        // that the block cannot map.
                        IBSignature bSignatureAtSIL4 = TryGetBSignature(SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block), codedIdentificationSignature);
                        if (bSignatureAtSIL4 == null)
                        {
                            // Stops the whole update on the first unresolved entry, so entries
                            // processed earlier are not persisted by UpdateRepository.
                            throw new InvalidOperationException(
                               $"No signature found matching the coded identification content variableName:{codedIdentificationSignature.VariableName} arrayIndex:{codedIdentificationSignature.ArrayIndex} type:{codedIdentificationSignature.FixedBSignatureType} at block {block.VersionGuid}.");
                        }

                        // Copies the block's current value into the matching repository entry; the
                        // change is saved only by UpdateRepository after the loop.
                        signatureRepository.UpdateBSignatureValue(
                           bSignatureAtSIL4.BSignatureValue,
                           codedIdentificationSignature);
                    }
                    return signatureRepository.UpdateRepository();
                }
            }

            return false;
        }

        public void AssignBSignatureValuesToUserConstants(IEngineeringBlock block)
        {
            // The resolver receives this instance and the block so that violations found while
            // assigning can be resolved against the same block.
            LibraryCodedProtection.AssignBSignatureValuesToUserConstants(block, new BSignatureViolationResolver(this, FailsafeBSignatureFactory, block));
        }

        public IVariableViolations AssignCodedInterfaceValues(IOfflineBlockBase block)
        {
            // Collects problems that do not stop processing, such as a coded member without any
            // plain source, and returns them to the caller.
            IVariableViolations variableViolations = new VariableViolations();

            foreach (IFDataMember codedDataMember in LibraryUtility.GetCodedDataMembers(block))
            {
                AssignCodedDataMemberValue(codedDataMember, block, variableViolations);
            }

            // Runs after all coded members have been assigned; it touches only the tracer start
            // variable, if the block has one.
            AssignTracerStartValue(block);

            return variableViolations;
        }

        public void AssignPropagationExpectations(IOfflineBlockBase block)
        {
            foreach (IFDataMember propagationExpectationDataMember in GetPropagationExpectationUserConstants(block))
            {
                //default not overridden?
                if (propagationExpectationDataMember.GetValue<int>() == 0)
                {
                    // The mapping is looked up by the member's name and cast to the
                    // mapping-to-B-signature and propagation-expectation interfaces; a mapping of
                    // another kind raises InvalidCastException. GetOrCreateBSignature creates the
                    // signature when none exists yet.
                    IPropagationExpectationSignature propagationExpectationSignature = (IPropagationExpectationSignature)((IIdentifierMappingToBSignature)(LibraryIdentifierMappingFactory.CreateMapping(block, propagationExpectationDataMember.Name))).GetOrCreateBSignature();

                    propagationExpectationDataMember.SetValue(propagationExpectationSignature.ExpectationValue);
                }
            }
        }

        public void AssignIfConstantsToBlock(ref IEngineeringBlock block)
        {
            // The core object is taken out first because protection runs on an IFCodeBlock wrapper
            // of it, not on the engineering-block wrapper.
            ICoreObject coreObjectFromTemporaryLibrary = block.ExtractEncapsulatedCoreObject();

            // The safety subtype toggle and the online-save setting each last only for the Protect
            // call and are undone by their using blocks in reverse order.
            using (m_LibraryCommonTasks.CreateToggleSafetySubtype(block, true))
            {
                using (DevelopmentSettingSwitchFactory.CreateDevelopmentSettingSwitcher().EnableSettings(
                          DevelopmentSettings.LibraryOnlineSave))
                {
                    LibraryCodedProtection.Protect(SupplementCachingFactory.Create<IFCodeBlock>(coreObjectFromTemporaryLibrary));
                }
            }

            // Because the parameter is ref, the caller's variable is replaced by a new
            // IEngineeringBlock wrapper created from the same core object after protection.
            block = SupplementCachingFactory.Create<IEngineeringBlock>(coreObjectFromTemporaryLibrary);
        }

        public void AssignCommunicationConstantsToBlock(IOfflineBlockBase block)
        {
            // Visits every interface member; only members whose comment is exactly a SetMsb or
            // ToggleMsb directive are changed.
            foreach (IFDataMember dataMember in block.BlockInterface.AllMembers)
            {
                CalculateCommConstantsFromComment(dataMember, block);
            }
        }

        public IBSignatureViolationResolver VerifyBSignatures(IEngineeringBlock block, LibraryCreationMode libraryCreationMode)
        {
            // In development mode the library-development-export setting is active while the
            // B-signatures are verified; in every other mode no setting is enabled.
            using (DevelopmentSettingSwitchFactory.CreateDevelopmentSettingSwitcher().EnableSettings(GetLibraryCreationModeSettings(libraryCreationMode).ToArray()))
            {
                return LibraryCodedProtection.VerifyBSignatures(block, this);
            }
        }

        public bool ValidateCodedIdentificationContext(LibraryCreationMode libraryCreationMode, StringBuilder violationTable, out IEnumerable<ICodedIdentificationViolation> violations)
        {
            using (DevelopmentSettingSwitchFactory.CreateDevelopmentSettingSwitcher().EnableSettings(GetLibraryCreationModeSettings(libraryCreationMode).ToArray()))
            {
                IDriverBlocksBSignatureRepositoryUpdate driverBlocksBSignatureRepositoryUpdate = LibraryCodedProtection.GetSignatureRepositoryUpdate();
                ICodedIdentificationViolationReader codedIdentificationViolationReader = LibraryCodedProtection.GetCodedIdentificationViolationReader();
                // Validate fills the violations out parameter before the table is written, so the
                // table and the return value describe the same validation run.
                codedIdentificationViolationReader.Validate(driverBlocksBSignatureRepositoryUpdate, out violations);
                WriteViolationTable(violationTable, codedIdentificationViolationReader);
                // The table is written whether or not violations exist; the result is true only
                // when the validation produced none.
                return !violations.Any();
            }
        }

        public bool IsValidInContextOfCodedIdentification(IEngineeringBlock block, IBSignature bSignature, out IEnumerable<ICodedIdentificationViolation> violations)
        {
            // Validates a single B-signature against the coded identification rules for this
            // block's version GUID.
            return LibraryCodedProtection.GetCodedIdentificationViolationReader().Validate(block.VersionGuid, bSignature, out violations);
        }

        public bool IsBlockInvolvidInCodedIdentification(IEngineeringBlock block)
        {
            return LibraryCodedProtection.GetCodedIdentificationViolationReader().IsBlockInvolved(block);
        }

        /// <summary>
        /// Refreshes the repository from the current state and validates it in one call on the
        /// violation reader.
        /// </summary>
        public void UpdateRepositoryAndValidate()
        {
            IDriverBlocksBSignatureRepositoryUpdate driverBlocksBSignatureRepositoryUpdate = LibraryCodedProtection.GetSignatureRepositoryUpdate();
            LibraryCodedProtection.GetCodedIdentificationViolationReader().UpdateRepositoryAndValidate(driverBlocksBSignatureRepositoryUpdate);
        }

        /// <summary>
        /// Same as the previous method, but only the given signature's value is updated before
        /// validation.
        /// </summary>
        public void UpdateRepositorySignatureValueAndValidate(IBSignature signature)
        {
            IDriverBlocksBSignatureRepositoryUpdate driverBlocksBSignatureRepositoryUpdate = LibraryCodedProtection.GetSignatureRepositoryUpdate();
            LibraryCodedProtection.GetCodedIdentificationViolationReader().UpdateSignatureValueAndValidate(driverBlocksBSignatureRepositoryUpdate, signature);
        }

        #endregion

        /// <summary>
        /// Sets the tracer start variable to the B-signature value of the runtime trace-protocol
        /// tracer signature.
        /// </summary>
        private void AssignTracerStartValue(IOfflineBlockBase block)
        {
            IFDataMember trStartVar = block.BlockInterface.GetChildByNameOrDefault(CodedProtectionId.TrStartName);

            if (trStartVar != null)
            {
                // A tracer signature counts when its name equals either the enum member's name or
                // the generated tracer B-signature name for that expectation value.
                List<IPersistedBSignature> blockListSignaturesAvailable =
                    ((IPersistedSignatureDescriptorDeterminer)SupplementCachingFactory.Create<ISignatureDescriptorDeterminer>(block)).AllSignatures.Where(t => t.SignatureType == FailsafeBSignatureType.TracerSignature && (t.SignatureName.Equals(TracerExpectationType.ExpectTraceProtocolRuntime.ToString()) || t.SignatureName.Equals(Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.TracerBSignatureDescription.GetTracerBSignatureName((long)TracerExpectationType.ExpectTraceProtocolRuntime)))).ToList();

                // The value is written only when exactly one signature matches; zero or several
                // matches leave the tracer start variable unchanged.
                if (blockListSignaturesAvailable.Count() == 1)
                {
                    int bSignatureValue = blockListSignaturesAvailable.Single().BSignatureValue;
                    trStartVar.SetValue(bSignatureValue);
                }
            }
        }

        /// <summary>
        /// Iterator that yields LibraryDevelopmentExport only for DevelopmentMode and yields
        /// nothing otherwise, which gives an empty array for EnableSettings.
        /// </summary>
        private IEnumerable<DevelopmentSettings> GetLibraryCreationModeSettings(LibraryCreationMode libraryCreationMode)
        {
            if (libraryCreationMode == LibraryCreationMode.DevelopmentMode)
            {
                yield return DevelopmentSettings.LibraryDevelopmentExport;
            }
        }

        /// <summary>
        /// Appends a heading line and a table per violation database, with a fixed header row
        /// followed by one row per violation.
        /// </summary>
        internal static void WriteViolationTable(StringBuilder violationTable, ICodedIdentificationViolationReader codedIdentificationViolationReader)
        {
            TableLayout tableLayout = new TableLayout();

            foreach (IViolationDatabase violationDatabase in codedIdentificationViolationReader.ValidationDatabases)
            {
                violationTable.AppendLine($"Violation type->{violationDatabase.ViolationTypeIdentifier.ViolationType} (SafetySystemId->{violationDatabase.ViolationTypeIdentifier.SafetySystemVersion})");
                List<List<string>> tableOutput = new List<List<string>> {new List<string> {"State", "Left Signature", "Left Value", "Right Signature", "Right Value", "Combined Value Calculation", "Combined Value"}};
                // Rows are sorted by validation state in descending order, then by combined value
                // in ascending order.
                foreach (ICodedIdentificationViolation violation in violationDatabase.Violations.OrderByDescending(t => t.ValidationState).ThenBy(t=>t.CombinedValue))
                {
                    // "n.a." is printed when the violation has no combined value, so CombinedValue
                    // is read only when HasCombinedValue is true.
                    tableOutput.Add(new List<string>() { violation.ValidationState.ToString(), violation.ViolationParticipants.Item1.ToString(), violation.ViolationParticipants.Item1.Value.ToString(), violation.ViolationParticipants.Item2.ToString(), violation.ViolationParticipants.Item2.Value.ToString(), violation.CombinedValueCalculation,violation.HasCombinedValue? violation.CombinedValue.ToString() : "n.a." });
                }

                tableLayout.PrintTable(violationTable, tableOutput, true);
            }
        }

        /// <summary>
        /// The descriptor's block is searched for the variable name plus "_C"; an array index of -1
        /// means a scalar member.
        /// </summary>
        private IPersistedBSignature TryGetBSignature(IPersistedSignatureDescriptorDeterminer descriptorDeterminer, BSignatureData signatureData)
        {
            IFDataMember cDataMember = descriptorDeterminer.Block.BlockInterface.GetVariableByName(signatureData.VariableName + "_C");
            if (signatureData.ArrayIndex != -1)
            {
                // For arrays, picks the child whose only non-null index dimension has exactly one
                // index equal to the wanted one; Single throws on zero or several matches.
                cDataMember = cDataMember.Children.Single(x => x.ArrayIndices.Single(z => z != null).Single().Equals(signatureData.ArrayIndex));
            }

            IPersistedBSignature identifierMappingBSignature;
            IIdentifierMappingToPersistedBSignature identifierMappingToBSignature = (IIdentifierMappingToPersistedBSignature)IdentifierMappingFactory.CreateBSignatureMapping(cDataMember, signatureData.FixedBSignatureType);
            // The success flag is ignored; the caller relies on the out value, and treats null as
            // "not found".
            identifierMappingToBSignature.TryGetBSignature(out identifierMappingBSignature);

            return identifierMappingBSignature;
        }

        /// <summary>
        /// Derives the names of the Last1Bits and First15Bits constants from the coded member's
        /// name and looks both up among the block constants. With a valid signature value it
        /// computes the coded value from a plain value and an optional offset.
        /// </summary>
        private void AssignCodedDataMemberValue(IFDataMember codedDataMember, IOfflineBlockBase block, IVariableViolations variableViolations)
        {
            string lastToFirst1BitsBSignatureName = GetBSignatureName(codedDataMember.Name, FailsafeFixedBSignatureType.Last1Bits);
            string firstToLast15BitsBSignatureName = GetBSignatureName(codedDataMember.Name, FailsafeFixedBSignatureType.First15Bits);
            IFDataMember lastDataMember = block.BlockInterface.Constants.GetChildByNameOrDefault(lastToFirst1BitsBSignatureName);
            IFDataMember firstdDataMember = block.BlockInterface.Constants.GetChildByNameOrDefault(firstToLast15BitsBSignatureName);
            
            // When neither constant exists, the member is skipped silently and no violation is
            // recorded.
            if (TryGetValidBSignatureValue(block, lastDataMember, firstdDataMember, codedDataMember, out int bSignatureValue))
            {
                int offset = GetInitializationOffset(codedDataMember);
                if (!TryGetPlainValueFromComment(codedDataMember, out long plainValue))
                {
                    if (!TryGetPlainDataMember(codedDataMember, out IFDataMember plainDataMember))
                    {
                        // This is recorded as a violation and the member keeps its current value;
                        // processing continues with the next coded member.
                        variableViolations.AddViolation("No plain variable found for coded variable " + codedDataMember.Name + " and no comment exist PLAIN_VALUE(...) to indicate plain value!");
                        return;
                    }

                    // A null or non-IConvertible value becomes 0; ToInt64 is called with a null
                    // format provider.
                    plainValue = (plainDataMember.GetValue<object>() as IConvertible)?.ToInt64(null) ?? 0;
                }
                CalculateCodedValue(plainValue, codedDataMember, bSignatureValue, offset);
            }
        }

        private int GetInitializationOffset(IFDataMember codedDataMember)
        {
            // Only the first directive in the comment counts; a null comment behaves like an empty
            // one, and no directive means offset 0.
            Match initManipulationMatch = s_InitManipulationRegex.Match(codedDataMember.Comment ?? string.Empty);
            if (initManipulationMatch.Success)
            {
                // int.Parse throws OverflowException if the digits exceed the int range.
                return int.Parse(initManipulationMatch.Groups["Offset"].Value);
            }

            return 0;
        }

        private bool TryGetPlainValueFromComment(IFDataMember codedDataMember, out long plainValue)
        {
            plainValue = 0;
            Match plainValueMatch = s_PlainValueRegex.Match(codedDataMember.Comment ?? string.Empty);
            if (plainValueMatch.Success)
            {
                // long.Parse throws OverflowException if the digits exceed the long range.
                plainValue = long.Parse(plainValueMatch.Groups["Value"].Value);
            }

            return plainValueMatch.Success;
        }

        private void CalculateCommConstantsFromComment(IFDataMember dataMember, IOfflineBlockBase block)
        {
            // A null comment is matched as empty, so it never succeeds.
            Match match = s_ToggleMsbRegex.Match(dataMember.Comment ?? string.Empty);
            if (match.Success)
            {
                // The named member must exist, or GetChildByName fails; Convert.ToUInt16 throws
                // OverflowException for values outside 0 to 65535.
                ushort signature = Convert.ToUInt16(block.BlockInterface.GetChildByName(match.Groups["BSignatureName"].Value).Value);

                //If signature is 0 something is seriously wrong. we must not write 0 so we abort here.
                if (signature == 0)
                {
                    throw new InvalidOperationException("No valid signature found for " + match.Groups["BSignatureName"].Value + " at " + block.Name + ".");
                }

                // The correction value depends on the mode captured from the comment and on the
                // block passed to the calculator.
                var corrValue = CalculateCorrValue(match, signature, block);
                // The member is looked up again by its name in the block interface and written
                // there with the computed correction value.
                block.BlockInterface.GetChildByName(dataMember.Name).SetValue(corrValue);
            }
        }

        /// <summary>
        /// Chooses the calculator method from the MsbMode group; since s_ToggleMsbRegex accepts
        /// only the two names, the throwing branch runs only if the regex allows more modes.
        /// </summary>
        private static long CalculateCorrValue(Match match, ushort signature, IOfflineBlockBase block)
        {
            long correctionValue;
            var commConstCalc = new CommunicationConstantsCalculator(block);
            if (match.Groups["MsbMode"].Value == "SetMsb")
            {
                correctionValue = commConstCalc.CalculateCorrectionForSetMsb( signature);
            }
            else if (match.Groups["MsbMode"].Value == "ToggleMsb")
            {
                correctionValue = commConstCalc.CalculateCorrectionForToggleMsb( signature);
            }
            else throw new NotImplementedException("Algorithm " + match.Groups["MsbMode"].Value + " is not implemented");
            return correctionValue;
        }

        private void CalculateCodedValue(long plainValue, IFDataMember codedDataMember, int bSignatureValue, int offset)
        {
            // Members of FB type are left unchanged.
            if (codedDataMember.TypeData.OperandType != Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FB)
            {
                // Coded value is plain times 31541, plus the signature value, plus the offset:
                // plain 2, signature 100, offset -3 gives 63082 + 100 - 3 = 63179, which the
                // converter for the member's operand type then turns into the stored value.
                codedDataMember.SetValue(LibraryCodedProtection.CreateValueConverter(codedDataMember.TypeData.OperandType).ConvertValue(plainValue * 31541L + bSignatureValue + offset));
            }
        }

        private bool TryGetPlainDataMember(IFDataMember codedDataMember, out IFDataMember plainDataMember)
        {
            // Array elements are matched by their array name, because the element name carries the
            // index.
            bool isArrayMember = codedDataMember.AreYouA(DataMemberContext.ARRAY_MEMBER);

            Match match = ExtractCodedVariableName.Match(isArrayMember ? codedDataMember.ArrayName : codedDataMember.Name);
            if (!match.Success)
            {
                // A coded member whose name does not match the coded-name pattern aborts the whole
                // assignment instead of being recorded as a violation.
                throw new InvalidOperationException("No valid coded variable name! " + codedDataMember.Name);
            }

            string variableName = match.Groups["Name"].Value;
            plainDataMember = ResolvePlainDataMember(codedDataMember, variableName, isArrayMember);

            return plainDataMember != null;
        }

        private IFDataMember ResolvePlainDataMember(IFDataMember codedDataMember, string variableName, bool isArrayMember)
        {
            // Candidates are the interface's direct children whose names match the plain-name
            // pattern built from the extracted variable name.
            Regex plainVariableRegex = GetPlainVariableNameRegex(variableName);

            // SingleOrDefault returns null when nothing matches and throws when more than one
            // child matches.
            IFDataMember plainDataMember = codedDataMember.Interface.Children.SingleOrDefault(t => plainVariableRegex.IsMatch(t.Name));
            if (isArrayMember)
            {
                // For arrays, picks the element whose first index dimension equals the coded
                // element's first index dimension; null when the plain array or the element is
                // missing.
                plainDataMember = plainDataMember?.Children.SingleOrDefault(t => t.ArrayIndices[0].SequenceEqual(codedDataMember.ArrayIndices[0]));
            }

            return plainDataMember;
        }

        /// <summary>
        /// For array elements the index is placed in the name: "Speed_C[3]" with First15Bits gives
        /// "_Speed_3_F_B" and with Last1Bits gives "_Speed_3_L_B".
        /// </summary>
        private string GetBSignatureName(string dataMemberName, FailsafeFixedBSignatureType failsafeFixedBSignatureType)
        {
            Match match = s_ArrayRegex.Match(dataMemberName);
            if (match.Success)
            {
                int index = int.Parse(match.Groups["Index"].Value);
                // Only the first match is removed, and because the pattern is anchored at the end,
                // exactly the trailing "_C[n]" goes.
                dataMemberName = s_ArrayRegex.Replace(dataMemberName, string.Empty, 1);
                return $"_{dataMemberName}_{index}_{(failsafeFixedBSignatureType == FailsafeFixedBSignatureType.First15Bits ? "F" : "L")}_B";
            }

            // Scalars drop only the first match of the coded-suffix pattern and then get the same
            // "_", "_F_B" or "_L_B" framing without an index.
            dataMemberName = LibraryUtility.CodedSuffixRegex.Replace(dataMemberName, string.Empty, 1);
            return "_" + dataMemberName + "_" + (failsafeFixedBSignatureType == FailsafeFixedBSignatureType.First15Bits ? "F" : "L") + "_B";
        }

        /// <summary>
        /// True only for an IEngineeringBlock with a version GUID whose know-how member info lists
        /// a member of the same name in the Input section.
        /// </summary>
        private bool IsSystemInput(IOfflineBlockBase block, IFDataMember dataMember)
        {
            string blockName = block.Name;
            if (block is IEngineeringBlock offlineBlock && offlineBlock.HasVersionGuid && LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(blockName, offlineBlock.VersionGuid).Any(t => t.Name == dataMember.Name && t.Section == MemberSection.Input))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when both constants are missing. System inputs always use the First15Bits
        /// constant; other members prefer the Last1Bits constant and fall back to First15Bits.
        /// </summary>
        private bool TryGetValidBSignatureValue(IOfflineBlockBase block, IFDataMember lastDataMember, IFDataMember firstdDataMember, IFDataMember dataMember, out int bSignatureValue)
        {
            if (lastDataMember == null && firstdDataMember == null)
            {
                bSignatureValue = 0;
                return false;
            }

            if (IsSystemInput(block,dataMember))
            {
                bSignatureValue = firstdDataMember.GetValue<int>();
            }
            else
            {
                if (lastDataMember != null)
                {
                    bSignatureValue = lastDataMember.GetValue<int>();
                }
                else
                {
                    bSignatureValue = firstdDataMember.GetValue<int>();
                }
            }

            return true;
        }
    }
}
