/*
 * Resolves the B-signatures that an if element needs, either from a parameter name or from a
 * tracer description built for one TracerExpectationType. The tracer path reads the shared
 * IStackData at call time: when the stack is in sequenced mode and the Constant tracer is asked
 * for, it reuses the Sequenced signature of the last tracer description instead of creating a new
 * mapping. In BeginIfStrategy this runs before the new if pushes its own description, so that
 * reuse refers to the enclosing state.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner
{
    /// <summary>
    /// <see cref="IBSignatureDeterminer"/> implementation
    /// </summary>
    internal class BSignatureDeterminer : IBSignatureDeterminer
    {
        private readonly ILibraryIdentifierMappingFactory m_LibraryIdentifierMappingFactory;
        /// <summary>
        /// Kept by reference, so IsSequencedTracer and LastTracerDescription are read fresh on each
        /// GetBSignature call, not captured here.
        /// </summary>
        private readonly IStackData m_StackData;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="libraryIdentifierMappingFactory"></param>
        /// <param name="stackData"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public BSignatureDeterminer(ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory, IStackData stackData)
        {
            // Both dependencies are checked here so a missing one fails at construction instead of
            // at the first signature lookup.
            if (libraryIdentifierMappingFactory is null)
            {
                throw new ArgumentNullException(nameof(libraryIdentifierMappingFactory));
            }

            if (stackData is null)
            {
                throw new ArgumentNullException(nameof(stackData));
            }

            m_LibraryIdentifierMappingFactory = libraryIdentifierMappingFactory;
            m_StackData = stackData;
        }

        /// <summary>
        /// <see cref="IBSignatureDeterminer.GetBSignature(IOfflineBlockBase, ILibraryTracerBSignatureDescription)"/>
        /// </summary>
        /// <param name="blockBase"></param>
        /// <param name="libraryTracerBSignatureDescription"></param>
        /// <returns></returns>
        public IBSignature GetBSignature(IOfflineBlockBase blockBase, ILibraryTracerBSignatureDescription libraryTracerBSignatureDescription)
        {
            // Example: with expectation type Constant and IsSequencedTracer true, no mapping is
            // created and the last description's Sequenced signature is returned; with True, False
            // or a non-sequenced stack, the mapping for this block and description is fetched or
            // created.
            return IsSequencedTracer(libraryTracerBSignatureDescription) ? m_StackData.LastTracerDescription.GetTracerBSignature(TracerExpectationType.Sequenced) : m_LibraryIdentifierMappingFactory.CreateMapping(blockBase, libraryTracerBSignatureDescription).GetOrCreateBSignature();
        }

        /// <summary>
        /// <see cref="IBSignatureDeterminer.GetBSignature(IOfflineBlockBase, string)"/>
        /// </summary>
        /// <param name="blockBase"></param>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        public IBSignature GetBSignature(IOfflineBlockBase blockBase, string parameterName)
        {
            // The name-based overload never looks at sequenced state; BeginIfStrategy uses it for
            // the vke signature.
            return m_LibraryIdentifierMappingFactory.CreateMapping(blockBase, parameterName).GetOrCreateBSignature();
        }

        /// <summary>
        /// Determines if the <see cref="ILibraryTracerBSignatureDescription"/> expects a sequenced tracer.
        /// </summary>
        /// <param name="libraryTracerBSignatureDescription"></param>
        /// <returns></returns>
        private bool IsSequencedTracer(ILibraryTracerBSignatureDescription libraryTracerBSignatureDescription)
        {
            // Both conditions must hold; any other expectation type goes through the identifier
            // mapping even in sequenced mode.
            return libraryTracerBSignatureDescription.TracerExpectationType == TracerExpectationType.Constant && m_StackData.IsSequencedTracer;
        }
    }
}
