/*
 * Wraps the loadable binary core object linked to a PLC block or type. GetOrCreateLoadableBinary
 * finds the single linked object of the requested model type, or creates one with extra setup for
 * code blocks and classes. It then builds the derived wrapper and calls Attach, which caches the
 * source object and two attribute sets of the binary. Every other member reads or writes through
 * those cached sets, so Attach must have run first. OMSp type info from compile results is stored
 * as an XML blob of hex-encoded TypeInfo elements and read back by GetOmspStructData; memory
 * sizes, times and library conformance pass straight through to the block result data.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Derived types need a public parameterless constructor, which the new() constraint of
    /// GetOrCreateLoadableBinary requires.
    /// </summary>
    abstract class PlusLoadableBinaryBase : IPlusLoadableBinaryBase, IBaseLoadableBinary, IPlusLoadableEntityCompileResultStore
    {

        #region IPlusLoadableBinaryBase members
        // ReSharper disable once MemberCanBeProtected.Global
        public bool IsValid
        {
            get
            {
                // Becomes false once the linked binary core object has been deleted; this getter
                // needs Attach to have set the attribute set.
                return !this.m_OmspStructData.CoreObject.IsDeleted;
            }
        }

        public IIECPLObject SourceObject
        {
            get
            {
                return this.m_IECPLObject;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public virtual void SetBlockInterfaceResults(CompileResult results)
        {
            // A null argument throws. The OMSp list is serialized into the binary's blob, while
            // the download keys are stored raw as an expando attribute on the source object rather
            // than on the binary.
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            this.SetOmspStructData(results.OMSp);
            ((IExpandoAttributeAccess)this.m_IECPLObject).SetExpandoDataRaw("OMSpTypeInfoDownloadKeys", results.OMSpTypeInfoDownloadKeys);
        }

        // ReSharper disable once MemberCanBeProtected.Global
        void IPlusLoadableEntityCompileResultStore.SetOmspData(List<byte[]> omspData)
        {
            // The explicit interface path uses the same serialization as SetBlockInterfaceResults,
            // without the download keys.
            this.SetOmspStructData(omspData);
        }

        // ReSharper disable once MemberCanBeProtected.Global
        // ReSharper disable once VirtualMemberNeverOverridden.Global
        public virtual long WorkMemoryRequired
        {
            get
            {
                // No value is cached here; each get and set goes to the result data attribute set.
                return this.m_BlockResultData.WorkMemoryRequired;
            }

            set 
            {
                this.m_BlockResultData.WorkMemoryRequired = value;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public long LoadMemoryRequired
        {
            get
            {
                return this.m_BlockResultData.LoadMemoryRequired;
            }

            set
            {
                this.m_BlockResultData.LoadMemoryRequired = value;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public DateTime CompileTime
        {
            get
            {
                return this.m_BlockResultData.CompileTime;
            }

            set
            {
                this.m_BlockResultData.CompileTime = value;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        // ReSharper disable once VirtualMemberNeverOverridden.Global
        public virtual bool IsBlockSecure
        {
            get
            {
                // The base reports false; derived types may override it.
                return false;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public DateTime DownloadTime
        {
            get
            {
                return this.m_BlockResultData.DownloadTime;
            }
            set
            {
                this.m_BlockResultData.DownloadTime = value;
            }
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public LibraryTypes.LibraryConformanceState LibraryConformance
        {
            get
            {
                // The value is stored as an int and cast back without a range check, so a stored
                // number that is not a defined member comes back as that raw value.
                return (LibraryTypes.LibraryConformanceState)this.m_BlockResultData.LibraryConformance;
            }

            set
            {
                this.m_BlockResultData.LibraryConformance = (int)value;
            }
        }

        #endregion

        #region PlusLoadableBinaryBase specific

        /// <summary>
        /// Both arguments are required. This method takes the ILoadablePlusData and
        /// IGeneralBlockResultData attribute sets from the binary object, and
        /// GetOrCreateLoadableBinary calls it right after construction.
        /// </summary>
        protected virtual void Attach(IIECPLObject iecplObject, ICoreObject binaryCoreObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            if (binaryCoreObject == null)
            {
                throw new ArgumentNullException("binaryCoreObject");
            }

            this.m_IECPLObject = iecplObject;
            this.m_OmspStructData = binaryCoreObject.GetAttributeSet<ILoadablePlusData>();
            this.m_BlockResultData = binaryCoreObject.GetAttributeSet<IGeneralBlockResultData>();
        }

        #region OMSP data

        /// <summary>
        /// Sets the blocks downloaded data. They are serialized into one blob
        /// </summary>
        /// <param name="omspStructData"></param>
        /// <returns></returns>
        public bool SetOmspStructData(List<byte[]> omspStructData)
        {
            // A null list is treated as empty. The blob is always replaced and the method returns
            // true unconditionally.
            this.m_OmspStructData.OmspTypeInfoData = PlusLoadableBinary.CreateXmlBlob(writer => WriteOmspStructData(writer, omspStructData ?? new List<byte[]>()));
            return true;
        }

        /// <summary>
        /// Writes a single TypeInfoContainer holding one TypeInfo per list entry, each entry's
        /// bytes as BinHex text; for example, {0x01, 0xAB} becomes hex text 01AB. An empty list
        /// writes no container at all.
        /// </summary>
        private static void WriteOmspStructData(PlusLoadableBinary.ISimpleXmlWriter writer, IList<byte[]> omspStructData)
        {
            //write any binary content from omspStructData list
            if (omspStructData.Count > 0)
            {
                writer.WriteStartElement(c_XmlElement_TypeInfoContainer);
                foreach (var data in omspStructData)
                {
                    writer.WriteStartElement(c_XmlElement_TypeInfo);
                    // Reading data.Length means every list entry must be non-null.
                    writer.WriteBinHex(data, 0, data.Length);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads the blocks downloaded data back in a list
        /// </summary>
        /// <returns></returns>
        public List<byte[]> GetOmspStructData()
        {
            // A zero-length blob yields an empty list without creating a reader.
            var omspStructDataBlob = this.m_OmspStructData.OmspTypeInfoData;
            var omspStructData = new List<byte[]>();

            if (omspStructDataBlob.Length == 0)
            {
                return omspStructData;
            }
            
            //read blob back in list
            using (var reader = omspStructDataBlob.GetXmlReader())
            while (reader.Read())
            {
                // Matching is by element name at any depth, not only inside TypeInfoContainer.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == c_XmlElement_TypeInfo)
                {
                    var typeInfoData = ReadBinaryHexData(reader);
                    // Entries that decode to zero bytes are skipped, so the returned list can be
                    // shorter than the written one when empty arrays were stored.
                    if (typeInfoData.Length > 0)
                    {
                        omspStructData.Add(typeInfoData);
                    }
                }
            }
            return omspStructData;
        }


        /// <summary>
        /// Reads the binary data written by <see cref="PlusLoadableBinary.CreateXmlBlob"/>.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected static byte[] ReadBinaryHexData(XmlReader reader)
        {
            // A self-closing element yields an empty array without advancing the reader.
            if (reader.IsEmptyElement)
            {
                return new byte[0];
            }
            // Content is decoded in 1000-byte chunks, and data grows by each chunk's size. For
            // 2500 bytes, the reads return 1000, 1000, 500 and 0, giving lengths of 1000, 2000,
            // 2500 and 2500.
            var buffer = new byte[1000];
            byte[] data = null;

            int dataIndex = 0;

            // Moves from the start tag onto its text content before decoding.
            reader.Read();
            int bytesRead;
            do
            {
                bytesRead = reader.ReadContentAsBinHex(buffer, 0, 1000);
                dataIndex += bytesRead;
                // Array.Resize on a null reference allocates a new array, so data is non-null
                // after the first pass even when nothing was read.
                Array.Resize<byte>(ref data, dataIndex);
                Array.Copy(buffer, 0, data, dataIndex - bytesRead, bytesRead);
            } while (bytesRead != 0);

            return data;
        }

        #endregion

        #region LoadableBinaryFactory support
        /// <summary>
        /// A null object throws. The method returns null only when create is false and no binary is
        /// linked; each call builds a new wrapper over the same core object.
        /// </summary>
        internal static T GetOrCreateLoadableBinary<T>(IIECPLObject iecplObject, Siemens.Automation.ObjectFrame.Meta.TypeId modelType, bool create = true)
            where T : PlusLoadableBinaryBase, new()
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            var coreObject = iecplObject.CoreObject;

            var linkedLoadableBinaryObject = GetOrCreateLoadableBinaryObject(coreObject, modelType, create);
            if (linkedLoadableBinaryObject == null)
            {
                return null;
            }

            var resultBinaryObject = new T();
            resultBinaryObject.Attach(iecplObject, linkedLoadableBinaryObject);
            return resultBinaryObject;
        }

        protected PlusLoadableBinaryBase() { }
        #endregion

        #region private methods
        private static ICoreObject GetOrCreateLoadableBinaryObject(ICoreObject blockObject, TypeId modelType, bool create)
        {
            if (blockObject == null)
            {
                throw new ArgumentNullException("blockObject");
            }

            var loadableBinaryType = blockObject.Context.Meta.GetObjectType(modelType);
            // Only direct links of kind LoadableBinaries whose type matches the requested model
            // type are counted.
            using (var coreobjects = blockObject.GetLinkedObjects(GeneralBlockSourceData.LoadableBinaries, loadableBinaryType, Siemens.Automation.ObjectFrame.GetLinkedObjectsFlags.DirectOnly))
            {
                if (coreobjects.Count == 1)
                {
                    return coreobjects[0];
                }

                // Exactly one match is reused and more than one throws BlockLogicException; only
                // when none is found is the create flag consulted.
                if (coreobjects.Count > 1)
                {
                    throw new BlockLogicException("Didn't expect more than one plus loadable binary object linked to " + blockObject.GetName());
                }
            }

            if (!create)
            {
                return null;
            }

            // The new binary copies the block's transient flag and gets the load type "PLUSBLOCK".
            var createdLoadableBinary = blockObject.Context.CreateInstance(loadableBinaryType, blockObject, new CreateParams() { Transient = blockObject.IsTransient });
            createdLoadableBinary.GetAttributeSet<Siemens.Automation.ObjectFrame.Models.ILoadableObject>().LoadType = "PLUSBLOCK";

            // Only code block and class binaries get a LoadableDependentData child under the ToPLC
            // relation.
            if (modelType == LoadablePlusCodeBlockData.TypeId || modelType == LoadableClassData.TypeId)
            {
                LoadableDependentData.CreateInstance(createdLoadableBinary.Context, createdLoadableBinary, new CreateParams { Transient = blockObject.IsTransient, ChildRelationId = LoadablePlusCodeBlockData.ToPLC });

                // ReSharper disable once InvertIf
                if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
                {
                    // If we are generating a library we must set the static Block Callee List to zero
                    var data = new byte[4]; // Array of 2 UInt16, the first UInt16 (.ddb param) = 0
                    // A new byte array is zero-filled, so both UInt16 values are zero.
                    createdLoadableBinary.GetAttributeSet<ILoadablePlusCodeBlockData>().CalleeListData = new CoreBlob(data);
                }
            }

            return createdLoadableBinary;
        }
        #endregion

        /// <summary>
        /// Source object the loadable binary belongs to
        /// </summary>
        private IIECPLObject m_IECPLObject;

        /// <summary>
        /// Inner attribute set of header data of loadable binaries
        /// </summary>
        private ILoadablePlusData m_OmspStructData;

        /// <summary>
        /// Inner attribute set and store for compile results and some time stamps
        /// </summary>
        private IGeneralBlockResultData m_BlockResultData;

        #endregion

        #region private fields
        /// <summary>
        /// The reader matches only the TypeInfo element name; the container name is written but
        /// never checked when reading.
        /// </summary>
        private const string c_XmlElement_TypeInfoContainer = "TypeInfoContainer";
        private const string c_XmlElement_TypeInfo = "TypeInfo";
        #endregion
    }
}
