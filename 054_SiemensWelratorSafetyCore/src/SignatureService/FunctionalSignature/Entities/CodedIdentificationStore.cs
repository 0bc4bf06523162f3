namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Interface.CompileInterface;

    /// <summary>
    /// Implementation of ICodedIdentificationStore 
    /// </summary>
    internal class CodedIdentificationStore : ICodedIdentificationStore
    {
        /// <summary>
        /// Keys are compared by the members' own equality, so storing the same member again
        /// overwrites its value.
        /// </summary>
        private IDictionary<ICompileInterfaceMember, uint> m_CodedIdentifications;

        /// <summary>
        /// Stores the coded identification.
        /// </summary>
        /// <param name="dataMember">The data member.</param>
        /// <param name="value">The value.</param>
        public void StoreCodedIdentification(ICompileInterfaceMember dataMember, uint value)
        {
            // The indexer adds or replaces, so a duplicate store never throws; the last value
            // wins.
            this.CodedIdentifications[dataMember] = value;
        }

        /// <summary>
        /// Tries to get the coded identification.
        /// </summary>
        /// <param name="dataMember">The data member.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool TryGetCodedIdentification(ICompileInterfaceMember dataMember, out uint value)
        {
            // Reads through the property, so the dictionary is created on first use; for a member
            // never stored it returns false and value is 0.
            return this.CodedIdentifications.TryGetValue(dataMember, out value);
        }

        private IDictionary<ICompileInterfaceMember, uint> CodedIdentifications
        {
            get
            {
                if (this.m_CodedIdentifications == null)
                    this.m_CodedIdentifications = new Dictionary<ICompileInterfaceMember, uint>();
                return this.m_CodedIdentifications;
            }
        }
    }
}
