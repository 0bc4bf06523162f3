/*
 * Reads and replaces the template values of one instruction, addressed by a network id and a UId,
 * in a shared instruction-usage store. A read returns an empty read-only list when the store has
 * no entry for that pair. A write first runs the supplied read-only check and then stores a
 * read-only copy of the values. It then resets the implementation details to the default kind and
 * finally asks the store to persist the usages on the ident.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class TemplateValueHandler : ITemplateValueHandler
    {
        private readonly IInstructionUsages m_InstructionUsageDictionary;
        private readonly Action m_CheckForReadOnlyMode;
        private readonly int m_NetId;        
        private readonly int m_UId;  

        public TemplateValueHandler(InstructionUsageInitContainer initContainer)
        {
            m_NetId = initContainer.NetId;
            m_UId = initContainer.UId;
            m_InstructionUsageDictionary = initContainer.InstructionUsages;
            m_CheckForReadOnlyMode = initContainer.CheckForReadOnlyMode;
        }

        public IList<TemplateValue> GetTemplateValues()
        {
            if (!m_InstructionUsageDictionary.TryGetInstructionUsageValue(m_NetId, m_UId, 
                out InstructionUsageValue templateValue))
            {
                IList<TemplateValue> readOnlyValues = new List<TemplateValue>().AsReadOnly();
                return readOnlyValues;
            }
            return templateValue.TemplateValues;
        }
        
        public void SetTemplateValues(IList<TemplateValue> templateValues)
        {
            // This is called before anything is changed, so the supplied check runs before the
            // store is touched.
            m_CheckForReadOnlyMode();
            // The list is copied, so later changes to the caller's list do not reach the store;
            // null is stored as an empty list.
            m_InstructionUsageDictionary.SetUsageValue(m_NetId, m_UId, templateValues == null
                ? new List<TemplateValue>().AsReadOnly()
                : new List<TemplateValue>(templateValues).AsReadOnly());
            // Replacing the template values also discards any block implementation recorded
            // earlier for this instruction.
            ResetImplementationDetails();
            m_InstructionUsageDictionary.StoreUsagesOnIdent();
        }

        private void ResetImplementationDetails()
        {
            m_InstructionUsageDictionary.SetUsageValue(m_NetId, m_UId, 
                new InstructionImplementationDetails
                {                    
                    Implementation = TypeOfInstructionImplementation.Default
                });
        }
    }
}
