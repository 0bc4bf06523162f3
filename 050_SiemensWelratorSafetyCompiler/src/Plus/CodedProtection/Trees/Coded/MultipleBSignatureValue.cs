/*
 * Constant value built from a list of B-signatures. Its qualifiers are the signatures'
 * BSignatureValue numbers turned into constant qualifiers. The signatures are copied at
 * construction, while the qualifiers are created on the first read of Qualifier and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class MultipleBSignatureValue : IBSignatureValue, IMultiValue
    {
        public bool IsConstant => true;

        public IEnumerable<IQualifierIdentifier> Qualifier
        {
            get {
                // The first access builds and caches the read-only list; every later read returns
                // the cached list.
                if (m_QualifierIdentifiers == null)
                {
                    m_QualifierIdentifiers =
                    m_BSignatures
                    .Select(x =>
                            m_QualifierIdentifierFactory.CreateQualifierForConstant(x.BSignatureValue))
                    .ToList()
                    .AsReadOnly();
                    // The factory is dropped once the cache exists, so from here on only
                    // m_QualifierIdentifiers is used.
                    m_QualifierIdentifierFactory = null;
                }

                return m_QualifierIdentifiers;
            }
        }

        private readonly List<IBSignature> m_BSignatures;
        private IEnumerable<IQualifierIdentifier> m_QualifierIdentifiers;

        private IQualifierIdentifierFactory m_QualifierIdentifierFactory;

        public MultipleBSignatureValue(IEnumerable<IBSignature> bSignatures, IQualifierIdentifierFactory qualifierIdentifierFactory)
        {
            if (bSignatures == null)
            {
                throw new ArgumentNullException(nameof(bSignatures));
            }
            if (qualifierIdentifierFactory == null)
            {
                throw new ArgumentNullException(nameof(qualifierIdentifierFactory));
            }
            m_QualifierIdentifierFactory = qualifierIdentifierFactory;
            // Copying into a new list fixes the signatures at construction, so later changes to
            // the passed sequence do not affect this value.
            m_BSignatures = new List<IBSignature>(bSignatures);
        }

        public IEnumerable<IBSignature> BSignatures => m_BSignatures.AsReadOnly();
    }
}
