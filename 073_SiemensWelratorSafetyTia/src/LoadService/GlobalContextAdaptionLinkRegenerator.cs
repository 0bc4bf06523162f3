/*
 * Links the CPU's failsafe-info core to the program's global context adaptation data block through
 * an expando link after upload.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class GlobalContextAdaptionLinkRegenerator : IDataRegenerator
    {
        private readonly IFCpu m_FCpu;
        private readonly IEnumerable<IFBlock> m_AllFBlocks;

        public GlobalContextAdaptionLinkRegenerator(
            IOnlineRegenerationData onlineRegenerationData)
        {
            this.m_FCpu = onlineRegenerationData.FCpu;
            this.m_AllFBlocks = onlineRegenerationData.AllFBlocks;
        }

        #region IDataRegenerator implementation

        public bool Regenerate()
        {
            // Single throws InvalidOperationException if no F-block, or more than one, carries the
            // FGlobalContextAdaptationDB extension name, so a missing block ends in an exception
            // rather than a false result.
            var globalContextAdaptionBlock = this.m_AllFBlocks.Single(
                t => t.HasBlockExtension &&
                     t.FBlockExtension.BlockName ==
                     BlockName.FGlobalContextAdaptationDB);

            this.m_FCpu.CpuModel.FailsafeInfoCore.SetExpandoLink<
                IFailsafeInfoExpando>(
                "ExpandoLinkFProgramToGlobalContextAdaptionBlock",
                globalContextAdaptionBlock
                    .ExtractEncapsulatedCoreObject());
            return true;
        }

        #endregion
    }
}
