/*
 * Runs an upload step that reads dynamic certificate folder settings from a device connection and
 * hands them to the device's first CPU configuration object. Attach fetches the basics facade, and
 * Init stores the command, connection, load data and device, so both must run before Upload.
 * Upload succeeds without work when the feature flag is off or no container exists, fails on an
 * invalid connection or a failed object lookup, and otherwise builds a DynamicCertificateAddOns
 * collection from the child folders and passes it on through a named method call. Dispose releases
 * the addon object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.LoadTypeHelper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Features;

using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Upload
{
    internal class DynamicCertificateConfigurationUpload : IAttachable, IUpload
    {
        #region private members
        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        private Object m_DynCertAddon;
        private ICommand m_LoadCommand;
        private ILoadConnection m_LoadConnection;
        private ILoadTypeHelper loadTypeHelper;
        private ICoreObject m_Device;

        #endregion

        #region IAttachable Members

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext != null)
            {
                // The facade is used later by Dispose, CreateMethodData and GetCpuCommon; the as
                // cast leaves the field null when the loaded object is not an IHwcnBasicsFacade.
                this.m_HwcnBasicsFacade = workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
                return true;
            }
            else
            {
                throw new ArgumentNullException("workingContext");
            }
        }

        void IAttachable.PostAttach()
        {
            
        }
        #endregion

        #region IUpload Members

        long IUpload.CalculateTotalUploadSize(int id)
        {
            return 0;
        }

        bool IUpload.CanCalculateTotalUploadSize(int id)
        {
            // Size calculation is reported as unsupported, which matches CalculateTotalUploadSize
            // returning 0.
            return false;
        }

        void IUpload.Dispose()
        {
            if (this.m_HwcnBasicsFacade != null)
            {
                this.m_HwcnBasicsFacade.RemoveDisposedObjects();
            }

            if (this.m_DynCertAddon != null)
                this.m_DynCertAddon.Dispose();
        }

        void IUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
        {
            // Allocated here as the target that GetObjectFromID fills through its ref argument;
            // Dispose releases it.
            this.m_DynCertAddon = new Object();
            this.m_LoadCommand = command ?? throw new ArgumentNullException("command");
            this.m_LoadConnection = loadConnection ?? throw new ArgumentNullException("loadConnection");
            this.loadTypeHelper = new LoadTypeHelper.LoadTypeHelper(this.m_LoadConnection, this.m_LoadCommand, loadData);
            // BusinessLogicData must be a Dictionary<string, object> holding a "Device" key: any
            // other type throws InvalidCastException, a missing key throws KeyNotFoundException,
            // and a non-ICoreObject value leaves m_Device null.
            this.m_Device = loadData !=null?((Dictionary<string, object>)loadData.BusinessLogicData)["Device"] as ICoreObject:throw new ArgumentNullException("loadData");
        }

        bool IUpload.PostUploadAction(int id)
        {
            return true;
        }

        bool IUpload.Upload(int id)
        {
            // With the feature off, the step reports success so the rest of the upload continues.
            if (!FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport"))
            {
                return true;
            }

            IDynamicCertificateAddOns dynamicCertificateAddOns = new DynamicCertificateAddOns();
            if (!this.loadTypeHelper.IsValidConnection())
            {
                return false;
            }

            // A null container means the device has no dynamic certificate data, which counts as
            // success rather than failure.
            Object dynCertContainerObject = this.loadTypeHelper.GetContainer(22u, "ASO_DYNCERT", "EsToAs_DynamicConfiguration.xml");
            if (dynCertContainerObject == null)
            {
                return true;
            }

            Error error = dynCertContainerObject.GetObjectFromID(44u, ref this.m_DynCertAddon);

            if (error.Failed)
            {
                // On failure both the addon object and the container are released before reporting
                // failure.
                this.m_DynCertAddon.Dispose();
                dynCertContainerObject.Dispose();
                return false;
            }

            // A null list means only that the iterator could not start; an empty list still goes
            // on to the CPU call with no folders.
            List<Object> folderObjects = this.GetChildObjects(this.m_DynCertAddon);
            if (folderObjects == null)
            {
                dynCertContainerObject.Dispose();
                return false;
            }

            foreach (var folderObject in folderObjects)
            {
                // One Value is reused for all six reads; each GetVariable overwrites it before the
                // matching conversion.
                Value loadValue = new Value();
                folderObject.GetVariable(new Aid(8627u), (IValue)loadValue);
                // The integer is cast to the enum without a range check, so an unknown number
                // becomes an undefined enum value, not an error.
                DynamicCertificateServiceType omsServiceType = (DynamicCertificateServiceType)ConvertOmsValueToInt(loadValue);

                folderObject.GetVariable(new Aid(8619u), (IValue)loadValue);
                uint folderGuidId = ConvertOmsValueToUint(loadValue);

                folderObject.GetVariable(new Aid(8626u), (IValue)loadValue);
                uint pkiPathId = ConvertOmsValueToUint(loadValue);

                folderObject.GetVariable(new Aid(8623u), (IValue)loadValue);
                ushort defaultKeySize = ConvertOmsValueToUShort(loadValue);

                folderObject.GetVariable(new Aid(8622u), (IValue)loadValue);
                As_CertificateType defaultCertificateType = (As_CertificateType)ConvertOmsValueToInt(loadValue);

                folderObject.GetVariable(new Aid(8625u), (IValue)loadValue);
                string folderName = GetStringValues(loadValue);

                IDynamicCertificateFolder addonFolder = new DynamicCertificateFolder(folderGuidId, folderName);
                addonFolder.ServiceType = omsServiceType;
                addonFolder.DefaultCertificateType = defaultCertificateType;
                // The key size is read as ushort and widened to int, so for example 2048 stays
                // 2048.
                addonFolder.DefaultKeySize = (int)defaultKeySize;
                addonFolder.PkiPathID = (int)pkiPathId;

                dynamicCertificateAddOns.AddNewAddonData(addonFolder);
            }

            // The container is released before the CPU call, since every folder value has already
            // been copied into plain folder objects.
            dynCertContainerObject.Dispose();

            IConfigObject cpuDevice = this.GetCpuCommon();
            IMethodData methodData = this.m_HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "UploadDynamicCertificatesAddOn";
            methodData.Arguments["UploadData"] = dynamicCertificateAddOns;
            // The result of CallMethod becomes the result of the whole upload step.
            return cpuDevice.BaseActions.CallMethod(methodData);
            
        }
        #endregion
        private IConfigObject GetCpuCommon()
        {
            IConfigObject rootConfigObject = this.m_HwcnBasicsFacade.GetConfigObject(this.m_Device);
            IBaseConfigObjectCollection cpuCollection = NavigationUtilities.GetCpus(rootConfigObject);
            // Only the first CPU returned by GetCpus receives the data.
            return cpuCollection[0];
        }
        private List<Object> GetChildObjects(Object parent)
        {
            Iterator childIterator = new Iterator();
            Error initChildIteratorStatus = childIterator.InitForEachChildIterator(parent);

            if (initChildIteratorStatus.Failed)
            {
                childIterator.Dispose();
                return null;
            }

            List<Object> childObjectsList = new List<Object>();
            while (childIterator.CurrentObject != null)
            {
                Object loadObject = childIterator.CurrentObject;
                // Only children whose name contains "DynCertFolder" are kept; the others are
                // walked past and skipped.
                if (loadObject.Name.Contains("DynCertFolder"))
                {
                    childObjectsList.Add(loadObject);
                }

                childIterator.Next();
            }

            childIterator.Dispose();
            return childObjectsList;
        }
        private string GetStringValues(Value folderName)
        {
            byte[] certFolderName = null;
            // Same decoding as the online reader: raw bytes as UTF-8, with an empty string when
            // the read fails.
            if (!folderName.GetValue(ref certFolderName).Succeeded)
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(certFolderName);
        }
        private uint ConvertOmsValueToUint(Value omsValue)
        {
            // The conversion helpers start at zero and return it when GetValue writes nothing.
            uint value = 0;
            omsValue.GetValue(ref value);
            return value;
        }

        private ushort ConvertOmsValueToUShort(Value omsValue)
        {
            ushort value = 0;
            omsValue.GetValue(ref value);
            return value;
        }

        private int ConvertOmsValueToInt(Value omsValue)
        {
            int value = 0;
            omsValue.GetValue(ref value);
            return value;
        }
        
    }
}
