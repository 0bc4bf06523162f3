using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.TransformTables;

using SPLDataAccess = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using IInitializationData = Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData;
using IPlusLoadContext = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext;
using ClientSession = Siemens.Automation.OMSPlus.Managed.ClientSession;
using Constants = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Constants;

using Error = Siemens.Automation.OMSPlus.Managed.Error;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator
{
    /// <summary>
    /// This class provides the basic transformation code. Version-depending Transformer
    /// might inherit from this class to flexibly adjust to new object model patterns.
    /// </summary>
    internal class PlusUploadAbstractTransformator : IPlusTransformatorPrivate
    {
        /// <summary>
        /// OMS+ Out-Proc client session from PIA
        /// </summary>
        protected ClientSession m_ClientSession = null;

        /// <summary>
        /// Transform Table 
        /// </summary>
        protected Dictionary<uint, ITransformer> m_TransformationObjects;

        protected IPlusLoadContext m_LoadContext = null;

        /// <summary>
        /// Fills the lookup table from the shared transform table. Both constructors call this, so
        /// m_TransformationObjects is set once construction finishes.
        /// </summary>
        private void InitInstance()
        {
            m_TransformationObjects = TransformTableAccess<ITransformer>.TransformationTable;
        }

        /// <summary>
        /// Constructor for out of context using.
        /// </summary>
        /// <param name="clientSession">OMS+ Out-Proc client session from PIA</param>
        internal PlusUploadAbstractTransformator(ClientSession clientSession, IPlusLoadContext loadContext)
        {
            m_ClientSession = clientSession;
            m_LoadContext = loadContext;

            InitInstance();
        }

        /// <summary>
        /// Constructor for in context using
        /// </summary>
        internal PlusUploadAbstractTransformator(IPlusLoadContext loadContext)
        {
            m_LoadContext = loadContext;

            InitInstance();
        }

        /// <summary>
        /// Convert a AS-Object to a ES-Object
        /// </summary>
        /// <param name="splAsObject">AS-Object</param>
        /// <param name="esInitializer">ES-Object aquired from SPL</param>
        /// <returns>OMS+ error object</returns>
        public virtual Error AStoES(SPLDataAccess.IAsDataMapper splAsObject, IInitializationData esInitializer)
        {
            Error error = new Error();

            // If no converter matches, the caller gets cc_UnkownClassInSystem and no attribute is
            // written.
            ITransformer transformatorObject = GetTransformatorObject(splAsObject);
            if (transformatorObject == null)
            {
                error.CompleteCode = Constants.cc_UnkownClassInSystem;
            }
            else
            {
                // The converter receives this instance, so it can reach shared helpers such as
                // GetBlockType and LoadContext.
                error = transformatorObject.AStoES(splAsObject, esInitializer, this);
            }
            return error;
        }

        /// <summary> 
        /// Get the associated transformator object to a given rid/classId.
        /// </summary>
        /// <param name="splAsObject">AS-Object</param>
        /// <returns>Transformator object</returns>
        private ITransformer GetTransformatorObject(SPLDataAccess.IAsDataMapper splAsObject)
        {
            // A null object gets no converter, and AStoES then reports it as an unknown class.
            if (splAsObject == null)
                return null;

            // Keys are tried in dictionary enumeration order and the first match wins. An object
            // that belongs to several classes in the table gets whichever key comes first, not the
            // most specific one.
            foreach (uint transformID in m_TransformationObjects.Keys)
            {
                // An object matches either by class membership or by an exact RID. Objects known
                // only by their RID are found as well.
                if (splAsObject.IsClass(transformID) || splAsObject.RID.RID == transformID)
                {
                    return m_TransformationObjects[transformID];
                }
            }

            return null;
        }

    }
}
