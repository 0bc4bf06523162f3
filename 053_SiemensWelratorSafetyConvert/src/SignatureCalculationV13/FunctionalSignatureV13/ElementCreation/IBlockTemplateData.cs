/*
 * Template data for one block, namely its block type, target block and code template, into which
 * cover, channel and qualifier convert details are integrated.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IBlockTemplateData
    {
        BlockType LocalBlockType { get; }
        TargetBlocks LocalTargetBlock { get; }
        CodeTemplate LocalCodeContent { get; }

        void IntegrateCover(ICoverBlockInfoAccessor cover);
        /// <summary>
        /// Channels are integrated together with a QConvert info accessor, so channel integration
        /// can draw on QConvert data.
        /// </summary>
        void IntegrateChannels(IEnumerable<IDiverseFChannel> channels, IQConvertInfoAccessor qConvertInfoAccessor);
        void IntegrateQConverts(IEnumerable<QConvertInfo> qualifierConvertInfos);
    }
}
