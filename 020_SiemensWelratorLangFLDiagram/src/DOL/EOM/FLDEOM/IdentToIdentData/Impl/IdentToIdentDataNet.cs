/*
 * Attaches ident data objects, built from ids held in an ident manager, to converted references
 * and parts, and turns gate-based parts into instruction parts. References go one by one through
 * the private Convert. A part list is processed in three passes: call parts, instruction parts,
 * then every remaining part, which is replaced by a new instruction part. The ident manager, the
 * factory, error feedback and gate queries all come from the dependency given to the constructor.
 * Results are combined into one boolean, and failures in the part passes are logged as part
 * errors.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Impl
{
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
    using Siemens.Welrator.Lang.Model.Extensions;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class IdentToIdentDataNet
    {
        #region Fields

        private IDependencyToEOM m_Dependency;
        /// <summary>
        /// Template variables per gate name, kept for the life of this instance. Keys ignore case,
        /// so "Gate" and "GATE" share one entry, and unknown gates are stored as empty lists.
        /// </summary>
        private IDictionary<string, IList<ITemplateVariableEOM>> m_GetTemplateVariablesFromGateCache = new PEDictionary<string, IList<ITemplateVariableEOM>>(1, StringComparer.InvariantCultureIgnoreCase);
        #endregion Fields

        #region Constructor

        public IdentToIdentDataNet(IDependencyToEOM dependency)
        {
            if (dependency == null) { throw new ArgumentNullException(nameof(dependency)); }
            m_Dependency = dependency;
        }
        #endregion Constructor

        #region Properties
        private IIdentManager IdentManager { get { return m_Dependency.IdentManager; } }

        private IFactoryForIdentDataEOM IdentDataFactory { get { return m_Dependency.IdentDataFactory; } }
        private IErrorFeedback ErrorFeedback { get { return m_Dependency.ErrorFeedback; } }
        #endregion Properties

        #region Delegates
        private bool IsDisabledENOSupportedByGateAndTarget(string gateName)
        {
            return m_Dependency.IsDisabledENOSupportedByGateAndTarget(gateName);
        }

        private bool GateHasEnEnoConnections(string gateName)
        {
            return m_Dependency.GateHasEnEnoConnections(gateName);
        }

        private IFLDGate GetGateOfPartsOnly(string gateName)
        {
            return m_Dependency.GetGateFromEOMName(gateName);
        }
        #endregion Delegates

        #region Methods
        /// <summary>
        /// A missing operand id is looked up as 0. retval is never set to false, so a null
        /// reference, an unknown ident or a failed creation leaves IdentData unchanged, logs
        /// nothing and still returns true.
        /// </summary>
        private bool Convert(IIdentToIdentDataInReference reference)
        {
            IIdent ident;
            IIdentDataEOM identData;
            bool retval = true;
            if (reference != null)
            {
                ident = IdentManager.Get(reference.OperandRefId ?? 0);
                if (ident != null && IdentDataFactory.TryCreateIdentData(ident, out identData))
                {
                    reference.IdentData = identData;
                }
            }
            return retval;
        }

        /// <summary>
        /// The ident is cast to IInstruction, so the id must name an instruction ident or resolve
        /// to nothing. When no ident is found, the part is left alone and counts as success; only a
        /// failed creation is logged, with the part's UId and instruction id.
        /// </summary>
        private bool ConvertLREF(IIdentToIdentDataInInstructionPart instructionPart)
        {
            bool retval = true;
            if (instructionPart.InstanceReference != null)
            {
                retval &= Convert(instructionPart.InstanceReference);
            }

            IInstruction instructionIdent = (IInstruction)IdentManager.Get(instructionPart.InstructionIdentRefId ?? 0);
            IIdentDataEOM instructionData;
            if (instructionIdent != null)
            {
                if (IdentDataFactory.TryCreateIdentData(instructionIdent, out instructionData))
                {
                    instructionPart.InstructionData = instructionData;
                }
                else
                {
                    LogPartError(ErrorKind.Error, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, instructionPart.UId, null, null, null, instructionPart.InstructionIdentRefId, null, null, null, null, null, null, null));
                    retval = false;
                }
            }
            return retval;
        }

        private void LogPartError(ErrorKind errorKind, IExtendedErrorInfo extendedErrorInfo)
        {
            ErrorFeedback.LogPartError(errorKind, extendedErrorInfo);
        }

        /// <summary>
        /// A creation failure is logged as critical and makes the return value false; the
        /// instance reference result is combined in as well.
        /// </summary>
        private bool ConvertCREF(IIdentToIdentDataInCallPart callPart)
        {
            IBlockInterfaceInfo blockInterfaceInfo;
            IIdentDataEOM callInfoData;

            bool retval = true;
            if (callPart.InstanceReference != null)
            {
                retval &= Convert(callPart.InstanceReference);
            }
            // Unlike ConvertLREF, there is no null check here: the looked-up value goes to the
            // factory even when the lookup found nothing.
            blockInterfaceInfo = (IBlockInterfaceInfo)IdentManager.Get(callPart.BlockInterfaceInfoRefId ?? 0);
            if (!IdentDataFactory.TryCreateIdentData(blockInterfaceInfo, out callInfoData))
            {
                LogPartError(ErrorKind.CriticalError, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, callPart.UId, null, null, null, null, null, null, null, null, null, null, null));
                retval = false;
            }
            else
            {
                callPart.CallInfoData = callInfoData;
            } 

            return retval;
        }

        /// <summary>
        /// The part is replaced even when the instruction data can't be created. In that case the
        /// error carries the replacement's UId, false is returned, and InstructionData receives
        /// whatever the factory left in its out value. EN and ENO pins are both shown only if the
        /// gate has EN/ENO connections.
        /// </summary>
        private bool ConvertPartToLREF(IPartListEditor parts, IIdentToIdentDataInPart part)
        {
            bool retval = true;

            // The name is kept in a local because PartData.Gate is cleared below, and all later
            // gate queries use this local.
            string gate = part.PartData.Gate;
            IIdentToIdentDataInInstructionPart replacement = parts.CreateNewInstructionPartToEOM();
            bool isDisabledENOSupportedByGateAndTarget = IsDisabledENOSupportedByGateAndTarget(gate);
            IIdentDataEOM identData;

            if (!IdentDataFactory.TryCreateInstructionData(gate, null, isDisabledENOSupportedByGateAndTarget, GetTemplateVariablesFromGate(gate), GetGenericInterface(gate), out identData))
            {
                LogPartError(ErrorKind.Error, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, replacement.UId, null, null, null, null, null, null, null, null, null, null, null));
                retval = false;
            }
            replacement.InstructionData = identData;
            replacement.PartData = part.PartData;
            // Remove the gate after we have saved it. Otherwise the serialization will use the gate instead of the new InstructionData object. 
            replacement.PartData.Gate = null;
            bool isEnPinDisplayed = GateHasEnEnoConnections(gate);
            replacement.InstructionPartData.IsEnPinDisplayed = replacement.InstructionPartData.IsEnoPinDisplayed = isEnPinDisplayed;
            parts.ReplacePart(part, replacement);
            return retval;
        }

        /// <summary>
        /// Repeated calls with a name in any casing return the same cached list. The first call
        /// wraps each template parameter info of the gate family in a TemplateVariableEOM, or
        /// stores an empty list when the gate, family or info is missing.
        /// </summary>
        private IEnumerable<ITemplateVariableEOM> GetTemplateVariablesFromGate(string gateName)
        {
            if (!m_GetTemplateVariablesFromGateCache.TryGetValue(gateName, out IList<ITemplateVariableEOM> identData))
            {
                IFLDGate gate = GetGateOfPartsOnly(gateName);

                identData = new List<ITemplateVariableEOM>();
                var templateVariables = gate?.Family?.TemplateParameterInfo;
                if (templateVariables != null)
                {
                    foreach (var templateVariable in templateVariables)
                    {
                        identData.Add(new TemplateVariableEOM(templateVariable));
                    }
                }
                m_GetTemplateVariablesFromGateCache.Add(gateName, identData);
            }

            return identData;
        }

        /// <summary>
        /// This list is rebuilt on every call, one parameter per pin of the family for the
        /// dependency's target type, with the pin type turned into a string. A missing gate, family
        /// or pin set gives an empty list.
        /// </summary>
        private IEnumerable<IGenericParameterEOM> GetGenericInterface(string gateName)
        {
            List<IGenericParameterEOM> retval = new List<IGenericParameterEOM>();
            var targetType = m_Dependency.TargetType;
            var pins = GetGateOfPartsOnly(gateName)?.Family?.GetPins(targetType);
            if (pins != null)
            {
                foreach (var pin in pins)
                {
                    retval.Add(new GenericParameterEOM() { Section = pin.Value.Section, TemplateReferenceType = pin.Value.TemplateReferenceType, Type = pin.Value.Type.ToString() });
                }
            }
            return retval;
        }
        #endregion Methods

        #region Public
        /// <summary>
        /// Iterates all IdentToIdentDataInReference, determines the identData object of the ident and stores it in the IdentData property
        /// Returns true, if the convert has been no errors.
        /// </summary>
        /// <param name="references">IIdentToIdentInReference The collection of IIdentReferences</param>
        public bool Convert(IEnumerable<IIdentToIdentDataInReference> references)
        {
            bool retval = true;
            if (references != null)
            {
                // Because the single-reference overload always returns true, this result is true
                // whenever the loop finishes, and a null collection also gives true.
                foreach (IIdentToIdentDataInReference reference in references)
                {
                    retval &= Convert(reference);
                }
            }
            return retval;
        }

        /// <summary>
        /// Iterates the collection of parts and determines the identData object of the ident and stores it in the IdentData property
        /// Returns true, if the convert has been no errors.
        /// </summary>
        /// <param name="parts">IPartListEditor</param>
        public bool Convert(IPartListEditor parts)
        {
            // &= does not short-circuit, so every part is converted and its errors logged even
            // after a failure. For pass results true, false, true the total is false.
            bool success = true;
            if (parts != null)
            {
                // Step 1:CREF
                foreach (IIdentToIdentDataInCallPart callPart in parts.Parts
                    .Where(a => a is IIdentToIdentDataInCallPart)
                    .Select(a => a as IIdentToIdentDataInCallPart)
                    )
                {
                    success &= ConvertCREF(callPart);
                }

                // Step 2: LREF
                foreach (IIdentToIdentDataInInstructionPart instructionPart in parts.Parts
                    .Where(a => a is IIdentToIdentDataInInstructionPart)
                    .Select(a => a as IIdentToIdentDataInInstructionPart)
                    )
                {
                    success &= ConvertLREF(instructionPart);
                }

                // Step 3: Parts to LREF:
                foreach (var part in parts.Parts
                    .ToList()
                    .Where(a => !(a is IIdentToIdentDataInCallPart))
                    .Where(a => !(a is IIdentToIdentDataInInstructionPart))
                    )
                {
                    success &= ConvertPartToLREF(parts, part);
                }
            }
            return success;
        }
        #endregion
    }
}
