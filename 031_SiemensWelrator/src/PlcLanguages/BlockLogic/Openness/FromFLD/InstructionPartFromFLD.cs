/*
 * Converts one FLD instruction box into an Openness Part entry of its net. The exchange interface
 * first hands over the instruction's ident data and, if there is one, an instance reference. Done
 * then appends a new parts-type entry and fills its attributes, instance, equation and part
 * sequence in that order. The name, ENO deactivation flag and version attributes come from the
 * stored instruction data, and each is written only when present and valid. Template types are
 * stored as typed template values.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    internal class InstructionPartFromFLD : PartFromFLD, IExchangeInstructionPartEOM, IExchangePartEOM
    {
        /// <summary>
        /// Set by AddInstructionData; when it or its Instruction is null, only the UId attribute
        /// gets written.
        /// </summary>
        IIdentDataEOM m_InstructionData;
        ReferenceFromFLD m_InstanceReference;

        public InstructionPartFromFLD(NetFromFLD netFromFLD) : base(netFromFLD)
        {
        }

        /// <summary>
        /// Each setter reads the stored instruction data on its own and writes separate fields, so
        /// their order does not change the result.
        /// </summary>
        private PartAttributesOpns GetPartAttributesOpns()
        {
            var instrRefAttrOpns = new PartAttributesOpns();
            
            SetUId(instrRefAttrOpns);
            SetName(instrRefAttrOpns);
            SetEnoIsDeactivateable(instrRefAttrOpns);
            SetVersion(instrRefAttrOpns);
            
            return instrRefAttrOpns;
        }

        private void SetUId(PartAttributesOpns instrRefAttrOpns)
        {
            instrRefAttrOpns.UId = UId.GetValueOrDefault();
        }

        private void SetName(PartAttributesOpns instrRefAttrOpns)
        {
            var instructionData = m_InstructionData?.Instruction;
            if (instructionData != null)
            {
                // A null or empty name leaves Name and IsNameDefined untouched.
                if (!string.IsNullOrEmpty(instructionData.Name))
                {
                    instrRefAttrOpns.Name = instructionData.Name;
                    instrRefAttrOpns.IsNameDefined = true;
                }
            }
        }

        private void SetEnoIsDeactivateable(PartAttributesOpns instrRefAttrOpns)
        {
            var instructionData = m_InstructionData?.Instruction;
            if (instructionData != null)
            {
                var enoIsDeactivateable = instructionData.EnoIsDeactivateable;
                // Only a true value copies DisableENO into the attributes; any other value leaves
                // DisabledENO undefined. When DisableENO holds no value, its type's default is
                // written.
                if (true == enoIsDeactivateable)
                {
                    instrRefAttrOpns.DisabledENO = DisableENO.GetValueOrDefault();
                    instrRefAttrOpns.IsDisabledENODefined = true;
                }
            }
        }

        private void SetVersion(PartAttributesOpns instrRefAttrOpns)
        {
            var instructionData = m_InstructionData?.Instruction;
            if (instructionData != null)
            {
                var tiaVersion = instructionData.Version;
                if (!String.IsNullOrEmpty(tiaVersion)) //version is optional. 
                {
                    // Trim strips 'V' from both ends, so "V2.1" becomes "2.1"; a lowercase "v" is
                    // not removed.
                    var version = tiaVersion.Trim(new Char[] { 'V' }); //V1 -> 1
                    // Only digit groups separated by '.' are accepted.
                    var reg = new Regex(@"^[0-9]+(\.[0-9]+)*$");
                    // For example, "1.0" and "12" match, while "1." or "1.2a" do not and leave
                    // Version unset.
                    var match = reg.IsMatch(version);
                    if(match)
                        instrRefAttrOpns.Version = version; 
                }
            }
        }

        /// <summary>
        /// Templates here are typed (not like Call with TypeName + AssigneValue as string).
        /// </summary>
        protected override void StoreTemplateType(PartSequenceGOpns partSeqOpns, string templateTypeName, string type)
        {
            // Creates the template list on demand, then appends one Type entry pairing the
            // template name with its type.
            EnsureTemplateValueListExists(partSeqOpns);
            partSeqOpns.TemplateValueList.Add(
                TemplateValueOpns.Fill(TemplateType.Type, templateTypeName, type));
        }

        private PartOpns GetNewPartOpns()
        {
            PartsTypeOpns partsTypeOpns = GetNewPartsTypeOpns();
            var instrRefOpns = partsTypeOpns.Part = new PartOpns();
            partsTypeOpns.IsPartDefined = true /*always defined for InstructionPart*/;
            return instrRefOpns;
        }

        private void SetAttributes(PartOpns instrRefOpns)
        {
            instrRefOpns.Attributes = GetPartAttributesOpns();
        }

        /// <summary>
        /// Throws on a null dependency even when there is no instance reference to fill.
        /// </summary>
        private void SetInstance(CreateDependency dependency, PartOpns instrRefOpns)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException(nameof(dependency));
            }
            if (null != m_InstanceReference)
            {
                int uidAlias = 0;
                instrRefOpns.Instance = InstanceOpns.Fill(dependency,
                                                        m_InstanceReference.IdentData,
                                                        ref uidAlias,
                                                        null, //no parent!
                                                        m_InstanceReference.UId ?? 0);
                instrRefOpns.IsInstanceDefined = true;
            }
        }

        private void SetEquation(PartOpns instrRefOpns)
        {
            // The equation comes from the base class; without one, Equation and IsEquationDefined
            // are not touched.
            if (null != Equation)
            {
                instrRefOpns.Equation =
            EquationOpns.Fill(
                Equation.Equation,
                Equation.Valid);
                instrRefOpns.IsEquationDefined = true;
            }
        }

        private void SetPartSequenceG(PartOpns instrRefOpns)
        {
            instrRefOpns.PartSequenceG = GetPartSequenceGOpns();
            instrRefOpns.IsPartSequenceGDefined = true;
        }
        
        /// <summary>
        /// Each call replaces the previous reference, so only the last one is used in Done.
        /// </summary>
        public IExchangeReferenceEOM AddInstanceReference()
        {
            m_InstanceReference = new ReferenceFromFLD(base.NetFromFLD);
            return m_InstanceReference;
        }

        public bool AddInstructionData(IIdentDataEOM instructionData)
        {
            m_InstructionData = instructionData;
            return true;
        }

        /// <summary>
        /// GetNewPartOpns must run first, because it appends the entry that the following setters
        /// fill. Each Done call adds another entry to the net's parts list. A null dependency
        /// throws from SetInstance after that entry has already been appended; otherwise the result
        /// is always true.
        /// </summary>
        public override bool Done(CreateDependency dependency)
        {
            PartOpns instrRefOpns = GetNewPartOpns();
            SetAttributes(instrRefOpns);
            SetInstance(dependency, instrRefOpns);
            SetEquation(instrRefOpns);
            SetPartSequenceG(instrRefOpns);

            return true;
        }
    }
}
