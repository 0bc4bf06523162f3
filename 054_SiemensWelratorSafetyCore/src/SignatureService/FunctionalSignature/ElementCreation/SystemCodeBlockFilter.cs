using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Filters <see cref="IInstructionBlock"/>s for system code calculation.
    /// </summary>
    internal class SystemCodeBlockFilter : ISystemCodeBlockFilter
    {
        private IList<Func<IInstructionBlock, bool>> m_BlockFilter = new List<Func<IInstructionBlock, bool>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCodeBlockFilter"/> class.
        /// </summary>
        /// <param name="extensionPlugins">The extension plugins.</param>
        /// <param name="codedTree">The coded tree.</param>
        public SystemCodeBlockFilter(IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins, ICodedTree codedTree)
        {
            // Filters from every plugin and extension are collected into one list, in plugin
            // order; an empty plugin sequence leaves no filters.
            extensionPlugins.ForEach(t => t.CodedSystemSignatureExtensions.ForEach(e => e.GetBlockFilterPlugin().GetBlockFilter(codedTree).ForEach(b => m_BlockFilter.Add(b))));
        }

        /// <summary>
        /// Determines whether the specified instruction block is relevant for system code determination.
        /// </summary>
        /// <param name="instructionBlock">The instruction block.</param>
        /// <returns>
        ///   <c>true</c> if the specified instruction block is relevant; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRelevantBlock(IInstructionBlock instructionBlock)
        {
            // Any one matching filter makes the block relevant; with no registered filters, every
            // block is treated as not relevant.
            return m_BlockFilter.Any(t => t(instructionBlock));
        }
    }
}
