/*
 * Adds the system code structure of a set of F-modules under a given container element. It holds
 * no state apart from three collaborators taken in the constructor. Each call diversifies the
 * modules, then asks the block-logic factory for a driver structure expectation generator that is
 * set up with the cover-transform determiner. That generator writes into the parent element that
 * was passed in.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    /// <summary>
    /// Builds the I/O wirings part of the V13 tree: the used modules are diversified, then the
    /// factory's driver structure expectation generator adds their system code structure.
    /// </summary>
    internal class PlainSystemCodeStructureTreeCreator : ISystemCodeStructureTreeCreator
    {
        private readonly IPlainFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private readonly ICoverTransformNeededDeterminer m_CoverTransformNeededDeterminer;
        private readonly IDiverseModuleBitAddresses m_DetermineDiverseModuleBitAddresses;

        /// <summary>
        /// Only the factory and the diversifier are null-checked. The cover-transform determiner is
        /// stored as given, and it is used only as the argument to
        /// GetDriverStructureExpectationGenerator.
        /// </summary>
        public PlainSystemCodeStructureTreeCreator(IPlainFunctionalSignatureBlFactory functionalSignatureBlFactory, ICoverTransformNeededDeterminer coverTransformNeededDeterminer, IDiverseModuleBitAddresses determineDiverseModuleBitAddresses)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }
            if (determineDiverseModuleBitAddresses == null)
            {
                throw new ArgumentNullException("determineDiverseModuleBitAddresses");
            }
            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            m_CoverTransformNeededDeterminer = coverTransformNeededDeterminer;
            m_DetermineDiverseModuleBitAddresses = determineDiverseModuleBitAddresses;
        }

        public void GetSystemCodeStructureFETree(IContainerFunctionalElement parentElement, IEnumerable<IFModule> modules, IFOrganisationBlock fob)
        {
            // Modules are diversified first because the generator works on the diversified
            // modules, not the originals.
            var diverseModules = m_DetermineDiverseModuleBitAddresses.Diversify(modules);
            // The generator is requested from the factory on every call and is not cached. The
            // parent element and organisation block go to it unchanged; only the module list has
            // been replaced by its diversified form.
            m_FunctionalSignatureBlFactory
                .GetDriverStructureExpectationGenerator(m_CoverTransformNeededDeterminer)
                .GenerateSystemCodeStructure(parentElement, diverseModules, fob);
        }
    }
}
