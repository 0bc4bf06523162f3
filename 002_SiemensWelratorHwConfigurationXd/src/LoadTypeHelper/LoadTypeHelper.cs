/*
 * Resolves a container object from whichever target the load connection offers. An online target
 * is explored directly, and a card reader slot is read from the session's proxy root. An offline
 * target first has a stored configuration loaded, either from a file under the command's
 * MainUploadDataPath argument or from the binary data of a matching loadable hardware
 * configuration, and the container is then looked up inside it. Each path hands the caller a
 * freshly created object or null, and disposes intermediate objects along the way. All session
 * work goes through the client session chosen in the constructor.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using System;
using System.IO;
using Siemens.Automation.ObjectFrame.Models;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.LoadTypeHelper
{
    /// <summary>
    /// This class provides utility functions to retrieve information about different configuration on an online target or a file system 
    /// (/Should be used for loading BRIVOBEX-code or creating configuration from file/).
    /// </summary>
    internal class LoadTypeHelper : ILoadTypeHelper
    {
        public LoadTypeHelper(ILoadConnection loadConnection,
            ICommand command,
            ILoadData loadData)
        {
            this.m_LoadConnection = loadConnection;//Liefert die Verbindung zu einem Zielgerät.
            this.m_LoadCommand = command;
            // The session comes from the connection when it has one; otherwise it falls back to
            // the ClientSession entry of the load data, and the 'as' cast yields null when that
            // entry is not a ClientSession.
            this.m_ClientSession = loadConnection.ClientSession ?? 
                                                  loadData.BusinessLogicData["ClientSession"] as Siemens.Automation.OMSPlus.Managed.ClientSession;
        }
        /// <summary>
        /// True when at least one of the three targets that GetContainer can handle is set; when
        /// this is false, GetContainer returns null.
        /// </summary>
        bool ILoadTypeHelper.IsValidConnection()
        {
            return (null != this.m_LoadConnection.OnlineTarget
                    || null != this.m_LoadConnection.OfflineTarget
                    || null != this.m_LoadConnection.CardReaderSlot);
        }
        /// <summary>
        /// Checks the targets in a fixed order, so when several are set the online target wins over
        /// the card reader slot, which wins over the offline target. loadType and fileName only
        /// matter on the offline path. Null means no target was set or the chosen path failed; a
        /// returned object belongs to the caller, who must dispose it.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Object ILoadTypeHelper.GetContainer(uint containerID, string loadType, string fileName)
        {
            if (null != m_LoadConnection.OnlineTarget)
            {
                return this.ExploreOnlineTarget(containerID);
            }
            else if (null != m_LoadConnection.CardReaderSlot)
            {   // Note that the container ID SHOULD be set to the node which should be explored!
                return this.ExploreCardReaderSlot(containerID);
            }
            else if (null != m_LoadConnection.OfflineTarget)
            {
                return this.ExploreOffline(containerID, loadType, fileName);
            }
            return null;
        }
        /// <summary>
        /// Fetches object 1 from the session's proxy root, and on error code -12 tries to create it
        /// as a child object. On any remaining failure it disposes the placeholder object and
        /// returns null. ExploreOffline uses the result as the object that configurations are
        /// loaded into.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Object RetrieveUploadASRoot()
        {
            Siemens.Automation.OMSPlus.Managed.Object uploadsRoot = new Siemens.Automation.OMSPlus.Managed.Object();
            //Gespeicherte Konfiguration holen.
            Siemens.Automation.OMSPlus.Managed.Error err = this.m_ClientSession.ProxyObjectRoot.GetObjectFromID(1u, ref uploadsRoot);
            //Wenn die gespeicherte Konfiguration neu angelegt werden müsste => Anlegen.
            if (err.Failed)
            {
                if (err.Code == -12)
                {
                    // The uploads node does not exist => create it
                    Siemens.Automation.OMSPlus.Managed.Composition composition = new Siemens.Automation.OMSPlus.Managed.Composition();
                    Siemens.Automation.OMSPlus.Managed.ObjectPlacement placement = new Siemens.Automation.OMSPlus.Managed.ObjectPlacement();
                    placement.NewPosition = Siemens.Automation.OMSPlus.Managed.PlacementHint.DontCare;

                    err = this.m_ClientSession.ProxyObjectRoot.CreateChildObject(new Siemens.Automation.OMSPlus.Managed.Rid(2478u), ref uploadsRoot, composition,
                        placement, new Siemens.Automation.OMSPlus.Managed.Rid(1u));

                    // The composition is only needed for the create call, so it is released right
                    // after it, whether or not creation succeeded.
                    composition.Dispose();
                }
            }//if (err.Failed)

            // The uploads node creation is failed => return with error 
            if (err.Failed)
            {
                uploadsRoot.Dispose();
                return null;                  
            }

            // The uploads node  exist and it is valid
            return uploadsRoot;
        }
        /// <summary>
        /// Explores the given rid through the client session into a new object; the value written
        /// to nOutParam is not used. On failure the object is disposed and null is returned.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Object ExploreOnlineTarget(uint containerID)
        {
            Siemens.Automation.OMSPlus.Managed.Object onlineRootObject = new Siemens.Automation.OMSPlus.Managed.Object();
            int nOutParam = -1;
            //Holt die online Repräsentation des Ziels.
            Siemens.Automation.OMSPlus.Managed.Error err = m_ClientSession.Explore(new Siemens.Automation.OMSPlus.Managed.Rid(containerID), true, onlineRootObject, ref nOutParam);

            if (err.Failed)
            {
                onlineRootObject.Dispose();
                return null;
            }
            return onlineRootObject;
        }
        private Siemens.Automation.OMSPlus.Managed.Object ExploreOffline(uint containerID, string loadType, string fileName)
        {
            Siemens.Automation.OMSPlus.Managed.Object root = RetrieveUploadASRoot();
            if (null == root) return null;

            // If MainUploadDataPath argument is set, the location file MUST be read from that location
            string uploadPath = m_LoadCommand.Arguments["MainUploadDataPath"] as string;
            // uploadPath comes from an 'as string' cast, so an argument value that is null or not
            // a string sends the load through the offline target's stored configuration instead of
            // a file.
            Siemens.Automation.OMSPlus.Managed.Object uploadConfiguration = (null != uploadPath) ? 
                GetConfigurationFromDataPath(uploadPath, root, fileName) :
                GetConfigurationFromOfflineTarget(containerID, root, loadType);

            if (null == uploadConfiguration)
            {
                root.Dispose();
                return null;
            }

            Siemens.Automation.OMSPlus.Managed.Object container = new Siemens.Automation.OMSPlus.Managed.Object();
            Siemens.Automation.OMSPlus.Managed.Error err = uploadConfiguration.GetObjectFromID(containerID, ref container);

            // Only the looked-up container goes back to the caller, so the loaded configuration
            // and the root are disposed here on both success and failure.
            uploadConfiguration.Dispose();
            root.Dispose();

            if (!err.Succeeded)
            {
                container.Dispose();
                return null;
            }
            return container;
        }

        /// <summary>
        /// Reads object 1 from the proxy root and returns its child with the given rid. The finally
        /// block disposes the root on every exit; the container is disposed on failure and
        /// otherwise handed to the caller.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Object ExploreCardReaderSlot(uint rid)
        {
            Siemens.Automation.OMSPlus.Managed.Object root = new Siemens.Automation.OMSPlus.Managed.Object();
            Siemens.Automation.OMSPlus.Managed.Object container = new Siemens.Automation.OMSPlus.Managed.Object();

            try
            {
                Siemens.Automation.OMSPlus.Managed.Error err = this.m_ClientSession.ProxyObjectRoot.GetObjectFromID(
                    1u, ref root);
                if (err.Failed)
                {
                    container.Dispose();
                    return null;
                }
                //Holt das deserialisierte root-Objekt
                if (!root.GetObjectFromID(rid, ref container).Succeeded)
                {
                    if (null != container)
                        container.Dispose();
                    return null;
                }
            }
            finally
            {
                if (null != root)
                    root.Dispose();
            }
            // Caller is OWNER of container object!
            return container;
        }

        
        /// <summary>
        /// Joins fileName onto the data path (for example, dir and cfg.bin give dir\cfg.bin) and
        /// loads that file through the root with generic storage flags. If fileName is itself
        /// rooted, Path.Combine returns it alone.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Object GetConfigurationFromDataPath(string path, Siemens.Automation.OMSPlus.Managed.Object root, string fileName)
        {
            path = System.IO.Path.Combine(path, fileName);
            Siemens.Automation.OMSPlus.Managed.Object configuration;
            Siemens.Automation.OMSPlus.Managed.Error loadError = root.LoadFromFile(path, out configuration, StorageReadFlags.StorageGeneric);
            if (!loadError.Succeeded)
            {
                if (null != configuration)
                    configuration.Dispose();
                return null;
            }
            // Caller is OWNER of configuration object!
            return configuration;
        }
        /// <summary>
        /// Opens the blob read-only in the default blob mode and loads the configuration from that
        /// stream into root. Unlike the file path, this load also passes StorageAddTrailing. The
        /// using block closes the stream as soon as LoadFromStream returns, on success and failure
        /// alike.
        /// </summary>
        private static Error LoadFromBlob(Siemens.Automation.OMSPlus.Managed.Object root, CoreBlob blob, out Siemens.Automation.OMSPlus.Managed.Object configuration)
        {
            using (Stream coreObjStream = blob.GetStream(default(Siemens.Automation.ObjectFrame.BlobMode), FileAccess.Read))
            {
                return root.LoadFromStream(coreObjStream, out configuration, StorageReadFlags.StorageAddTrailing | StorageReadFlags.StorageGeneric);
            }
        }
        /// <summary>
        /// Finds the loadable hardware configuration for the container ID and load type, takes its
        /// S7 attribute set and loads that set's binary data through the root. A missing object, a
        /// missing attribute set or a failed load each yield null, and any partly loaded
        /// configuration is disposed.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Object GetConfigurationFromOfflineTarget(uint containerID, Siemens.Automation.OMSPlus.Managed.Object root, string loadType)
        {
            ICoreObject coreObject = GetLoadableHWConfiguration(containerID, loadType);
            if (null == coreObject) return null;

            ILoadableObjectS7 offlineConfiguration = coreObject.GetAttributeSet(typeof(ILoadableObjectS7), false) as ILoadableObjectS7;
            if (null == offlineConfiguration) return null;

            Siemens.Automation.OMSPlus.Managed.Object configuration;
            Siemens.Automation.OMSPlus.Managed.Error loadError = LoadFromBlob(root, offlineConfiguration.BinaryData, out configuration);
            if (! loadError.Succeeded)
            {
                if (null != configuration)
                    configuration.Dispose();
                return null;
            }
            // Caller is OWNER of configuration object!
            return configuration;
        }

        /// <summary>
        /// Asks the offline target for its linked loadable hardware configurations, including all
        /// config objects and load-matrix coherence data; a null or empty collection gives null.
        /// The collection is disposed when the search ends, while the picked object itself is
        /// returned. The container ID passed in as blockType is what gets compared against each
        /// entry's block type.
        /// </summary>
        private ICoreObject GetLoadableHWConfiguration(uint blockType, string loadType)
        {
            using (ICoreObjectCollection coreObjectCollection = this.m_LoadConnection.OfflineTarget.GetLinkedObjects(
                TargetData.LoadableHWConfiguration, GetLinkedObjectsFlags.IncludeAllConfigObjects | GetLinkedObjectsFlags.LoadmatrixCoherenceConfigurationData))
            {
                if (null != coreObjectCollection && coreObjectCollection.Count > 0)
                {
                    return GetCoreObjectFromCollection(blockType, loadType, coreObjectCollection);                    
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first entry that is not deleted, whose load type equals loadType ignoring
        /// case, and whose S7 block type equals the given value; for example, loadType "hw" matches
        /// an entry of type "HW". Entries are scanned in collection order, so the earliest match
        /// wins, and no match gives null.
        /// </summary>
        private ICoreObject GetCoreObjectFromCollection(uint blockType, string loadType, ICoreObjectCollection uploadHwConfigurationObjects)
        {
            foreach (ICoreObject uploadHwConfig in uploadHwConfigurationObjects)
            {
                if (uploadHwConfig.IsDeleted) continue;

                ILoadableObject loadableObject = (ILoadableObject)uploadHwConfig.GetAttributeSet(typeof(ILoadableObject));
                if (!loadType.Equals(loadableObject.LoadType, System.StringComparison.OrdinalIgnoreCase)) continue;

                ILoadableObjectS7 loadableObjectS7 = (ILoadableObjectS7)uploadHwConfig.GetAttributeSet(typeof(ILoadableObjectS7));
                if (null != loadableObjectS7 && loadableObjectS7.BlockType == blockType)
                {
                    return uploadHwConfig;
                }
            }
            return null;
        }


        /// <summary>
        /// The connection decides which explore path GetContainer takes and supplies the offline
        /// target.
        /// </summary>
        private readonly ILoadConnection m_LoadConnection;
        /// <summary>
        /// Only its MainUploadDataPath argument is read, in ExploreOffline.
        /// </summary>
        private readonly ICommand m_LoadCommand; 
        /// <summary>
        /// Used for every explore and lookup; it is null when neither the connection nor the load
        /// data supplied a ClientSession.
        /// </summary>
        private readonly Siemens.Automation.OMSPlus.Managed.ClientSession m_ClientSession;
    }
}
