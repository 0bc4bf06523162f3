/*
 * Keeps the certificate folder list of one module service in the module itself. Read calls the
 * getter method and deserializes the returned blob. Create, Update and Delete each read the whole
 * list, change one folder, and write the whole list back through the setter method, so every
 * operation works on fresh data and replaces the stored list. Folders are matched by GUID, not by
 * id. A missing blob or a refused change leads to null or false, and nothing is written in that
 * case.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Utilities
{
    /// <summary>
    /// Reads and writes the dynamic certificate folders of one service of a module: the module's
    /// generic getter method returns the stored configuration (a blob the serializer reads), the
    /// setter method takes it back (argument "DynamicConfiguration"). A service names its two methods.
    /// </summary>
    internal abstract class BaseDynamicCertificateHandler : IDynamicCertificateClientHandler
    {
        /// <summary>
        /// Name of the argument under which the serialized list is passed to the setter method.
        /// </summary>
        private const string c_ConfigurationArgument = "DynamicConfiguration";

        private readonly IDynamicClientsSerializer m_Serializer;

        private readonly IConfigBase m_ConfigObject;

        /// <summary>
        /// Both dependencies are required. A null argument throws at construction, so later calls
        /// can use them without checks.
        /// </summary>
        protected BaseDynamicCertificateHandler(IDynamicClientsSerializer serializer, IConfigBase configObject)
        {
            m_Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            m_ConfigObject = configObject ?? throw new ArgumentNullException(nameof(configObject));
        }

        /// <summary>The generic method of the module that returns the stored configuration.</summary>
        protected abstract string DynamicConfigurationGetterMethod { get; }

        /// <summary>The generic method of the module that stores the configuration.</summary>
        protected abstract string DynamicConfigurationSetterMethod { get; }

        public IDynamicCertificateFolder Create(uint id, string folderName)
        {
            IDynamicCertificateAddOns addOns = Read();
            if (addOns == null)
            {
                return null;
            }
            IDynamicCertificateFolder folder = new DynamicCertificateFolder(id, folderName);
            folder.Id = id;
            folder.CertificateFolderName = folderName;
            // A fresh GUID gives the folder its identity, so Update and Delete can find it even
            // when ids or names repeat.
            folder.FolderGuid = Guid.NewGuid();
            // The && short-circuits, so a folder the add-ons refuse is never written. For example,
            // with id 3 and name "OpcUaClient_3", the folder is returned only if both the add and
            // the write succeed.
            return addOns.AddNewAddonData(folder) && Write(addOns) ? folder : null;
        }

        public IDynamicCertificateAddOns Read()
        {
            var methodData = m_ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = DynamicConfigurationGetterMethod;
            m_ConfigObject.BaseActions.CallMethod(methodData);
            // Anything other than a CoreBlob, including null, yields null, and callers treat that
            // as "cannot edit".
            CoreBlob blob = methodData.ReturnValue as CoreBlob;
            return blob == null ? null : m_Serializer.Deserialize(blob);
        }

        public bool Update(Guid guid, uint id, string folderName)
        {
            IDynamicCertificateAddOns addOns = Read();
            // The first folder with the GUID is changed, whether or not the id or name is new.
            IDynamicCertificateFolder folder = addOns?.DynamicCertificateAddOn.FirstOrDefault(item => item.FolderGuid == guid);
            if (folder == null)
            {
                return false;
            }
            folder.Id = id;
            folder.CertificateFolderName = folderName;
            return addOns.UpdateAddOnData(folder) && Write(addOns);
        }

        public bool Delete(Guid guid)
        {
            IDynamicCertificateAddOns addOns = Read();
            IDynamicCertificateFolder folder = addOns?.DynamicCertificateAddOn.FirstOrDefault(item => item.FolderGuid == guid);
            // A missing list, an unknown GUID or a refused removal returns false before anything
            // is written.
            return folder != null && addOns.RemoveAddOnData(folder) && Write(addOns);
        }

        /// <summary>
        /// Replaces the whole stored list with the given one. A null list writes nothing.
        /// </summary>
        public bool UploadClientConfiguration(IDynamicCertificateAddOns addOns)
    {
        return addOns != null && Write(addOns);
    }

    private bool Write(IDynamicCertificateAddOns addOns)
        {
            var methodData = m_ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = DynamicConfigurationSetterMethod;
            methodData.Arguments.Add(c_ConfigurationArgument, m_Serializer.Serialize(addOns));
            m_ConfigObject.BaseActions.CallMethod(methodData);
            // A method that returns no bool counts as stored. A returned bool decides the result,
            // so null gives true, true gives true and false gives false.
            return !(methodData.ReturnValue is bool stored) || stored;
        }
    }
}
