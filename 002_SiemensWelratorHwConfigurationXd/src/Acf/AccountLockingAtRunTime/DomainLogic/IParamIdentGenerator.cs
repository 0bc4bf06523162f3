/*
 * Declares a generator whose single method, Generate, takes a SHA1CryptoServiceProvider from the
 * caller and returns nothing. Any outcome therefore shows only through side effects of the
 * implementation.
 */
using System.IO;
using System.Security.Cryptography;
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic
{
    internal interface IParamIdentGenerator
    {
        void Generate(SHA1CryptoServiceProvider sHA1CryptoServiceProvider);
    }
}
