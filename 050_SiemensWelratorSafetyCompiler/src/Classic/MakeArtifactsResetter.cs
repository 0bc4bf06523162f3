/*
 * Collects offline blocks by name and, on Reset, hands the valid, class-compiled ones to the
 * make-consistency service to reset their make artifacts, then forgets them. AddBlock may be
 * called any number of times before each Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <inheritdoc/>
    class MakeArtifactsResetter : IMakeArtifactsResetter
    {
        /// <summary>
        /// Keyed by block name; the first block added under a name is kept and later ones with that
        /// name are ignored.
        /// </summary>
        private readonly IDictionary<string, IOfflineBlockBase> m_Blocks2Reset;

        /// <inheritdoc/>
        public IMakeConsistencyInfoService MakeConsistencyService { get; }

        internal MakeArtifactsResetter(IMakeConsistencyInfoService makeConsistencyService)
        {
            if (makeConsistencyService is null)
            {
                throw new ArgumentNullException("makeConsistencyService");
            }

            this.MakeConsistencyService = makeConsistencyService;

            m_Blocks2Reset = new Dictionary<string, IOfflineBlockBase>();
        }

        /// <inheritdoc/>
        public void AddBlock(IOfflineBlockBase block)
        {
            if (!m_Blocks2Reset.ContainsKey(block.Name))
            {
                m_Blocks2Reset[block.Name] = block;
            }
        }

        /// <inheritdoc/>
        public void Reset()
        {
            // Each Reset covers only blocks added since the previous one, and with none added the
            // service still receives an empty list.
            MakeConsistencyService.ResetMakeArtifacts(GetBlockObjects());
            m_Blocks2Reset.Clear();
        }

        private IEnumerable<IIECPLObject> GetBlockObjects()
        {
            // Keeps valid, class-compiled blocks whose encapsulated IBlock is an IIECPLObject.
            // ToList takes a snapshot before Clear empties the dictionary.
            return m_Blocks2Reset.Values
                .Where(t => t.IsValid)
                .Where(t => t.CompileState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.eChangeStateClassCompiled)
                .Select(validBlock => validBlock.ExtractEncapsulatedBlock<IBlock>())
                .OfType<IIECPLObject>()
                .Select(splBlock => splBlock)
                .ToList();
        }
    }

}
