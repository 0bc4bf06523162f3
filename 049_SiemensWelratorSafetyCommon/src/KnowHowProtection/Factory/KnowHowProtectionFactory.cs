/*
 * Builds the objects that lock and unlock know-how protection on F-blocks, and registers the
 * services they need with the service container. RegisterServices registers the know-how
 * protection service and the failsafe dev setting first. Only then does it try the worker-support
 * registration, because that step resolves the dev setting to check whether the F plug-in reports
 * itself installed. Plus blocks get the plus worker and determiner, and other blocks get the
 * classic variants. The classic worker receives this factory back so it can fetch passwords and
 * key generators on demand, and each determiner gets a new SecurityStringsWrapper.
 */
namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Factory
{
    using System;
    using System.Security;
    using System.Security.Cryptography;
    using Siemens.Automation.ObjectFrame.DevSystem;
    using Siemens.Automation.ObjectFrame.KnowHowProtection;
    using Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer;
    using Siemens.Welrator.Safety.Common.KnowHowProtection.Worker;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Security;

    internal class KnowHowProtectionFactory : AbstractFactory, IKnowHowProtectionFactory
    {
        /// <summary>
        /// Evaluated anew on each access. It is true only when the resolved dev setting is an
        /// IFailsafeDevSettingDispatch whose IsFPlugInInstalled is set; a null or any other
        /// implementation yields false.
        /// </summary>
        private bool IsFPluginInstalled => this.Resolve<IFailsafeDevSetting>() is IFailsafeDevSettingDispatch dispatch && dispatch.IsFPlugInInstalled;

        public KnowHowProtectionFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            this.Register<IKnowHowProtectionService>(Dlcs.PEKnowHowProtection);
            this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);

            // Must run after the IFailsafeDevSetting registration above, since IsFPluginInstalled
            // resolves that service.
            this.RegisterDevLogicSupportIfPossible();
        }

        /// <summary>
        /// Registers the dev support only when the plug-in is reported installed;
        /// GetProtectionWorkerSupport resolves this registration in that case.
        /// </summary>
        private void RegisterDevLogicSupportIfPossible()
        {
            if (!this.IsFPluginInstalled)
            {
                return;
            }

            this.Register<IProtectionWorkerSupport>(Dlcs.ProtectionWorkerDevSupport);
        }

        public SecureString GetKnowHowProtectionPassword(KnowHowProtectionPasswordIdentifier passwordIdentifier)
        {
            // A short-lived wrapper serves one lookup and is disposed when the using block ends;
            // the identifier enum is passed as its integer value.
            using (ISecurityStringsWrapper securityStringsWrapper = new SecurityStringsWrapper())
            {
                SecureString password = securityStringsWrapper.GetKnowHowProtectionPassword((int)passwordIdentifier);
                return password;
            }
        }

        public IClassicCompileUnitDecrypter CreateClassicDecrypter()
        {
            return new ClassicCompileUnitDecrypter();
        }

        public SymmetricAlgorithm CreateAesAlgorithm()
        {
            var aes = new AesCryptoServiceProviderWrapper();
            // PKCS7 padding is set explicitly on the wrapper before it is handed out; other
            // settings stay as the wrapper provides them.
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        /// <summary>
        /// The choice hinges only on IsPlusBlock. Plus blocks go through the language-level
        /// protection path with the current working context scope. Other blocks take the classic
        /// encrypt-decrypt path, which needs this factory and the resolved know-how protection
        /// service.
        /// </summary>
        public IProtectionWorker CreateProtectionWorker(IFBlock fBlock)
        {
            if (fBlock.IsPlusBlock)
            {
                return new PlusProtectionWorker(fBlock, this.ServiceContainer.WorkingContext.Scope, this.GetProtectionWorkerSupport());
            }

            return new ClassicProtectionWorker(fBlock, this, this.Resolve<IKnowHowProtectionService>());
        }

        public IPasswordIdentifierDeterminer CreatePasswordDeterminer(IFBlock fBlock, bool isInsideCreateSysLib)
        {
            if (fBlock.IsPlusBlock)
            {
                return new PlusPasswordIdentifierDeterminer(fBlock, this.CreateSecurityStringWrapper());
            }

            return new ClassicPasswordIdentifierDeterminer(fBlock, this.CreateSecurityStringWrapper(), isInsideCreateSysLib);
        }

        /// <summary>
        /// Always builds the plus user variant whatever the block kind, so the user password is
        /// appended to the identifier-derived password.
        /// </summary>
        public IPasswordIdentifierDeterminer CreateUserPasswordDeterminer(IFBlock fBlock, SecureString userPassword)
        {
            return new PlusUserPasswordIdentifierDeterminer(fBlock, userPassword, this.CreateSecurityStringWrapper());
        }

        public IPasswordIdentifierDeterminer CreateDistributedSafetyMigrationPasswordDeterminer(IFBlock fBlock)
        {
            return new ClassicMigrationOfDSafetyPasswordIdDeterminer(fBlock, this.CreateSecurityStringWrapper());
        }

        private ISecurityStringsWrapper CreateSecurityStringWrapper()
        {
            return new SecurityStringsWrapper();
        }

        public IKeyGenerator CreateKeyGenerator()
        {
            return new KeyGenerator();
        }

        /// <summary>
        /// Without the plug-in, a new ProtectionWorkerSupport is returned, whose CanBeDisabled is
        /// false. With it, the registered support is resolved, and a null result throws
        /// InvalidOperationException.
        /// </summary>
        private IProtectionWorkerSupport GetProtectionWorkerSupport()
        {
            if (!this.IsFPluginInstalled)
            {
                return new ProtectionWorkerSupport();
            }

            var workerSupport = this.Resolve<IProtectionWorkerSupport>();
            if (workerSupport == null)
            {
                throw new InvalidOperationException();
            }

            return workerSupport;
        }
    }
}
