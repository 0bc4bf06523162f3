/*
 * Copy behaviour for user data types. When a UDT is copied to a target the classifier reports as
 * not compliant in the domain, the copy is wrapped as a UDT. Folder repair then deletes it as an
 * F-compliant UDT on a standard CPU. Other objects and other targets are left alone.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using System;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal class UdtCopyBehaviour : ICopyBehaviour
    {
        public UdtCopyBehaviour(IFolderRepair folderRepair, IFailsafeObjectFactory failsafeObjectFactory)
        {
            // Both dependencies are checked once here, so DoCopyActions uses them without further
            // checks.
            if (folderRepair == null)
            {
                throw new ArgumentNullException("folderRepair");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_FolderRepair = folderRepair;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region ICopyBehaviour
        #region Methods
        public void DoCopyActions(ICoreObject sourceObject, ICoreObject targetObject, IClassifier classifier, IFailsafeBasicBlockLogic failsafeBlockLogic)
        {
            // Only the NotCompliantInDomain result triggers deletion; any other classifier result
            // keeps the copied UDT.
            if (sourceObject.IsTypeOf(typeof(UserTypeData)) && classifier.IsInDomain(targetObject.GetTarget()) == ClassifierResult.NotCompliantInDomain)
            {
                IUdt copyTarget = m_FailsafeObjectFactory.Create<IUdt>(targetObject);
                m_FolderRepair.DeleteFCompliantUdtOnStandardCpu(copyTarget);
            }
        }
        #endregion Methods
        #endregion ICopyBehaviour

        private readonly IFolderRepair m_FolderRepair;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
    }
}
