/*
 * Gives OMS+ based failsafe connection proxies shared helpers that read the CPU's object tree
 * through the ClientSession a derived class supplies. Block lookups resolve objects by id under
 * the session's proxy root and wrap the matching ones, via ProxysFactory and BlockFactory, into
 * IFOnlineBlock instances. Other helpers read a serial number, create a named safety object, and
 * collect web server users with their permission blobs. Most OMS results go to HandleOmsResult,
 * whose reaction to a failed Error is defined by the derived class. The web server reads instead
 * test Succeeded themselves and fall back to empty values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Tia.FBlock;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Model.OnlineBlock;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms.Blocks;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer
{
    /// <summary>
    /// Base class for failsafe connection access proxies using OMS+.
    /// </summary>    
    internal abstract class OmspConnectionBase : FConnectionAccessProxy, IOmspConnection
    {
        #region IOmspConnection Members

        public abstract IEnumerable<string> GetSerialNumbers();

        /// <summary>
        /// Used for all remote reads and object lookups here; GetSerialNumber allows it to be null
        /// or a zombie, but the other members dereference it directly.
        /// </summary>
        protected abstract ClientSession ClientSession { get; }

        public abstract bool TryGetFBaseId(out long fBaseId);

        /// <summary>
        /// Derived classes decide what a failed Error leads to; the action lets a caller pass
        /// cleanup for the failing call, and the single-argument overload passes a no-op.
        /// </summary>
        protected abstract void HandleOmsResult(Error omsResult, Action omsDispose);

        #endregion

        /// <summary>
        /// Used here only by GetWebServerObject.
        /// </summary>
        protected IOmsOnlineSource OmsOnlineSource { get; }

        protected OmspConnectionBase(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection,
            Func<IProgrammableDevice> onlineDevice,
            Func<IUnspecificCpu> offlineCpu,
            IProxysFactory proxysFactory,
            IBlockFactory blockFactory,
            Func<Automation.ObjectFrame.ICoreObject, IFailsafeReleaseManagementService> releaseManagementService,
            Func<Automation.ObjectFrame.ICoreObject, IConnectionService> connectionService,
            IOmsOnlineSource omsOnlineSource)
            : base(connection, onlineDevice, offlineCpu, proxysFactory, blockFactory, releaseManagementService, connectionService)
        {
            OmsOnlineSource = omsOnlineSource;
        }

        /// <summary>
        /// Maps each requested rid to its block. A value is null when the object is not of the
        /// failsafe block class or the lookup raised FOnlineOmsAccessException. A rid that appears
        /// twice in the input makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public IDictionary<uint, IFOnlineBlock> GetBlocksByRidForDownload(IEnumerable<uint> requiredRidsToUpdate)
        {
            IDictionary<uint, IFOnlineBlock> result = new Dictionary<uint, IFOnlineBlock>();
            // The properties are read once into locals and reused for every rid.
            var deviceConnection = Connection;
            var device = OnlineDevice;
            var proxysFactory = ProxysFactory;
            var blockFactory = BlockFactory;
            var proxyRoot = ClientSession.ProxyObjectRoot;
            foreach(var rid in requiredRidsToUpdate)
            {
                var fBlock = GetFOnlineBlockObjectFrom(blockFactory, proxysFactory, deviceConnection, device, proxyRoot, rid);
                result.Add(rid, fBlock);
            }
            return result;
        }

        /// <summary>
        /// Reads the serial number attribute of the object with the given rid remotely. When the
        /// session is missing, a zombie or has no proxy root, it returns an empty string without
        /// contacting the device.
        /// </summary>
        protected string GetSerialNumber(uint rId)
        {
            if (ClientSession == null || ClientSession.ObjectState == ObjectStateType.kZombie || ClientSession.IProxyObjectRoot == null)
            {
                return string.Empty;
            }

            const uint kSerialNumberAid = 3753;
            var serialNumberAid = new Aid(kSerialNumberAid);
            // This is only the initial buffer: GetValue takes it by ref, so the length checked
            // below is that of the array after the call.
            var serialNumberData = new byte[60];
            var serialNumberValue = new Value();
            var validIndex = -1;
            var rid = new Rid(rId);
            try
            {
                ClientSession.GetVariableRemote(rid, serialNumberAid, ref serialNumberValue,
                    ref validIndex);
                serialNumberValue.GetValue(ref serialNumberData);
            }
            finally
            {
                // Disposed in finally, so the Value is released even if the remote read throws.
                serialNumberValue.Dispose();
            }
            var serialNumber = string.Empty;
            // The 16 ASCII characters occupy bytes 28 to 43 (28 + 16 = 44), so at least 44 bytes
            // are required; a shorter buffer leaves the serial number empty.
            if (serialNumberData.Length > 43)
            {
                // Serial number is highest byte aligned
                // Extract ASCII serial number with 16 characters length from offset 28
                serialNumber = Encoding.ASCII.GetString(serialNumberData, 28, 16);
            }

            // Only this path normalizes; the early return above yields a plain empty string.
            return SerialNumberUtilities.Normalize(serialNumber);
        }

        /// <summary>
        /// Collects the wanted failsafe blocks below the folder object with id
        /// kFailsafePlcFolderId; the caller takes ownership of the returned blocks.
        /// </summary>
        protected IEnumerable<IFOnlineBlock> GetBlocksFrom(ProxyRoot proxyObjectRoot)
        {
            var blocks = new List<IFOnlineBlock>();
            var objects = new List<Automation.OMSPlus.Managed.Object>();

            const uint kFailsafePlcFolderId = 3;
            Automation.OMSPlus.Managed.Object cpuFolder = null;
            HandleOmsResult(proxyObjectRoot.GetObjectFromID(kFailsafePlcFolderId, ref cpuFolder));

            // adds blocks to blocklist
            var scanner = new Iterator();
            // Walks the tree from the folder; every visited object is stored first and wrapped
            // only after the scan ends.
            HandleOmsResult(scanner.InitTreeScanIterator(cpuFolder, false));
            while (scanner.CurrentObject != null)
            {
                objects.Add(scanner.CurrentObject);
                scanner.Next();
            }

            foreach (var proxyBlock in objects)
            {
                var fProxy = ProxysFactory.CreateFOnlineBlockAccessPlus(Connection, proxyBlock, OnlineDevice);
                var fBlock = BlockFactory.CreateFOnlineBlock(fProxy);

                // Filter for: FBKFC, FBKFCF
                if (fBlock.BlockType == BlockClass.KFbkfc_To || fBlock.BlockType == BlockClass.KFbkfcf_To || fBlock.BlockType == BlockClass.KFbkfcDb || fBlock.BlockType == BlockClass.KFbkfcfdb)
                {
                    blocks.Add(fBlock);
                }
                else
                {
                    ((IDisposable)fBlock).Dispose();
                }
            }

            return blocks;
        }

        /// <summary>
        /// Handles the result value from a oms function.
        /// </summary>
        /// <param name="omsResult">Oms function return object.</param>
        protected void HandleOmsResult(Error omsResult)
        {
            // There is nothing extra to release, so the cleanup action is empty.
            HandleOmsResult(omsResult, () => { });
        }

        /// <summary>
        /// Creates the safety object of the class below the session's proxy root, under the object id, and gives it the name.
        /// A failed creation goes to HandleOmsResult.
        /// </summary>
        protected void CreateSafetyObject(uint classRid, uint objectRid, string name)
        {
            Automation.OMSPlus.Managed.Object safetyObject = null;
            using (var composition = new Composition())
            {
                // The Composition serves only the create call and is disposed right after it.
                HandleOmsResult(ClientSession.ProxyObjectRoot.CreateChildObject(new Rid(classRid), ref safetyObject, composition, new ObjectPlacement(), new Rid(objectRid)));
            }

            // The name is set on the object that CreateChildObject returned by ref.
            safetyObject.Name = name;
        }

        /// <summary>
        /// Returns the name and permission blob of each direct child of the web server whose class
        /// is kUser. If the iterator cannot be initialized, the list is empty.
        /// </summary>
        protected IList<Tuple<string, byte[]>> GetWebServerUsers(Automation.OMSPlus.Managed.Object webServer)
        {
            IList<Tuple<string, byte[]>> users = new List<Tuple<string, byte[]>>();
            var iterator = new Iterator();
            var err = iterator.InitForEachChildIterator(webServer);
            if (err.Succeeded)
            {
                const uint kUser = 8079;
                while (iterator.CurrentObject != null)
                {
                    var object1 = iterator.CurrentObject;
                    if (object1.ClassObject.IsClass(kUser))
                    {
                        users.Add(GetWebServerUser(object1));
                    }
                    iterator.Next();
                }
            }

            return users;
        }

        /// <summary>
        /// Explores the object with id kWebServerId through OmsOnlineSource, with all attributes,
        /// and returns the object it filled in by ref.
        /// </summary>
        protected Automation.OMSPlus.Managed.Object GetWebServerObject(ClientSession clientSession, OnlineSource onlineSource)
        {
            const uint kWebServerId = 53;
            var webServer = new Automation.OMSPlus.Managed.Object();
            OmsOnlineSource.Explore(clientSession, kWebServerId, true, onlineSource, AttributesFilter.All, ref webServer);
            return webServer;
        }

        private Tuple<string, byte[]> GetWebServerUser(Automation.OMSPlus.Managed.Object webServerUser)
        {
            var fUserName = GetUserName(webServerUser);
            var fUserPermissions = GetUserPermissions(webServerUser);
            return Tuple.Create(fUserName, fUserPermissions);
        }

        private string GetUserName(Automation.OMSPlus.Managed.Object webServerUser)
        {
            const uint kUserName = 8082;
            var webServerUserName = new Aid(kUserName);
            var value = new Value();
            var err = webServerUser.GetVariable(webServerUserName, value);

            // A failed read leaves the name empty instead of throwing.
            var fUserName = string.Empty;
            if (err.Succeeded)
            {
                value.GetValue(ref fUserName);
            }

            return fUserName;
        }

        private byte[] GetUserPermissions(Automation.OMSPlus.Managed.Object webServerUser)
        {
            const uint kUserPermissions = 8083;
            var webServerUserPermissions = new Aid(kUserPermissions);
            return GetBlobValue(webServerUser, webServerUserPermissions);
        }

        private byte[] GetBlobValue(Automation.OMSPlus.Managed.Object omsPlusManagedObject, Aid aid)
        {
            var value = new Value();
            // Fallback for a failed read, so the result is an empty blob rather than null.
            var fValue = new byte[] { };
            var err = omsPlusManagedObject.GetVariable(aid, value);
            if (err.Succeeded)
            {
                value.GetValue(ref fValue);
            }
            return fValue;
        }

        /// <summary>
        /// Hilfsmethode zur Erstellung eines FOnlineBlockAccessPlus-Objektes für das gegebene resource Id (rid).
        /// </summary>
        private IFOnlineBlock GetFOnlineBlockObjectFrom(IBlockFactory blockFactory, IProxysFactory proxysFactory, IConnection connection, IProgrammableDevice onlineDevice,
            ProxyRoot proxyRoot, uint rid)
        {
            // Only objects of this class are wrapped; any other class yields null.
            const uint kFailsafeBlockClassId = 2538;
            IFOnlineBlock fb = null;
            try
            {
                Automation.OMSPlus.Managed.Object proxyBlock = null;
                HandleOmsResult(proxyRoot.GetObjectFromID(rid, ref proxyBlock));
                if (proxyBlock.ClassObject.IsClass(kFailsafeBlockClassId))
                {
                    var fProxy = proxysFactory.CreateFOnlineBlockAccessPlus(connection, proxyBlock, onlineDevice);
                    fb = blockFactory.CreateFOnlineBlock(fProxy);
                }
            }
            catch (FOnlineOmsAccessException)
            {
                //do nothing
            }

            return fb;
        }
    }
}
