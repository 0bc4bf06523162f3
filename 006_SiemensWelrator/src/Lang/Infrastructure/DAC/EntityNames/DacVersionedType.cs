/*
 * Answers version and naming questions for a core object that is, or sits directly inside, a
 * by-copy version object of a code block or user type. GetVersionObject resolves that object, and
 * the version string, version adapter, name and namespace queries all derive from it. The name and
 * namespace are read from the version object's parent. The block-name adapter instead comes from
 * the environment's parent, and no PLC-name adapter is offered.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Infrastructure.Basics.DataBinding.PropertyAdapter;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

using System;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames
{
    class DacVersionedType : DacLibrary, IDacVersionedType, Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing.IDacSubscriptionService
    {
        public DacVersionedType(
            ICoreObject coreObject,
            IIecplFacade iecplFacade,
            ICoreExtensionFacade coreExtensionFacade)
            : base(coreObject, iecplFacade, coreExtensionFacade)
        {
        }

        /// <summary>
        /// Only Major.Minor.Build are kept. For example, version data 2, 1, 0 with any revision
        /// gives "2.1.0". Without a version object, version stays null.
        /// </summary>
        public MultiLanguageString GetVersion()
        {
            ICoreObject versionObject = GetVersionObject();
            string version = null;
            if (versionObject != null) 
            {
                VersionData data = versionObject.GetAttributeSet<IVersionInfo>().Version;
                // Note: ToString only builds the parts too! 
                // But we wont add the revision part here, cause it's not for public usage
                version = new Version(data.Major, data.Minor, data.Build).ToString();
            }

            return version;
        }

        public IPropertyAdapter GetPropertyAdapterForVersionProperty()
        {
            // Despite the local name, this is the resolved version object. When none resolves,
            // null is passed on to GetPropertyContainer.
            var masterCopy = GetVersionObject();
            var propertyContainer = GetPropertyContainer(masterCopy);
            return propertyContainer?[VersionPropertyAdapter];
        }

        public IPropertyAdapter GetPropertyAdapterForBlockName()
        {
            // The block-name owner is the environment's parent. A missing environment makes the
            // owner null before the container lookup.
            var environment = CoreObject.GetEnvironment()?.GetParent();
            var propertyContainer = GetPropertyContainer(environment);
            return propertyContainer?[NamePropertyAdapter];
        }

        public IPropertyAdapter GetPropertyAdapterForPLCName()
        {
            return null;
        }

        public MultiLanguageString GetNameOfVersionObject()
        {
            string name = null;
            ICoreObject versionObject = GetVersionObject();
            if (versionObject != null)
            {
                // The name comes from the version object's parent, not from the version object
                // itself.
                var parentObject = versionObject.GetParent();
                name = ((ICoreAttributes)parentObject?.GetAttributeSet(typeof(ICoreAttributes)))?.Name;
            }

            return name;
        }

        public MultiLanguageString GetNamespaceOfVersionObject()
        {
            string @namespace = null;
            ICoreObject versionObject = GetVersionObject();
            if (versionObject != null)
            {
                // The namespace comes from the IECPL type object mapped from the version object's
                // parent. It stays null if the helper finds none.
                var typeObject = IecplLibraryTypeHelper.GetTypeObjectFromTypeCoreObject(versionObject.GetParent());
                @namespace = typeObject?.Namespace;
            }

            return @namespace;
        }

        /// <summary>
        /// CoreObject is checked before its environment, so an object that is itself a version
        /// object takes precedence. Anything else gives null.
        /// </summary>
        public ICoreObject GetVersionObject()
        {
            if (IsVersionObject(this.CoreObject))
            {
                return this.CoreObject;
            }

            var env = CoreObject.GetEnvironment();
            if (IsVersionObject(env))
            {
                return env;
            }

            return null;
        }

        /// <summary>
        /// Code-block and user-type by-copy version objects both qualify. Null is rejected first,
        /// so an absent environment can be passed in safely.
        /// </summary>
        private bool IsVersionObject(ICoreObject coreObject)
        {
            return coreObject != null &&
                (coreObject.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject)) ||
                coreObject.IsTypeOf(typeof(UserTypeDataByCopyVersionObject)));
        }
    }
}
