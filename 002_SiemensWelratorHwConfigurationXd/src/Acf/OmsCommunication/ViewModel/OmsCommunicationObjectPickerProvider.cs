/*
 * Builds the object picker used to choose an OMS certificate for a CPU common module. Both
 * GetObjectPickerPropertyAdapter variants create a new browsable rooted at the module and a picker
 * context with the tree fully expanded. They then wrap that context in an
 * ObjectPickerPropertyAdapter bound to OmsCertificateId. The context also offers one create-new
 * entry, whose command carries a certificate usage argument and the add-new callback held by this
 * provider.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Browsables;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.ViewModel
{
    /// <summary>
    /// This class provides the object picker for OmsCommunication certificates
    /// </summary>
    internal class OmsCommunicationObjectPickerProvider : IOmsCommunicationObjectPickerProvider
    {
        #region Private Fields

        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// The callback's current value is put into the command arguments when a picker context is
        /// built. It must therefore be assigned before an adapter is requested, and later changes
        /// do not reach pickers already created.
        /// </summary>
        private Action<int>? m_AddNewCertificateCallBack;

        #endregion

        #region Public Methods and Properties

        internal OmsCommunicationObjectPickerProvider(ICoreObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        Action<int>? IOmsCommunicationObjectPickerProvider.AddNewCertificateCallBack
        {
            get
            {
                return m_AddNewCertificateCallBack;
            }
            set
            {
                m_AddNewCertificateCallBack = value;
            }
        }

        IPropertyAdapter? IOmsCommunicationObjectPickerProvider.GetObjectPickerPropertyAdapter()
        {
            OmsCommunicationBrowsable browser = new OmsCommunicationBrowsable(m_CpuCommonModule);
            return new ObjectPickerPropertyAdapter("OmsCertificateId", GetObjectPickerContext(browser), null);
        }

        /// <summary>
        /// Gives the same result as the interface method, but typed as ObjectPickerPropertyAdapter
        /// for internal callers.
        /// </summary>
        internal ObjectPickerPropertyAdapter GetObjectPickerPropertyAdapter()
        {
            OmsCommunicationBrowsable browser = new OmsCommunicationBrowsable(m_CpuCommonModule);
            return new ObjectPickerPropertyAdapter("OmsCertificateId", GetObjectPickerContext(browser), null);
        }

        /// <summary>
        /// The root collection holds only the one browsable passed in, and a new context is built
        /// for every adapter request.
        /// </summary>
        private OmsCommunicationObjectPickerContext? GetObjectPickerContext(IBrowsable rootBrowsable)
        {
            BrowsableCollection browsableCollection = new BrowsableCollection();
            browsableCollection.Add(rootBrowsable);

            OmsCommunicationObjectPickerContext ipContext = new OmsCommunicationObjectPickerContext()
            {
                RootObjectCollection = browsableCollection
            };
            ipContext.SetGenericBrowserListViewScopes(new string[] { "RootBrowsable", "AllChilds" });

            ipContext.EnableShowProperties = true;
            ipContext.TreeBrowsingContext = new BrowsingContext("Siemens.Simatic.HwConfiguration.XddBusinessLogic.OmsCommunicationCertificateBrowser", new string[] { "RootBrowsable" });

            // Overwrite the default columns defined by the Object Picker
            ipContext.NewOptions = new ObjectPickerNewOption(
                true, new CreateNewObjectInfo[] { GetNewObjectInfo() });

            ipContext.TreeOptions = ObjectPickerTreeOption.ExpandAll;
            // The name column is installed through the wrapper property that
            // OmsCommunicationObjectPickerContext adds.
            ipContext.CustomNameColumnInfo = new OmsCommunicationNameColumnInfo();

            return ipContext;
        }

        /// <summary>
        /// ExplicitCommandObject uses an as cast, so it is null when the module does not implement
        /// IBrowsable.
        /// </summary>
        private CreateNewObjectInfo GetNewObjectInfo()
        {
            var command = new CreateNewObjectInfo("Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Browsables.OmsCommunicationBrowsable",
                    new MultiLanguageString("Add New Certificate"),
                    "Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DialogController.AddNewOmsCertificate")
            {
                ExplicitCommandObject = m_CpuCommonModule as IBrowsable
            };

            NameObjectCollection args = new NameObjectCollection
            {
                { "CertificateUsage", "CertificateUsage_TLS_Server" }
            };

            // The stored delegate is the field's value at this moment, which is null if no
            // callback has been assigned.
            args.Add("InvokeAddNewCertificate", m_AddNewCertificateCallBack);
            command.AdditionalCommandArguments = args;
            command.ProvideCommandObject = true;
            return command;
        }
        #endregion
    }
}
