namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
    using Siemens.Welrator.HwConfiguration.Isochron;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron.ConfigService.GMFactory;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implements the generic method config service for distributed io via iecpl.
    /// </summary>
    internal class GenericMethodsIecplConfigService : ConfigServiceBase<GenericMethodsIecplConfigService>
    {
        private const string s_CorePersistence = "Siemens.Automation.ObjectFrame.CorePersistence";
        private const string s_CompileExtension = "Siemens.Automation.DomainServices.CompileService.CompileCommands";

        /// <summary>
        /// Builders are cached per core object id and invalidated together after each compile.
        /// </summary>
        private Dictionary<ObjectId, IsoIoSystemBuilder> m_Builders;
        private IecplGMFactory m_Factory;
        private IWorkingContext m_ProjectContext;

        private ICompileCommandExtension m_CompileCommandExtension;

        private IecplGMFactory Factory => m_Factory ?? (m_Factory = new IecplGMFactory());
        /// <summary>
        /// Resolved lazily from the working context; stays null and is retried if CorePersistence
        /// cannot be loaded.
        /// </summary>
        private IWorkingContext ProjectContext
        {
            get
            {
                if (m_ProjectContext == null)
                {
                    var corePersistence =
                        WorkingContext.DlcManager.Load(s_CorePersistence) as ICorePersistence;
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
                    // Null when no project context exists; Detach checks for that.
                    m_CompileCommandExtension = ProjectContext?.DlcManager.Load(s_CompileExtension) as ICompileCommandExtension;
                }
                return m_CompileCommandExtension;
            }
        }
        /// <summary>
        /// Executes a generic method call on the isochronous ioSystem of the passed config object.
        /// </summary>
        /// <param name="configObject">The config object to start the method call from.</param>
        /// <param name="tag">The tag value of the generic method.</param>
        /// <param name="methodData">Method data with input and output parameters.</param>
        /// <param name="stepNumber">The step counter if the method is executed in a wizard</param>
        /// <remarks>
        /// Currently the generic methods solved by the iecpl service are
        /// GetIsoMaxDelayTime / Min (isochron topology related)
        /// GetIOSystemCarrierData (isochron/world topology related)
        /// GetAppCycleTime (sendclock related)
        /// </remarks>
        public override void DoMethod(IConfigObject configObject, string tag, IMethodData methodData, int stepNumber)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException(nameof(configObject));
            }

            if (methodData == null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            // At first set return value to false, since the caller expects a value.
            methodData.ReturnValue = false;

            var builder = this.GetBuilder(configObject.ConfigObject.CoreObject);
            if (builder == null)
            {
                return;
            }

            // Handled before the arguments are read, so this call needs no PipList or
            // SelectedNumber, and ReturnValue stays false.
            if (methodData.Name == "InvalidateBuilder")
            {
                builder.Invalidate();
                return;
            }

            // The arguments must be a List<uint> and a boxed int; any other type throws
            // InvalidCastException.
            var pipList = (List<uint>)methodData.Arguments["PipList"];
            var selectedNumber = (int)methodData.Arguments["SelectedNumber"];
            var isoIoSystem = builder.GetIsoIoSystemOfCpu(pipList, selectedNumber, CompileCommandExtension?.CompileIsRunning);

            if (isoIoSystem == null)
            {
                return;
            }

            // An unknown method name does nothing, leaving ReturnValue false.
            var gmService = this.Factory.GetGenericMethod(methodData.Name);

            if(gmService != null)
            {
                gmService.Execute(isoIoSystem, methodData);
            }
        }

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

        /// <summary>
        /// Subscribes to the <code>CompileCommandExtension.CompileFinished</code> event.
        /// </summary>
        /// <param name="workingContext">
        /// The <see cref="Automation.Basics.IWorkingContext"/> of the DLC.
        /// </param>
        /// <returns>true, if the base attach succeeded</returns>
        public override bool Attach(IWorkingContext workingContext)
        {
            // Builders are only subscribed for invalidation after the base attach succeeded, so
            // cached models are refreshed after every compile.
            if (base.Attach(workingContext))
            {
                if (CompileCommandExtension != null)
                {
                    CompileCommandExtension.CompileFinished += InvalidateIoSystemBuilder;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes from the <code>CompileCommandExtension.CompileFinished</code> event and detaches.
        /// </summary>
        public override void Detach()
        {
            // The guard covers a context where the compile extension could not be loaded.
            if (CompileCommandExtension != null)
            {
                CompileCommandExtension.CompileFinished -= InvalidateIoSystemBuilder;
            }

            base.Detach();
        }

        /// <summary>
        /// Builders stay in the cache and are only invalidated, so the next request rebuilds from
        /// current data.
        /// </summary>
        private void InvalidateIoSystemBuilder(object sender, CompileEventArgs e)
        {
            if (m_Builders == null)
            {
                return;
            }

            foreach (var builder in m_Builders.Values)
            {
                builder.Invalidate();
            }
        }
    }
}
