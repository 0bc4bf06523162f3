/*
 * Serves as the default clipboard and drag-drop target for a signals grid, forwarding every
 * IClipboardTarget call unchanged to the clipboard service's DefaultClipboardTarget. The static
 * constructor builds one shared property type info with two descriptors. Every instance passes
 * that type info to the BrowsablePropertyContainer base together with the working context.
 * GetService lets callers find this object as the clipboard target and reach the configuration
 * container it was given.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Device.Plc.S71500.Configuration;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.Browsing;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    internal class SignalsGridDefaultClipboardTarget : BrowsablePropertyContainer, IClipboardTarget
    {
        /// <summary>
        /// Runs once before the first instance is built, so s_SignalsGridContextObjectTypeInfo is
        /// ready when the instance constructor hands it to the base class.
        /// </summary>
        static SignalsGridDefaultClipboardTarget()
        {
            var assembly = typeof(CultureVariant.Resources);
            var type = typeof(SignalsGridDefaultClipboardTarget);
            var fullName = type.FullName;
            MultiLanguageString typeName = new MultiLanguageString("TypeName_SignalsGridContextObject", assembly);
            MultiLanguageString typeNamePlural = new MultiLanguageString("TypeName_SignalsGridContextObjectPlural", assembly);
            // Both descriptors use the same prefix; the second names "ConfigurationContainer" and
            // the first the class constant, matching the names of the two public properties.
            var propertieDescriptors = new[]
            {
                MetaDataHelper.CreateDescriptor(assembly, type, s_PropertyPrefix, s_SignalsGridContextObjectClass),
                MetaDataHelper.CreateDescriptor(assembly, type, s_PropertyPrefix, ConfigurationContainer_postfix)
            };
            s_SignalsGridContextObjectTypeInfo =
                new BrowsablePropertyContainerTypeInfo(fullName, typeName, typeNamePlural, null);

            // The descriptors are registered under the class constant, the same string
            // SignalsGridContextObjectClass returns.
            s_SignalsGridContextObjectTypeInfo.AddProperties(s_SignalsGridContextObjectClass, propertieDescriptors);
        }

        private static readonly BrowsablePropertyContainerTypeInfo s_SignalsGridContextObjectTypeInfo;

        /// <summary>
        /// Used both as the key under which the descriptors are registered and as the value of
        /// SignalsGridContextObjectClass.
        /// </summary>
        private const string s_SignalsGridContextObjectClass = "SignalsGridContextObjectClass";
        private const string s_PropertyPrefix = "SignalsGridContextObject_";

        private const string ConfigurationContainer_postfix = "ConfigurationContainer";

        public string SignalsGridContextObjectClass
        {
            get { return s_SignalsGridContextObjectClass; }
        }

        public IBaseConfigurationContainer ConfigurationContainer { get; }

        public SignalsGridDefaultClipboardTarget(IClipboardService clipboardService, IWorkingContext workingContext, IBaseConfigurationContainer configurationContainer)
            : base(s_SignalsGridContextObjectTypeInfo, workingContext)
        {
            // Only the service is stored; each IClipboardTarget method reads
            // ClipboardService.DefaultClipboardTarget when it is called, so the default target is
            // looked up on every call rather than captured here.
            ClipboardService = clipboardService;
            ConfigurationContainer = configurationContainer;
        }

        internal IClipboardService ClipboardService { get; }

        #region Implementation of IClipboardTarget

        /// <summary>
        /// The four interface methods are implemented explicitly, so they are reachable only
        /// through an IClipboardTarget reference, such as the one GetService returns.
        /// </summary>
        void IClipboardTarget.DoDragDrop(object targetObject, object alternateTargetObject, DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription)
        {
            ClipboardService.DefaultClipboardTarget.DoDragDrop(targetObject, alternateTargetObject, dragEventArgs, formatterCache, pasteBehaviour, mouseButton, viewDescription);
        }

        void IClipboardTarget.DoDragOver(object targetObject, object alternateTargetObject, DragEventArgs dragEventArgs, IFormatterCache formatterCache, PasteBehaviour pasteBehaviour, MouseButton mouseButton, IViewDescription viewDescription)
        {
            ClipboardService.DefaultClipboardTarget.DoDragOver(targetObject, alternateTargetObject, dragEventArgs, formatterCache, pasteBehaviour, mouseButton, viewDescription);
        }

        CommandResult IClipboardTarget.DoPasteExecute(ICommand command)
        {
            return ClipboardService.DefaultClipboardTarget.DoPasteExecute(command);
        }

        void IClipboardTarget.DoPasteUpdateUI(ICommand command, ICommandUIUpdate updateUI)
        {
            ClipboardService.DefaultClipboardTarget.DoPasteUpdateUI(command, updateUI);
        }

        #endregion

        #region Overrides of BrowsablePropertyContainer

        protected override object GetService(Type serviceType)
        {
            // Requests for IClipboardTarget return this object, so clipboard lookups land on the
            // forwarding methods above.
            if (serviceType == typeof(IClipboardTarget))
            {
                return this;
            }

            // Both the interface and the concrete container type resolve to the same container
            // passed to the constructor.
            if (serviceType == typeof(IBaseConfigurationContainer) ||
                serviceType == typeof(BaseConfigurationContainer))
            {
                return ConfigurationContainer;
            }

            // Every other service type yields null; the base implementation is not consulted.
            return null;
        }

        #endregion
    }
}
