/*
 * Shared base for password handling on a failsafe CPU: it holds the CPU model and password manager
 * given at construction, rejecting null for either, and reports whether an F key object is linked
 * to the CPU's failsafe info.
 */
using System;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class ClassicPasswordBase
    {
        protected IFKey FKey
        {
            get
            {
                // The link is followed only when failsafe info exists; null comes back when either
                // the info or the F key link is absent.
                if (CpuModel.HasFailsafeInfoCore
                    &&
                    CpuModel.FailsafeInfoCore.TryGetLinkedObject(FailsafeInfo.FailsafeInfoToFKey,
                        out var fKeyCore))
                {
                    return fKeyCore.GetAttributeSet<IFKey>();
                }
                return null;
            }
        }

        /// <summary>
        /// Re-reads the link on every call, so it reflects later changes to the model.
        /// </summary>
        public bool HasPassword => FKey != null;

        protected IFCpuModel CpuModel { get; }

        protected IPasswordManager PasswordManager { get; }

        protected ClassicPasswordBase(IFCpuModel cpuModel, IPasswordManager failsafePasswordManager)
        {
            if (cpuModel == null)
            {
                throw new ArgumentNullException(nameof(cpuModel));
            }
            if (failsafePasswordManager == null)
            {
                throw new ArgumentNullException(nameof(failsafePasswordManager));
            }
            CpuModel = cpuModel;
            PasswordManager = failsafePasswordManager;
        }
    }
}
