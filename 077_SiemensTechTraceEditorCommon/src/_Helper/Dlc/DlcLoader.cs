using System.Collections.Generic;
using Siemens.Automation.Basics;


namespace Siemens.TechTrace.Editor.Common._Helper.Dlc
{
    /// <summary>
    /// Helper class to automatically unload all loaded dlc instances.
    /// </summary>
    internal class DlcLoader : IDlcLoader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DlcLoader"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        public DlcLoader(IWorkingContext workingContext)
        {
            // The working context supplies the DlcManager for both loading and unloading, so it is
            // required up front.
            ExceptionHelper.ThrowIfNull(workingContext, "WorkingContext");

            WorkingContext = workingContext;
            m_DlcList = new List<IDlc>();
        }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        /// <value>The working context.</value>
        public IWorkingContext WorkingContext { get; private set; }

        /// <summary>
        /// Loads the DLC.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="throwOnError">if set to <c>true</c> [throw on error].</param>
        public TService LoadDlc<TService>(string serviceId, bool throwOnError = false) where TService : class
        {
            var dlc = BusinessLogicHelper.LoadDlc<TService>(WorkingContext.DlcManager, serviceId, throwOnError);
            // Only results that implement IDlc are tracked; other services are returned but never
            // unloaded here.
            if (dlc is IDlc)
            {
                m_DlcList.Add((IDlc)dlc);
            }
            return dlc;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Unloading is skipped while the context is detached or detaching, but the list is
            // cleared either way so a second Dispose unloads nothing twice.
            if (!WorkingContext.IsDetached && !WorkingContext.IsDetaching)
            {
                foreach (var dlc in m_DlcList)
                {
                    WorkingContext.DlcManager.Unload(dlc);
                }
            }
            m_DlcList.Clear();
        }

        private readonly List<IDlc> m_DlcList;
    }
}
