/*
 * Builds the functional-element tree for the system code of a set of modules and communications.
 * It first turns the modules into diverse modules through the bit-address provider, then hands the
 * result to a driver structure generator obtained from the factory. The two cover-transform
 * determiners and the plain tree are passed through to that generator, which writes its output
 * under the given parent element.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class PlainSystemCodeStructureTreeCreator : ISystemCodeStructureTreeCreator
    {
        private readonly IPlainFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private readonly IIoCoverTransformNeededDeterminer m_IoCoverTransformNeededDeterminer;
        private readonly IFLinkCoverTransformNeededDeterminer m_FLinkCoverTransformNeededDeterminer;
        private readonly IDiverseModuleBitAddresses m_DetermineDiverseModuleBitAddresses;

        public PlainSystemCodeStructureTreeCreator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, IIoCoverTransformNeededDeterminer coverTransformNeededDeterminer, IDiverseModuleBitAddresses determineDiverseModuleBitAddresses, IFLinkCoverTransformNeededDeterminer communicationCoverTransformNeededDeterminer)
        {
            // Only the factory and the bit-address provider are checked for null; the two
            // determiners are stored as given and reach the generator unchanged.
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }
            if (determineDiverseModuleBitAddresses == null)
            {
                throw new ArgumentNullException("determineDiverseModuleBitAddresses");
            }
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            // The constructor's coverTransformNeededDeterminer becomes the IO determiner, and
            // communicationCoverTransformNeededDeterminer becomes the F-link determiner.
            m_IoCoverTransformNeededDeterminer = coverTransformNeededDeterminer;
            m_DetermineDiverseModuleBitAddresses = determineDiverseModuleBitAddresses;
            m_FLinkCoverTransformNeededDeterminer = communicationCoverTransformNeededDeterminer;
        }

        /// <summary>
        /// Generates a code expectation tree for a given input output (module) structure.
        /// </summary>
        public void GetSystemCodeStructureFETree(IContainerFunctionalElement parentElement, IEnumerable<IFModule> modules,
                                                 IEnumerable<IFCommunication> usedCommunications, IFOrganisationBlock fob, IPlainTree plainTree)
        {
            // Diversification runs first because the generator receives the diversified modules
            // rather than the original ones; the generator is requested from the factory on each
            // call, with the stored determiners and the given plain tree.
            var diverseModules = m_DetermineDiverseModuleBitAddresses.Diversify(modules);
            m_FunctionalSignatureBlFactory
                .GetDriverStructureExpectationGenerator(m_IoCoverTransformNeededDeterminer, m_FLinkCoverTransformNeededDeterminer, plainTree)
                .GenerateSystemCodeStructure(parentElement, diverseModules, usedCommunications, fob);
        }
    }
}
