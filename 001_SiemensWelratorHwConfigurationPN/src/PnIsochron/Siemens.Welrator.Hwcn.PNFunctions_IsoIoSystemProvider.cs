namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
    using Siemens.Welrator.HwConfiguration.Isochron;

    /// <summary>
    /// Provides <see cref="IIsoIOSystem"/> instances per CPU.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    internal class IsoIoSystemProvider : IIsoIoSystemProvider
    {
        /// <summary>
        /// One builder per core object id, created on first use; entries are never removed by this
        /// class.
        /// </summary>
        IDictionary<ObjectId, IsoIoSystemBuilder> m_Builders;

        private const string s_CorePersistence = "Siemens.Automation.ObjectFrame.CorePersistence";
        private const string s_CompileExtension = "Siemens.Automation.DomainServices.CompileService.CompileCommands";

        private IWorkingContext m_WorkingContext;
        private ICompileCommandExtension m_CompileCommandExtension;
        private IWorkingContext m_ProjectContext;
        
        /// <summary>
        /// Resolved lazily; if CorePersistence cannot be loaded the value stays null and is retried
        /// on the next access.
        /// </summary>
        private IWorkingContext ProjectContext
        {
            get
            {
                if (m_ProjectContext == null)
                {
                    var corePersistence =
                        m_WorkingContext.DlcManager.Load(s_CorePersistence) as ICorePersistence;
                    if (corePersistence != null)
                    {
                        m_ProjectContext = ((IDlc)corePersistence.ProjectContext).WorkingContext;
                    }
                }

                return m_ProjectContext;
            }
        }

        private ICompileCommandExtension CompileCommandExtension
        {
            get
            {
                if (m_CompileCommandExtension == null)
                {
                    // Stays null while no project context is available; the next access tries
                    // again.
                    m_CompileCommandExtension = ProjectContext?.DlcManager.Load(s_CompileExtension) as ICompileCommandExtension;
                }
                return m_CompileCommandExtension;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IsoIoSystemProvider"/> class.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        public IsoIoSystemProvider(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }
            this.m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Returns a new <see cref="IIsoIOSystem"/> instance for the passed CPU.
        /// </summary>
        /// <param name="cpu">Cpu to retrieve the model of.</param>
        /// <param name="pipList">List of PIP numbers to retrieve the model for.</param>
        /// <param name="selectedNumber">
        ///  The ioSystemNumber to select from the leading ioSystems.
        /// </param>
        /// <returns>
        /// A new <see cref="IIsoIOSystem"/> if the passed <paramref name="cpu"/> is a cpu or a
        /// central ProfiNet IO interface.
        /// </returns>
        public IIsoIOSystem GetIsoIoSystem(ICoreObject cpu, IList<uint> pipList, int selectedNumber)
        {
            if(cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            if(pipList == null)
            {
                throw new ArgumentNullException(nameof(pipList));
            }
            
            var builder = this.GetBuilder(cpu);
            // When the compile extension is unavailable, null is passed for the compile-running
            // flag.
            return builder == null ? null : builder.GetIsoIoSystemOfCpu(pipList, selectedNumber, CompileCommandExtension?.CompileIsRunning);
        }
        
        /// <summary>
        /// Reusing a builder per CPU keeps its state across calls; unlike the config service,
        /// nothing here invalidates it.
        /// </summary>
        private IsoIoSystemBuilder GetBuilder(ICoreObject coreObject)
        {
            if (this.m_Builders == null)
            {
                this.m_Builders = new Dictionary<ObjectId, IsoIoSystemBuilder>();
            }

            IsoIoSystemBuilder builder;
            var id = coreObject.Id;
            if (this.m_Builders.TryGetValue(id, out builder))
            {
                return builder;
            }

            builder = new IsoIoSystemBuilder(coreObject);
            this.m_Builders.Add(id, builder);

            return builder;
        }
    }
}
