using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.Lang.IPI.File.BL;
using TargetData = Siemens.Automation.DomainModel.TargetData;

namespace Siemens.Welrator.Lang.IPI.Utilities
{
    /// <summary>
    /// From a device's target proxy in the project to the target in its IPI file, and from that target to the
    /// file's access service.
    /// </summary>
    internal static class IpiFileTargetExtensions
    {
        private const string IpiFileAccessServiceDlcId = "Siemens.Welrator.Lang.IPI.Target.BL.IpiFileAccessService";

        /// <summary>
        /// The one target of the IPI file the proxy stands for (its working context is the file's); null when the
        /// proxy has no file, or the file holds no target or more than one.
        /// </summary>
        public static ICoreObject GetFileTargetFromDeviceProxy(this ICoreObject deviceProxy)
        {
            var ipiWorkingContext = (deviceProxy.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider)?.WorkingContext;
            var corePersistence = ipiWorkingContext?.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence") as ICorePersistence;
            if (corePersistence == null)
            {
                return null;
            }

            IQueryExpression query = corePersistence.CreateQuery(string.Format("SELECT o.OBJECTS FROM DERIVED({0}) o ", typeof(TargetData).FullName));
            using (var fileTargets = corePersistence.ProjectContext.GetCoreObjectCollection(query, CollectionFlag.Default))
            {
                return fileTargets != null && fileTargets.Count == 1 ? fileTargets[0] : null;
            }
        }

        /// <summary>
        /// The access service of the IPI file the target is in, loaded in the file's working context.
        /// </summary>
        public static IIpiFileAccessService GetIpiFileAccessService(this ICoreObject fileTarget)
        {
            return fileTarget.Context.WorkingContext?.DlcManager.Load(IpiFileAccessServiceDlcId) as IIpiFileAccessService;
        }
    }
}
