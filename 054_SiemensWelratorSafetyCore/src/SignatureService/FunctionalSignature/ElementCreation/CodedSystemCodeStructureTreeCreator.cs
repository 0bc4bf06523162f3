using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// This class builds the code structure signature tree
    /// </summary>
    internal class CodedSystemCodeStructureTreeCreator : ISystemCodeStructureTreeCreator
    {
        /// <summary>
        /// feFactory, codedTree and fSignatureFactory are only passed on to the determination this
        /// class creates.
        /// </summary>
        private readonly IFunctionalElementFactory m_FeFactory;
        private readonly ICodedTree m_CodedTree;
        private readonly IScsSystemSignatureActualFactory m_SignatureActualFactory;
        private readonly IFSignatureFactory m_FSignatureFactory;

        /// <summary>
        /// Create a signature creator.
        /// </summary>
        /// <param name="signatureActualFactory">The signatureActualFactory that create the determination after the plc code has created.</param>
        /// <param name="functionalSignatureBlFactory">The factory to create the parser</param>
        /// <param name="feFactory">The factory for the functional element</param>
        /// <param name="codedTree">The coded tree as input for the sytem code signature calculation</param>
        /// <param name="fSignatureFactory">The factory for the fSignature</param>
        public CodedSystemCodeStructureTreeCreator(
            IScsSystemSignatureActualFactory signatureActualFactory,
            IFunctionalSignatureBlFactory functionalSignatureBlFactory,
            IFunctionalElementFactory feFactory,
            ICodedTree codedTree,
            IFSignatureFactory fSignatureFactory)
        {
            // functionalSignatureBlFactory is checked but never stored; only its presence is
            // enforced.
            if (signatureActualFactory == null)
            {
                throw new ArgumentNullException("signatureActualFactory");
            }
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }
            if (feFactory == null)
            {
                throw new ArgumentNullException("feFactory");
            }
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }
            if (fSignatureFactory == null)
            {
                throw new ArgumentNullException("fSignatureFactory");
            }

            m_FeFactory = feFactory;
            m_CodedTree = codedTree;
            m_FSignatureFactory = fSignatureFactory;
            m_SignatureActualFactory = signatureActualFactory;
        }

        /// <summary>
        /// Calculates the code structure built up of function calls.
        /// </summary>
        public void GetSystemCodeStructureFETree(IContainerFunctionalElement parentElement, IEnumerable<IFModule> modules,
                                                        IEnumerable<IFCommunication> usedCommunications, IFOrganisationBlock fob, IPlainTree plainTree)
        {
            // Only the coded tree from the constructor is used; modules, usedCommunications, fob
            // and plainTree are ignored.
            m_SignatureActualFactory
                .CreateDetermination(m_FeFactory, parentElement, m_CodedTree, m_FSignatureFactory)
                .AddFunctionalElementsForCodeTree();
        }
    }
}
