namespace Siemens.Welrator.Lang.Tags.DOLInternal
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Tags.DOLExternal;
    using Siemens.Welrator.Lang.Tags.LegacySupport;
    using Siemens.Welrator.Lang.Tags.UILExternal;

    /// <summary>
    /// The DLC of the tag system: each <see cref="CreateTagService"/> gives a new tag service over the tag tables of the
    /// scope's objects.
    /// </summary>
    [DlcServiceId("ITagServiceFactory-6A850F56-L47D-M214-AC3F-A936E1BE2BC2")]
    public sealed class TagServiceFactory : ITagServiceFactory, IDlc
    {
        public ITagServiceRepository TagServiceRepository
        {
            get { throw new NotSupportedException("No caller shares tag services through the repository here."); }
        }

        public DOLExternal.ITagService CreateTagService(ITagServiceScope scope)
        {
            if (scope == null)
            {
                throw new ArgumentNullException(nameof(scope));
            }

            // The scope's objects (a target and its units) are read when the service is created.
            return new TagService(CoreObjectResolver.ToCoreObjects(scope));
        }

        public ITagViewService CreateTagViewService()
        {
            throw new NotSupportedException("The tag view service is not part of the tag system here.");
        }

        #region IDlc

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            return new TagServiceFactory();
        }

        public PreDetachResults CanUnload
        {
            get { return PreDetachResults.Allow; }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        public IWorkingContext WorkingContext { get; private set; }

        #endregion
    }
}
