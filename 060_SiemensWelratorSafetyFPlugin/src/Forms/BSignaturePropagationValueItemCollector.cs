/*
 * Produces exactly one B-signature result per block: the propagation expectation signature that
 * the expectation factory returns for that block. The coded tree argument is not read. A null
 * factory is rejected at construction, like the mapping factory in the base class.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.Forms
{
    internal class BSignaturePropagationValueItemCollector : BSignatureItemCollector
    {
        public BSignaturePropagationValueItemCollector(IIdentifierMappingFactory identifierMappingFactory, IPropagationExpectationFactory propagationExpectationFactory) : base(identifierMappingFactory)
        {
            if (propagationExpectationFactory == null)
            {
                throw new ArgumentNullException(nameof(propagationExpectationFactory));
            }

            m_PropagationExpectationFactory = propagationExpectationFactory;
        }


        public override IEnumerable<IBSignatureFinderResult> Collect(ICodedTree codedTree, IFBlock block)
        {
            return new[] { GetPropagationExpectationBSignature(block) };
        }


        private IBSignatureFinderResult GetPropagationExpectationBSignature(IOfflineBlockBase block)
        {
            // Collect passes an IFBlock, so the "as" cast returns the same object; a null
            // expectation from the factory makes the BSignatureFinderResult constructor throw
            // ArgumentNullException.
            return new BSignatureFinderResult(block, m_PropagationExpectationFactory.GetPropagationExpectation(block as IFBlock));
        }


        private readonly IPropagationExpectationFactory m_PropagationExpectationFactory;
    }
}
