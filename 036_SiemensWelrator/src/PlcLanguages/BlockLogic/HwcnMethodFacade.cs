/*
 * Wraps the hardware-configuration facade's "IECPL" method interface to get a controller's PLC
 * target cultures, how many cultures it may have, its retain-memory limits and an AS model
 * description. Each HWCN query puts the controller into a fresh NameObjectCollection under
 * "Controller" and calls CallMethod by name. It then reads output values back from that same
 * collection through RetrieveOutputParam. When the controller's MDD download attributes do not
 * report multi-language support, culture queries answer from the project default language without
 * calling HWCN. Failures are reported per method: some return 0 or 1, others throw
 * InvalidOperationException or HwcnMethodFacadeException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockHandling.Services;
using Siemens.Welrator.PlcLanguages.BlockHandling.Services.Meta;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IecPlcLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class HwcnMethodFacade : IHwcnMethodFacade
    {
        #region Private fields

        private const string IecplContext = "IECPL";
        private const string Method_GetAssignedPlcLanguages = "GetAssignedPlcLanguages";
        private const string Mehtod_GetDynamicMaxRetainMemory = "GetDynamicMaxRetainMemory";
        private const string Method_GetDynamicMaxRetainMemoryViaOnlineAccess = "GetDynamicMaxRetainMemoryViaOnlineAccess";
        private const string Method_GetMaxPlcLanguagesConfigured = "GetMaxPlcLanguagesConfigured";

        private const string Param_Controller = "Controller";
        private const string Param_PlcLanguages = "PlcLanguages";
        private const string Param_MaxPlcLanguagesConfigured = "MaxPlcLanguagesConfigured";
        private const string Param_MaxRetain = "MaxRetain";

        private const string Attribute_AsModelIdentifier = "AsModelIdentifier";
        private const string Attribute_PnModuleIdentNumber = "PnModuleIdentNumber";

        /// <summary>
        /// Every CallMethod and GetConfigObject call goes through this facade; the constructor sets
        /// it once and rejects null.
        /// </summary>
        private readonly IHwcnBasicsFacade m_HwcnBasicFacade;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hwcnBasicFacade">Provides interaction with the "IECPL" method interface of the 'Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade'.</param>
        public HwcnMethodFacade(
            IHwcnBasicsFacade hwcnBasicFacade,
            IMDDServiceFactoryInternal mddServiceFactory) {
            if (hwcnBasicFacade == null) {
                throw new ArgumentNullException(nameof(hwcnBasicFacade));
            }

            if (mddServiceFactory == null) {
                throw new ArgumentNullException(nameof(mddServiceFactory));
            }

            m_HwcnBasicFacade = hwcnBasicFacade;
        }

        /// <summary>
        /// Both services are fetched from the working context's common services; if either is
        /// unavailable and comes back null, the constructor throws ArgumentNullException.
        /// </summary>
        public static IHwcnMethodFacade Create(IWorkingContext workingContext) {
            if (workingContext == null) {
                throw new ArgumentNullException(nameof(workingContext));
            }

            var hwcnBasicsFacade = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IHwcnBasicsFacade>(workingContext);
            var mddServiceFactory = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IMDDServiceFactoryInternal>(workingContext);
            return new HwcnMethodFacade(hwcnBasicsFacade, mddServiceFactory);
        }

        #endregion

        #region IHwcnMethodFacade implementation

        /// <summary>
        /// A controller without multi-language support gets a one-element list holding the
        /// context's default language. Otherwise the HWCN list is used, which throws
        /// HwcnMethodFacadeException when HWCN reports no value and InvalidOperationException when
        /// the method call itself fails.
        /// </summary>
        public IEnumerable<CultureInfo> GetTargetCultureList(ICoreObject controller) {
            if (!IsMultiLanguageSupported(controller)) {
                return GetProjectLanguage(controller);
            }

            return GetTargetCultureListFromHwcn(controller);
        }

        /// <summary>
        /// Single-language controllers always allow exactly one culture; otherwise the HWCN value
        /// is used, and that value also falls back to 1 when the call fails or reports false.
        /// </summary>
        public int GetMaxTargetCultures(ICoreObject controller) {
            if (!IsMultiLanguageSupported(controller)) {
                return 1;
            }

            return GetMaxPlcLanguagesConfiguredFromHwcn(controller);
        }

        public long GetDynamicMaxRetainMemory(ICoreObject target) {
            if (target == null) {
                throw new ArgumentNullException(nameof(target));
            }

            NameObjectCollection args = new NameObjectCollection();
            args.Add(Param_Controller, target);

            // The returned flag says whether the method ran, and result is a bool saying whether a
            // value was produced; the value itself is written back into args under "MaxRetain".
            var succeeded = m_HwcnBasicFacade.CallMethod(Mehtod_GetDynamicMaxRetainMemory, IecplContext, args, out object result);
            if (succeeded) {
                bool gotValue = (bool)result;

                if (!gotValue) {
                    throw new InvalidOperationException("Error getting MaxRetain from HWCN!");
                }
                return RetrieveOutputParam<long>(args, Param_MaxRetain);
            }
            // A failed CallMethod yields 0 here, while a call that runs but reports false throws
            // instead.
            return 0;
        }

        public int GetMaxRetainMemoryFromOnline(ICoreObject onlineTarget) {
            if (onlineTarget == null) {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            // Only online objects are accepted, and here the method's result is the int limit
            // itself rather than a bool flag plus an output parameter.
            if (!onlineTarget.IsTypeOf(typeof(OnlineObjectData))) {
                throw new ArgumentException("Object is not an online object!", nameof(onlineTarget));
            }

            NameObjectCollection args = new NameObjectCollection();
            args.Add(Param_Controller, onlineTarget);

            var succeeded = m_HwcnBasicFacade.CallMethod(Method_GetDynamicMaxRetainMemoryViaOnlineAccess, IecplContext, args, out object result);
            if (succeeded) {
                return (int)result;
            }

            return 0;
        }

        /// <summary>
        /// Returns null when there is no config object or either type attribute is missing.
        /// Otherwise the version string is "2;" followed by the decimal ident number, so an ident
        /// number of 1234 gives "2;1234".
        /// </summary>
        public (uint OrderNumber, string Version)? GetASModelDescription(ICoreObject offlineTarget) {

            IConfigBase configObject = m_HwcnBasicFacade.GetConfigObject(offlineTarget);
            if (configObject == null)
                return null;
            IConfigObjectTypeInfo configObjectType = configObject.ConfigObjectType;
            if (!configObjectType.GetTypeAttributeAsInt32(Attribute_AsModelIdentifier, out var asModelIdentifier))
                return null;
            if (!configObjectType.GetTypeAttributeAsInt32(Attribute_PnModuleIdentNumber, out var pnModuleIdentNumber))
                return null;
            var asDescriptionString =
                "2;" + pnModuleIdentNumber.ToString();
            return ((uint)asModelIdentifier, asDescriptionString);
        }

        #endregion

        #region Private methods

        private static bool IsMultiLanguageSupported(ICoreObject controller) {
            // The as-cast yields null when the download attributes are not
            // IMDDPlusServiceDownload, and that case counts as unsupported.
            var mddPlus = IecplUtilities.GetTargetInfo(controller).MDD.DownloadAttributes as IMDDPlusServiceDownload;
            return mddPlus != null && mddPlus.SupportMultiLanguageDownload;
        }

        private static IEnumerable<CultureInfo> GetProjectLanguage(ICoreObject controller) {
            return new List<CultureInfo>(1) { controller.Context.DefaultLanguage };
        }

        private IEnumerable<CultureInfo> GetTargetCultureListFromHwcn(ICoreObject controller) {
            if (GetAssignedTargetCulturesFromHwcn(controller, out IEnumerable<CultureInfo> cultures)) {
                return cultures;
            }

            throw new HwcnMethodFacadeException("Could not fetch the offline target cultures from HWCN!");
        }

        private int GetMaxPlcLanguagesConfiguredFromHwcn(ICoreObject controller) {
            if (controller == null) {
                throw new ArgumentNullException(nameof(controller));
            }

            NameObjectCollection args = new NameObjectCollection(2);
            args.Add(Param_Controller, controller);

            // This default of 1 is kept when CallMethod fails or its bool result is false, so the
            // method returns at least a usable count without throwing in those cases.
            var maxPlcLanguagesConfigured = 1;
            var succeeded = m_HwcnBasicFacade.CallMethod(Method_GetMaxPlcLanguagesConfigured, IecplContext, args, out object result);
            if (succeeded && (bool)result) {
                maxPlcLanguagesConfigured = RetrieveOutputParam<int>(args, Param_MaxPlcLanguagesConfigured);
            }

            return maxPlcLanguagesConfigured;
        }

        private bool GetAssignedTargetCulturesFromHwcn(ICoreObject controller, out IEnumerable<CultureInfo> cultures) {

            NameObjectCollection args = new NameObjectCollection(2);
            args.Add(Param_Controller, controller);

            cultures = null;
            var succeeded = m_HwcnBasicFacade.CallMethod(Method_GetAssignedPlcLanguages, IecplContext, args, out object result);
            if (succeeded) {
                var result1 = (bool)result;
                if (result1) {
                    // A missing culture list turns into an empty list, so a true return always
                    // comes with non-null cultures.
                    cultures = RetrieveOutputParam<IEnumerable<CultureInfo>>(args, Param_PlcLanguages)
                    ?? new List<CultureInfo>();
                }

                // On a false result the method returns false and cultures stays null; the caller
                // turns that into HwcnMethodFacadeException.
                return result1;
            }

            // Unlike the retain and max-language queries, a failed CallMethod here throws instead
            // of falling back to a default.
            throw new InvalidOperationException($"{nameof(IHwcnBasicsFacade)} does not support the method {Method_GetAssignedPlcLanguages}");
        }

        /// <summary>
        /// Throws HwcnMethodFacadeException when the named entry is missing or null. Because the
        /// cast is a direct unboxing cast, the stored type must match T exactly: for example, a
        /// boxed int read as long throws InvalidCastException.
        /// </summary>
        private static T RetrieveOutputParam<T>(NameObjectCollection arguments, string paramIdentifier) {
            var parameter = arguments[paramIdentifier];

            if (parameter == null) {
                throw new HwcnMethodFacadeException($"{nameof(IHwcnBasicsFacade)} does not return the parameter {paramIdentifier}");
            }

            return (T)parameter;
        }

        #endregion
    }
}
