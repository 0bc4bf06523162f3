/*
 * DLC that exposes two boolean project options. Each property read creates a new access factory
 * and wraps the option's access in a new ProjectOption<bool>. The working context stored by Attach
 * is passed to the factory, so Attach has to run before the properties are read.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.ProjectOptions
{
    /// <summary>
    /// Implements a <see cref="IProjectOptionProvider"/>.
    /// </summary>
    internal class ProjectOptionProvider : IDlc, IProjectOptionProvider
    {
        /// <inheritdoc />
        public IProjectOption<bool> SimulationSupported =>
            CreateBooleanProjectOption(DACPrivate.ProjectOptions.ProjectOptions.SimulationEnabled);


        /// <inheritdoc />
        public IProjectOption<bool> VirtualPlcSupported =>
            CreateBooleanProjectOption(DACPrivate.ProjectOptions.ProjectOptions.VirtualPlcEnabled);


        /// <summary>
        /// Asks a fresh factory for the option's access under the current working context, then
        /// wraps it; the wrapper's constructor throws if the access is null.
        /// </summary>
        private IProjectOption<bool> CreateBooleanProjectOption(DACPrivate.ProjectOptions.ProjectOptions projectOption)
        {
            IProjectOptionAccess<bool> factory = CreateFactory().GetProjectOptionAccess<bool>(WorkingContext,
                projectOption);

            return new ProjectOption<bool>(factory);
        }


        /// <summary>
        /// A new factory is created for every call, so nothing is cached between reads.
        /// </summary>
        private IProjectOptionAccessFactory CreateFactory() => new ExpandoProjectOptionAccessFactory();


        #region IDlc implementation

        /// <inheritdoc />
        public PreDetachResults CanUnload => PreDetachResults.CanDetach;


        /// <inheritdoc />
        public string ClassName => GetType().FullName;


        /// <inheritdoc />
        public IWorkingContext WorkingContext { get; private set; }


        /// <inheritdoc />
        public bool Attach(IWorkingContext workingContext)
        {
            // Attach only stores the context and always reports success.
            WorkingContext = workingContext;

            return true;
        }

        /// <inheritdoc />
        public IDlc Clone(IWorkingContext workingContext)
        {
            // A clone is a new provider attached to the given context; no state is copied from
            // this instance.
            var clone = new ProjectOptionProvider();
            clone.Attach(workingContext);
            return clone;
        }


        /// <inheritdoc />
        public void Detach()
        {
        }


        /// <inheritdoc />
        public void PostAttach()
        {
        }


        /// <inheritdoc />
        public void PreDetach()
        {
        }

        #endregion
    }
}
