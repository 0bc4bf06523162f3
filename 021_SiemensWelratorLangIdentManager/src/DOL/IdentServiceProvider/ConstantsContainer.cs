/*
 * Supplies the constants subsystem with two tag services and the ident manager's internal context.
 * Both tag services are resolved from the working context on first read and then cached. The
 * second is built by a factory and scoped to the target core object of the context, so it depends
 * on the context given to the constructor.
 */
using System;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    internal sealed class ConstantsContainer : IRequiredServices
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConstantsContainer(IWorkingContext wc, IIdentManagerContextInternal context)
        {
            m_Wc = wc;

            if (wc == null)
                throw new ArgumentNullException("wc");
            if (context == null)
                throw new ArgumentNullException("context");
            Context = context;
        }

        #region IRequiredServices Members
        #region TagService
        public Siemens.Automation.DomainServices.ITagService TagService
        {
            get
            {
                // The service is fetched only while the cached field is null, so later reads
                // return the same instance.
                return m_TagService
                            ?? (m_TagService = m_Wc.GetCommonService<Siemens.Automation.DomainServices.ITagService>()
                       );
            }
        }
        #endregion TagService
        #region SplTagService
        public ITagService SplTagService
        {
            get
            {
                // Context.Target must be available at the first read. The service created then
                // stays cached, so a later change of target does not rebuild it.
                return m_SplTagSerivce ??
                       (m_SplTagSerivce = m_Wc.DlcResolver.Get<ITagServiceFactory>().
                        CreateTagService(TargetScope.CreateCoreObjectBasedScope(
                                            Context.Target.TargetCoreObject)));
            }
        }
        #endregion SplTagService
        public IIdentManagerContextInternal Context
        {
            get;
            private set;
        }
        #endregion IRequiredServices Members

        #region Implementation Data

        readonly IWorkingContext m_Wc;
        Siemens.Automation.DomainServices.ITagService m_TagService;
        ITagService m_SplTagSerivce;

        #endregion Implementation Data
    }
}
