/*
 * When run, has the injected IExpandoLinkUpdater relink the expando attribute sets of three model
 * types, each with its own schema name. FailsafeInfo goes through the pattern-based
 * RelinkWithPattern, while FModuleInfo and FChannelInfo use plain Relink. The calls run in a fixed
 * order.
 */
namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.GlobalTasks
{
    using System;
    using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
    using Siemens.Welrator.Safety.Model;

    internal class ReplaceExpandoLinksTask : BaseConvertTask<ModelConvertContext>
    {
        private readonly IExpandoLinkUpdater m_ExpandoLinkUpdater;

        public ReplaceExpandoLinksTask(IExpandoLinkUpdater expandoLinkUpdater)
        {
            m_ExpandoLinkUpdater = expandoLinkUpdater;
        }

        public override void Run()
        {
            m_ExpandoLinkUpdater.RelinkWithPattern(typeof(FailsafeInfo), typeof(IFailsafeInfoExpando), "CoverCpuToCoverSchema");
            m_ExpandoLinkUpdater.Relink(typeof(FModuleInfo), typeof(IFModuleInfoExpando), "CoverCpuToCoverSchema");
            m_ExpandoLinkUpdater.Relink(typeof(FChannelInfo), typeof(IFChannelInfoExpando), "ChannelToQAnalogConvertSchema");
        }
    }
}
