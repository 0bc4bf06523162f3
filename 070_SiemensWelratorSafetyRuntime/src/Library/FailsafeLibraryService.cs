using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.Security;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Runtime.Library.Factories;
using Siemens.Welrator.Safety.Runtime.Security;

namespace Siemens.Welrator.Safety.Runtime.Library
{
    /// <summary>
    /// Provides a service which maps library blocks to the system
    /// </summary>
    internal class FailsafeLibraryService : AbstractDlc, IFailsafeLibraryService, IFCompileNotifications, IFBlockCreationClassificationHandler
    {
        #region Fields
        /// <summary>
        /// Static, so the assembly set is iterated only once per process no matter how many
        /// instances attach. It is set only when iteration reports success, so a failed load is
        /// retried on the next attach.
        /// </summary>
        private static bool s_IsLoaded;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeLibraryService"/> class.
        /// </summary>
        private FailsafeLibraryService()
        {
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the failsafe library bl factory.
        /// </summary>
        /// <value>
        /// The failsafe library bl factory.
        /// </value>
        private IFailsafeLibraryBlFactory FailsafeLibraryBlFactory
        {
            get
            {
                return Resolve<IFailsafeLibraryBlFactory>();
            }
        }
        #endregion Properties

        /// <summary>
        /// Called after the DLC has been attached to the system.
        /// </summary>
        /// 
        /// <remarks> Usually this is the place to register interfaces. </remarks>
        protected override void OnPostAttach()
        {
            if (!s_IsLoaded)
            {
                s_IsLoaded = new AssemblyIterator().IterateOverAssemblySet(RuntimeLoader.AssembliesGlobal);
            }
            // The factory is registered after loading the assemblies, which lets the factory types
            // come from those assemblies.
            Register<IFailsafeLibraryBlFactory, FailsafeLibraryBlFactory>();
            Register<IIecplInfoPublicFacade>(Dlcs.IecplUtilities);
        }

        /// <summary>
        /// Gets the <see cref="ICompilerBlocksService"/>
        /// </summary>
        public ICompilerBlocksService CompilerBlocks => FailsafeLibraryBlFactory.CompilerBlocksService;

        /// <summary>
        /// Gets the <see cref="IDriverBlocksService"/>
        /// </summary>
        public IDriverBlocksService DriverBlocks => FailsafeLibraryBlFactory.DriverBlocksService;

        /// <summary>
        /// Gets the <see cref="ISystemBlocksService"/>
        /// </summary>
        public ISystemBlocksService SystemBlocks => FailsafeLibraryBlFactory.SystemBlocksService;

        /// <summary>
        /// Gets the <see cref="IFailsafeLibraryCommonServices"/>
        /// </summary>
        public IFailsafeLibraryCommonServices CommonServices => FailsafeLibraryBlFactory.CommonServices;

        /// <summary>
        /// Gets the <see cref="IFailsafeLibraryClassicService"/>
        /// </summary>
        public IFailsafeLibraryClassicService ClassicService => FailsafeLibraryBlFactory.ClassicService;

        /// <summary>
        /// Identifies the specified block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns></returns>
        public FBlockIdentity ClassifyBlock(ICoreObject block)
        {
            // The IECPL facade registered in OnPostAttach is resolved on every call rather than
            // cached.
            var blockIdentity = FailsafeLibraryBlFactory.BlockIdentityProvider.ProvideIdentity(block, Resolve<IIecplInfoPublicFacade>());
            return blockIdentity;
        }

        /// <summary>
        /// Sets the additional information needed by SafetyRuntime.
        /// The SetAdditionalInformation is called when creating the block, after <see cref="ClassifyBlock"/>.
        /// </summary>
        public void SetAdditionalInformation(ICoreObject block)
        {
            FailsafeLibraryBlFactory.BlockIdentityProvider.SetAdditionalInformation(block, Resolve<IIecplInfoPublicFacade>());
        }

        /// <summary>
        /// This Notification is sent before a safety compile is processed.
        /// </summary>
        /// <param name="fCpu">The F CPU, this compilation is done for.</param>
        public void NotifyBeforeSafetyCompile(IFCpu fCpu)
        {
        }

        /// <summary>
        /// This Notification is sent after a safety compile is processed.
        /// </summary>
        /// <param name="fCpu">The F CPU, this compilation is done for.</param>
        public void NotifyAfterSafetyCompile(IFCpu fCpu)
        {
            // The CPU itself is not used afterwards, but a null value is rejected to keep the
            // notification contract strict.
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Cached blocks may be stale after a compile, so the cache is cleared after every
            // safety compile.
            CommonServices.ClearBlocksCache();
        }
    }
}
