/*
 * Reads the syslog settings of a connected device during an upload and hands them to the offline
 * CPU configuration. Init stores the command, connection, client session and device, and builds a
 * load type helper. Upload uses that helper to fetch a container object, reads its logging flag
 * and the connection struct of each child server, and builds a SysLogContainer with one
 * SysLogAsomServer per readable child. The filled container goes to a CPU element through an
 * "UploadSysLogData" method call, whose result becomes the upload result. Attach must run before
 * Upload and Dispose, because both use the facade it loads.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Upload
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Constant;
    using LoadTypeHelper;
    using Object = Siemens.Automation.OMSPlus.Managed.Object;
    using SysLogServer = DomainLogic.SysLogServer;

    internal class SysLogContainerUpload : IAttachable, IUpload
    {
        /// <summary>
        /// Set in Attach and used to create method data, find the CPU config object and clean up in
        /// Dispose.
        /// </summary>
        private IHwcnBasicsFacade m_HwcnBasicsFacade;
        private ICommand m_LoadCommand;
        private ILoadConnection m_LoadConnection;
        private ClientSession m_ClientSession;
        /// <summary>
        /// Device core object from the load data, used both for the redundancy check and to locate
        /// the CPU configuration.
        /// </summary>
        private ICoreObject m_Device;
        private ILoadTypeHelper loadTypeHelper;
        /// <summary>
        /// Assigned anew on every Upload that gets past the container and flag reads, and is the
        /// target of the method call.
        /// </summary>
        private IConfigObject m_CpuCommon;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext is not null)
            {
                // The facade is loaded by name and cast with as, so a loaded object of another
                // type leaves the field null while Attach still returns true.
                this.m_HwcnBasicsFacade = workingContext.DlcManager.Load(
                    "Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
                return true;
            }

            // A null context throws instead of returning false.
            throw new ArgumentNullException(nameof(workingContext));
        }

        void IAttachable.PostAttach()
        {
        }

        void IUpload.Init(
            int id,
            ICommand command,
            IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline,
            ILoadConnection loadConnection,
            IDomainServiceProcessState domainServiceProcessState,
            ILoadData loadData)
        {
            this.m_LoadCommand = command ?? throw new ArgumentNullException(nameof(command));
            this.m_LoadConnection = loadConnection ?? throw new ArgumentNullException(nameof(loadConnection));
            // Prefers the connection's own session and only otherwise takes the "ClientSession"
            // entry from the load data.
            this.m_ClientSession = loadConnection.ClientSession ??
                                   loadData.BusinessLogicData["ClientSession"] as ClientSession;
            // A null loadData throws here; otherwise a missing or mistyped "Device" entry leaves
            // the device null.
            this.m_Device = loadData is not null
                ? loadData.BusinessLogicData["Device"] as ICoreObject
                : throw new ArgumentNullException(nameof(loadData));
            // The helper receives the fields just validated, so Init must run before Upload.
            this.loadTypeHelper = new LoadTypeHelper(this.m_LoadConnection, this.m_LoadCommand, loadData);
        }

        void IUpload.Dispose()
        {
            // Cleans up facade objects first and then disposes the session taken in Init.
            this.m_HwcnBasicsFacade.RemoveDisposedObjects();
            this.m_ClientSession.Dispose();
        }

        bool IUpload.PostUploadAction(int id) => true;

        /// <summary>
        /// Size calculation is not offered, which matches CalculateTotalUploadSize returning 0.
        /// </summary>
        bool IUpload.CanCalculateTotalUploadSize(int id) => false;

        bool IUpload.Upload(int id)
        {
            // Only a count of exactly two skips the stage; a device with one or three such CPUs is
            // still uploaded.
            if (this.m_Device.GetRedundantCapableCpus().Count() == 2)
            {
                // redundant CPU systems skip the sys log upload stage
                return true;
            }

            // A connection the helper rejects fails the whole upload.
            if (!this.loadTypeHelper.IsValidConnection())
            {
                return false;
            }

            Object aUploadSysLogContainer = this.loadTypeHelper.GetContainer(
                147,
                "ASO_SYSLOG",
                "EsToAs_DynamicConfiguration.xml");

            // No container counts as success with nothing to upload, and the CPU configuration is
            // left untouched.
            if (aUploadSysLogContainer is null)
            {
                return true;
            }

            Value connectionConfigAttribute = new Value();
            Error connectionConfAttributeError = aUploadSysLogContainer.GetVariable(
                new Aid(8535),
                connectionConfigAttribute);

            // On a failed read both native wrappers are released before failing the upload.
            if (!connectionConfAttributeError.Succeeded)
            {
                aUploadSysLogContainer.Dispose();
                connectionConfigAttribute.Dispose();
                return false;
            }

            this.m_CpuCommon = this.GetCpuCommon();
            ISysLogContainer onlineSyslogContainer = new SysLogContainer();
            // A flag whose value cannot be converted reads as false, so logging is then reported
            // as disabled.
            onlineSyslogContainer.IsLoggingEnabled = OmsValueConvertToBool(connectionConfigAttribute);
            // The return value is not checked; the method either returns true or throws.
            this.GetSysLogServerItems(aUploadSysLogContainer, onlineSyslogContainer);
            IMethodData methodData = this.m_HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "UploadSysLogData";
            methodData.Arguments["UploadSysLogDataContainer"] = onlineSyslogContainer;
            // The method call's result is kept so the wrappers can be disposed before it is
            // returned.
            bool callMethodResult = this.m_CpuCommon.BaseActions.CallMethod(methodData);
            aUploadSysLogContainer.Dispose();
            connectionConfigAttribute.Dispose();
            return callMethodResult;
        }

        long IUpload.CalculateTotalUploadSize(int id) => 0;

        /// <summary>
        /// Walks the children whose names contain "SyslogServer", reads each child's connection
        /// struct and adds one server per child to the online container. A child whose attribute or
        /// struct cannot be read is skipped rather than failing the upload, and an address type
        /// that does not parse throws NotSupportedException.
        /// </summary>
        private bool GetSysLogServerItems(Object uploadSysLogContainer, ISysLogContainer onlineSyslogContainer)
        {
            if (uploadSysLogContainer is null)
            {
                throw new ArgumentNullException(nameof(uploadSysLogContainer));
            }

            List<Object> childObjects = this.GetChildObjects(uploadSysLogContainer);
            // A null list, which means the iterator failed, is treated as no servers.
            foreach (Object aChild in childObjects ?? new List<Object>())
            {
                Value connectionConfAttributeValue = new Value();
                Error getVariableError = aChild.GetVariable(
                    new Aid(8540),
                    connectionConfAttributeValue);
                if (!getVariableError.Succeeded)
                {
                    connectionConfAttributeValue.Dispose();
                    continue;
                }

                StructValue connectionConfStruct = new StructValue();
                Error getValueError = connectionConfAttributeValue.GetValue(ref connectionConfStruct);
                if (!getValueError.Succeeded)
                {
                    connectionConfStruct.Dispose();
                    connectionConfAttributeValue.Dispose();
                    continue;
                }

                ISysLogServer onlineSysLogServer = new SysLogServer();
                // The port is stored as a decimal string of the ushort member, so a missing member
                // gives "0".
                onlineSysLogServer.Port = this.GetInt16Values(
                    connectionConfStruct,
                    new Aid(8555)).ToString(CultureInfo.CurrentCulture);
                onlineSysLogServer.Address = this.GetStringValues(
                    connectionConfStruct,
                    new Aid(8553));
                // The numeric address type is formatted as text and then parsed into
                // SysLogAddressType; a missing member reads as 0.
                var isSuccess = Enum.TryParse(
                        this.GetInt16Values(
                            connectionConfStruct,
                            new Aid(8557)).ToString(CultureInfo.CurrentCulture),
                        out SysLogAddressType sysLogAddressType);
                if (!isSuccess)
                {
                    throw new NotSupportedException();
                }

                // The transport type is cast straight from the number without checking it against
                // the enum.
                TransportType transportType = (TransportType)this.GetInt16Values(
                    connectionConfStruct,
                    new Aid(8556));
                onlineSysLogServer.AddressType = sysLogAddressType;
                IServerInfo connectionServerInfo = new ServerInfo(onlineSysLogServer);
                ISysLogAsomServer onlineSyslogAsomServer = new SysLogAsomServer();
                uint[] trustedCertificateIdsValues = this.GetDynamicArrayValues(
                    connectionConfStruct);
                uint clientCertificateIdValue = this.GetClientCertificateValue(
                    connectionConfStruct,
                    new Aid(8528));
                connectionServerInfo.TrustedCertificateIds = trustedCertificateIdsValues;
                connectionServerInfo.ClientCertifcateId = clientCertificateIdValue;
                connectionServerInfo.TransportType = transportType;
                // The auto-accept flag belongs to the container, so each UDP or TLS server
                // overwrites it and the last such child decides the value.
                if (transportType == TransportType.UDP)
                {
                    connectionServerInfo.UiTransportType = SysLogTransportProtocolTypes.UDP;
                    onlineSyslogContainer.IsSysLogAutoAcceptEnabled = false;
                }

                // Example: trusted ids [3, 7] with client certificate 0 give
                // TLSOnlyServerAuthentication and auto-accept false, while no trusted ids with
                // client certificate 5 give TLSServerAndClientAuthentication and auto-accept true.
                if (transportType == TransportType.TLS_V1_3)
                {
                    connectionServerInfo.UiTransportType = clientCertificateIdValue != 0
                        ? SysLogTransportProtocolTypes.TLSServerAndClientAuthentication
                        : SysLogTransportProtocolTypes.TLSOnlyServerAuthentication;
                    onlineSyslogContainer.IsSysLogAutoAcceptEnabled = trustedCertificateIdsValues.Length == 0;
                }

                // Each ASOM server holds exactly one server info built from this child.
                onlineSyslogAsomServer.AddConnectionServerInfo(connectionServerInfo);
                onlineSyslogContainer.AddSysLogServer(onlineSyslogAsomServer);
                connectionConfStruct.Dispose();
                connectionConfAttributeValue.Dispose();
            }

            return true;
        }

        /// <summary>
        /// gets the octet string type value
        /// </summary>
        /// <param name="connectionConfStruct">connection configuration struct</param>
        /// <param name="aid">attribute id of the octet string</param>
        /// <returns>UTF-8 decoded string, empty if the value cannot be read</returns>
        private string GetStringValues(StructValue connectionConfStruct, Aid aid)
        {
            byte[] aStringValue = null;
            Value aConfAttribute = this.GetStructValue(aid, connectionConfStruct);
            if (aConfAttribute is null)
            {
                return string.Empty;
            }

            // GetValue fills the byte array with the octet string's contents.
            Error getValueError = aConfAttribute.GetValue(ref aStringValue);
            if (!getValueError.Succeeded)
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(aStringValue);
        }

        /// <summary>
        /// Reads the trusted certificate id array element by element. Any failed element read
        /// discards the ids already gathered and returns an empty array, the same result as a
        /// missing member, so an empty result means "none" or "unreadable". That matters at the TLS
        /// branch, where an empty array turns auto-accept on.
        /// </summary>
        private uint[] GetDynamicArrayValues(StructValue connectionConfStruct)
        {
            Value certIdConfAttribute = this.GetStructValue(
                new Aid(8529),
                connectionConfStruct);
            if (certIdConfAttribute is null)
            {
                return Array.Empty<uint>();
            }

            // Example: an element count of 3 reads indexes 0, 1 and 2 in order, and a count of 0
            // gives an empty array.
            uint elementCount = certIdConfAttribute.ElementCount;
            List<uint> certIdValues = new();
            for (uint index = 0; index < elementCount; index++)
            {
                Value aSubAttribute = new Value();
                Error getArrayStructSubElementError = certIdConfAttribute.GetValue(index, ref aSubAttribute);
                if (!getArrayStructSubElementError.Succeeded)
                {
                    return Array.Empty<uint>();
                }

                uint aCertId = default;
                Error getValueError = aSubAttribute.GetValue(ref aCertId);
                if (!getValueError.Succeeded)
                {
                    return Array.Empty<uint>();
                }

                certIdValues.Add(aCertId);
            }

            return certIdValues?.ToArray();
        }

        /// <summary>
        /// Returns 0 for both a missing member and a failed read, so callers cannot tell them apart
        /// from a stored 0.
        /// </summary>
        private ushort GetInt16Values(StructValue connectionConfStruct, Aid aid)
        {
            ushort aSyslogValues = default;
            Value aSyslogTransportTypeConfAttribute = this.GetStructValue(aid, connectionConfStruct);
            if (aSyslogTransportTypeConfAttribute is null)
            {
                return default;
            }

            Error getValueError = aSyslogTransportTypeConfAttribute.GetValue(ref aSyslogValues);
            if (!getValueError.Succeeded)
            {
                return default;
            }

            return aSyslogValues;
        }

        /// <summary>
        /// A missing or unreadable client certificate id returns 0, which the TLS branch treats as
        /// no client certificate.
        /// </summary>
        private uint GetClientCertificateValue(StructValue connectionConfStruct, Aid aid)
        {
            uint aSyslogClientCertificateValue = default;
            Value aSyslogClientCertificateConfAttribute = this.GetStructValue(aid, connectionConfStruct);
            if (aSyslogClientCertificateConfAttribute is null)
            {
                return default;
            }

            Error getValueError = aSyslogClientCertificateConfAttribute.GetValue(ref aSyslogClientCertificateValue);
            if (!getValueError.Succeeded)
            {
                return default;
            }

            return aSyslogClientCertificateValue;
        }

        /// <summary>
        /// gets the member value of the connection configuration struct
        /// </summary>
        /// <param name="connectionConfAttributeAid">attribute id of the member</param>
        /// <param name="connectionConfStruct">connection configuration struct</param>
        /// <returns>member value, null if it cannot be read</returns>
        private Value GetStructValue(Aid connectionConfAttributeAid, StructValue connectionConfStruct)
        {
            Value aConnectionConfAttribute = new Value();
            // A path of one id selects a direct member of the struct rather than a nested one.
            uint[] connectionConfAttributeAids =
            {
                connectionConfAttributeAid.AID
            };
            Error getValueError1 = connectionConfStruct.GetValue(
                connectionConfAttributeAids,
                ref aConnectionConfAttribute);
            if (!getValueError1.Succeeded)
            {
                // Returns null on failure, which every caller checks before reading the value.
                return default;
            }

            return aConnectionConfAttribute;
        }

        /// <summary>
        /// Gets the child Objects
        /// </summary>
        /// <param name="parent">parent object reference</param>
        /// <returns>child object list</returns>
        private List<Object> GetChildObjects(IObject parent)
        {
            // The iterator visits only the direct children of the parent.
            Iterator foreachchileIterator = new Iterator();
            Error aError = foreachchileIterator.InitForEachChildIterator(parent);
            // Failure returns null rather than an empty list; the caller maps null to no children.
            if (aError.Failed)
            {
                foreachchileIterator.Dispose();
                return null;
            }

            List<Object> childObjects = new List<Object>();
            // The loop ends when the iterator has no current object after Next.
            while (foreachchileIterator.CurrentObject is not null)
            {
                Object child = foreachchileIterator.CurrentObject;
                // string.Contains is an ordinal, case-sensitive match, so "SyslogServer_1" is kept
                // while "SysLogServer_1" is not.
                if (child.Name.Contains("SyslogServer"))
                {
                    childObjects.Add(child);
                }

                foreachchileIterator.Next();
            }

            foreachchileIterator.Dispose();
            return childObjects;
        }

        private IConfigObject GetCpuCommon()
        {
            // Takes the first CPU of the device's configuration object and returns its element at
            // position number 5.
            return this
                .m_HwcnBasicsFacade.GetConfigObject(this.m_Device).GetCpus()[0]
                .GetElementByPositionNumber(5);
        }

        /// <summary>
        /// Returns false both for a stored false and when the value cannot be read as a bool.
        /// </summary>
        private static bool OmsValueConvertToBool(Value omsValue)
        {
            bool value = false;
            Error omsError = omsValue.GetValue(ref value);
            if (omsError.Failed)
            {
                return false;
            }

            return value;
        }
    }
}
