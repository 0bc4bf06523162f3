/*
 * Keeps the instruction usages of one ident in a dictionary keyed by net id and uid, each holding
 * template values, implementation details and a compiler selector. The dictionary is taken from
 * the ident when the object is constructed. Changes stay in memory until StoreUsagesOnIdent
 * assigns the whole dictionary back to the ident inside a transaction. SetUsageValue creates a
 * missing entry on demand, then routes the given value to one property by its runtime type, so a
 * single entry point can update any part of an entry.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.PlcLanguages.IdentManager;

    internal class InstructionUsages : IInstructionUsages
    {
        private readonly IInstructionPrivate m_Ident;

        /// <summary>
        /// The empty dictionary is only a placeholder; the constructor replaces it with the one
        /// loaded from the ident.
        /// </summary>
        private IDictionary<InstructionUsageKey, InstructionUsageValue> m_InstructionUsages =
            new Dictionary<InstructionUsageKey, InstructionUsageValue>();

        internal InstructionUsages(IInstructionPrivate ident)
        {
            this.m_Ident = ident;
            this.LoadUsagesFromPersistence();
        }

        /// <summary>
        /// Idempotent: if the key already exists, the existing value is returned unchanged and
        /// nothing is added. New entries start as Library with an empty, read-only template value
        /// list.
        /// </summary>
        public InstructionUsageValue AddUsage(int netId, int uId)
        {
            InstructionUsageValue usageValue;
            var currentKey = new InstructionUsageKey { NetId = netId, UId = uId };
            if (!this.m_InstructionUsages.TryGetValue(currentKey, out usageValue))
            {
                usageValue = CreateInitialInstructionUsageValue();
                this.m_InstructionUsages.Add(currentKey, usageValue);
            }

            return usageValue;
        }

        /// <summary>
        /// Removing a key that is not present does nothing. The removal reaches the ident only on
        /// the next StoreUsagesOnIdent.
        /// </summary>
        public void RemoveUsage(int netId, int uId)
        {
            this.m_InstructionUsages.Remove(new InstructionUsageKey { NetId = netId, UId = uId });
        }

        public void StoreUsagesOnIdent()
        {
            // If the ident's manager is not an IIdentManagerExternal, the null-conditional yields
            // null, the using disposes nothing, and the assignment still happens without a
            // transaction.
            using ((((IIdent)this.m_Ident).IdentManager as IIdentManagerExternal)?.OpenTransaction())
            {
                this.m_Ident.InstructionUsageDictionary = this.m_InstructionUsages;
            }
        }

        /// <summary>
        /// Builds a one-entry dictionary without touching any ident. For example, (3, 7) maps to a
        /// Library detail with block 0, a null part name, no template values and a null compiler
        /// selector.
        /// </summary>
        public static IDictionary<InstructionUsageKey, InstructionUsageValue> CreateInitialDictionary(
            int netId,
            int uId)
        {
            return new Dictionary<InstructionUsageKey, InstructionUsageValue>
                   {
                       {
                           new InstructionUsageKey { NetId = netId, UId = uId },
                           CreateInitialInstructionUsageValue()
                       }
                   };
        }

        private static InstructionUsageValue CreateInitialInstructionUsageValue()
        {
            return new InstructionUsageValue
                   {
                       InstructionImplementationDetails = new InstructionImplementationDetails
                                                          {
                                                              Implementation =
                                                                  TypeOfInstructionImplementation.Library
                                                          },
                       TemplateValues = new List<TemplateValue>().AsReadOnly()
                   };
        }

        public bool TryGetInstructionUsageValue(int netId, int uId, out InstructionUsageValue instructionUsageValue)
        {
            return this.m_InstructionUsages.TryGetValue(new InstructionUsageKey(netId, uId), out instructionUsageValue);
        }

        /// <summary>
        /// Replaces the in-memory dictionary with whatever the ident's property returns, discarding
        /// any unsaved changes.
        /// </summary>
        public void LoadUsagesFromPersistence()
        {
            this.m_InstructionUsages = this.m_Ident.InstructionUsageDictionary;
        }

        /// <summary>
        /// Creates the entry first if it is missing, so setting a value for a new (netId, uId) pair
        /// never fails on lookup.
        /// </summary>
        public void SetUsageValue(int netId, int uId, object value)
        {
            InstructionUsageValue instructionUsageValue;
            if (!this.TryGetInstructionUsageValue(netId, uId, out instructionUsageValue))
            {
                instructionUsageValue = this.AddUsage(netId, uId);
            }

            SetDictionaryKeyPartToInstructionUsageValue(value, instructionUsageValue);
        }

        private static void SetDictionaryKeyPartToInstructionUsageValue(
            object keyPart,
            InstructionUsageValue instructionUsageValue)
        {
            // The test is against the concrete InstructionImplementationDetails class, so another
            // IInstructionImplementationDetails implementation falls through to the exception. A
            // null value also matches no branch and throws.
            if (keyPart is InstructionImplementationDetails)
            {
                instructionUsageValue.InstructionImplementationDetails = (InstructionImplementationDetails)keyPart;
            }
            else if (keyPart is IList<TemplateValue>)
            {
                instructionUsageValue.TemplateValues = (IList<TemplateValue>)keyPart;
            }
            else if (keyPart is string)
            {
                instructionUsageValue.PrivateCompilerSelector = (string)keyPart;
            }
            else
            {
                throw new IdentManagerException("SetUsageValue was called for an unexpected value.");
            }
        }
    }
}
