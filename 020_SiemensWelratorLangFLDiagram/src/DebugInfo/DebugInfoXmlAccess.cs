using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Debug.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Implementation of xml access on debug informations
    /// </summary>
    public abstract class DebugInfoXmlAccess : IDebugInfoXmlAccess
    {
        // ------------------------------------------------------------------------------------------

        #region abstract methods

        /// <summary>
        /// storing the core xml blob (specific implementation required)
        /// </summary>
        /// <param name="coreXmlBlob">the core xml blob to be stored</param>
        protected abstract void StoreCoreXmlBlob(CoreXmlBlob coreXmlBlob);

        /// <summary>
        /// loading the core xml blob (specific implementation required)
        /// </summary>
        /// <returns>the core xml blob</returns>
        protected abstract CoreXmlBlob LoadCoreXmlBlob();

        /// <summary>
        /// loading the data version (an implementation is required)
        /// </summary>
        /// <returns>the data version</returns>
        protected abstract System.Version LoadDataVersion();

        /// <summary>
        /// storing the data version (an implementation is required)
        /// </summary>
        /// <param name="dataVersion">the data version</param>
        protected abstract void StoreDataVersion(System.Version dataVersion);

        #endregion
        // ------------------------------------------------------------------------------------------

        public bool IsEmpty
        {
            get
            {
                // A null blob and a zero-length blob both count as empty, so a block that was
                // never written and one that was reset look the same to every read method.
                CoreXmlBlob coreXmlBlob = LoadCoreXmlBlob();
                return (coreXmlBlob == null || coreXmlBlob.Length == 0);
            }
        }    

        public void Reset()
        {
            // Nothing is stored when already empty, so a second Reset writes nothing; otherwise
            // the blob is replaced by an empty one and the version is cleared with it.
            if(!IsEmpty)
            {
                StoreCoreXmlBlob(new CoreXmlBlob());
                ClearDataVersion();
            }
        }

        public string ReadFromString()
        {
            if (IsEmpty)
            {
                return null;
            }

            CoreXmlBlob coreXmlBlob = LoadCoreXmlBlob();
            // Both objects are resolved from DebugInfoWorkingContext, which the derived class has
            // to set before this runs; the memento wraps the stored blob and the factory turns it
            // into the returned string.
            IDebugInfoFactoryCreator debugInfoFactory = DebugInfoWorkingContext.DlcResolver.Get<IDebugInfoFactoryCreator>();
            
            IDebugInfoMemento memento = DebugInfoWorkingContext.DlcResolver.Get<IDebugInfoMemento>();
            memento.DebugInfo = coreXmlBlob;

            return debugInfoFactory.GetDebugInfoData(memento);
        }

        public XmlReader ReadFromXmlReader()
        {
            if (IsEmpty)
            {
                return null;
            }
            return LoadCoreXmlBlob().GetXmlReader();
        }

        public XmlDocument ReadFromXmlDocument()
        {
            if (IsEmpty)
            {
                return null;
            }
            return LoadCoreXmlBlob().LoadAsXmlDocument();
        }

        public void WriteFromXmlDocument(XmlDocument xmlDocument, System.Version dataVersion)
        {
            if (xmlDocument == null)
            {
                throw new System.ArgumentNullException("xmlDocument");
            }
            CoreXmlBlob coreXmlBlob = new CoreXmlBlob();
            coreXmlBlob.SaveFromXmlDocument(xmlDocument);
            // The delegate is built with the version first and applied to the filled blob
            // afterwards, so its length check sees the final content.
            WriteCoreXmlBlob blobWriter = StoreDataVersionAndCoreXmlBlob(dataVersion);
            blobWriter(coreXmlBlob);
        }

        public void WriteFromString(string xml, System.Version dataVersion)
        {
            CoreXmlBlob coreXmlBlob = new CoreXmlBlob(xml);
            WriteCoreXmlBlob blobWriter = StoreDataVersionAndCoreXmlBlob(dataVersion);
            blobWriter(coreXmlBlob);
        }

        public XmlWriter WriteToXmlWriter(System.Version dataVersion)
        {
            // Nothing is stored yet; the returned writer buffers all output and invokes the
            // delegate once, when it is flushed, closed or disposed.
            DebugInfoXmlWriter debugInfoXmlWriter = new DebugInfoXmlWriter(StoreDataVersionAndCoreXmlBlob(dataVersion));
            return debugInfoXmlWriter;
        }

        private WriteCoreXmlBlob StoreDataVersionAndCoreXmlBlob(System.Version dataVersion)
        {
            WriteCoreXmlBlob writeCoreXmlBlob = delegate(CoreXmlBlob blob)
            {
                StoreCoreXmlBlob(blob);

                if (blob.Length > 0)
                {
                    StoreDataVersion(dataVersion);
                }
                else
                {
                    ClearDataVersion();
                }
            };
            return writeCoreXmlBlob;
        }

        private void ClearDataVersion()
        {
            StoreDataVersion(new System.Version(0, 0, 0, 0));
        }

        /// <summary>
        /// The context of the debuginfo (for the factory creator in case the xmlWriter is used)
        /// </summary>
        protected IWorkingContext DebugInfoWorkingContext { get; set; }
        
    }
}
