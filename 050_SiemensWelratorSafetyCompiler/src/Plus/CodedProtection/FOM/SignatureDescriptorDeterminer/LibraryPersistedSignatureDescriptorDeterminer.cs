/*
 * Keeps the persisted B-signatures of one block in a list, hands out signature descriptors that
 * refer back to this determiner, and mirrors the list as XML. The constructor loads the list once.
 * It reads the block's CompileStorageBSignaturePersistence text when Block is an IFBlock with
 * non-empty text, and otherwise reads an XML file in the project's additional folder.
 * AddBSignature and DeleteSignature each rewrite the whole XML through ConvertToXml and
 * StoreBSignaturePersistence, so the list and the stored text stay in step. Descriptors come
 * either from an interface member or from a local constant name split by the name conventions.
 * Three descriptor requests are refused with InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptors;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

using System.IO;
using ProjectFolderArchitecture = global::Siemens.Automation.ProjectManager.ProjectFolderArchitecture;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.SignatureDescriptorDeterminer
{
    internal class LibraryPersistedSignatureDescriptorDeterminer : FailsafeSupplementObjectBase<IOfflineBlockBase>, IPersistedSignatureDescriptorDeterminer
    {
        /// <summary>
        /// Used only by ResolveMember, to turn a fully qualified member identifier into the string
        /// that names a virtual generic array signature.
        /// </summary>
        private readonly IQualifiersConvert m_QualifierConvert = new QualifiersConvert();
        #region Ctor

        /// <summary>
        /// Only nameconventions and failsafeBSignatureFactory are null-checked; the other
        /// dependencies are stored as given and fail later at first use if null.
        /// </summary>
        public LibraryPersistedSignatureDescriptorDeterminer(IOfflineBlockBase blockBase, IFailsafeBSignatureFactory failsafeBSignatureFactory, IStringFactory stringFactory, IIdentifierMappingNameConventions nameconventions, IQualifierIdentifierFactory qualifierIdentifierFactory,ICorePersistence corePersistence) : base(blockBase)
        {
            if (nameconventions==null)
            {
                throw new ArgumentNullException(nameof(nameconventions));
            }
            if (failsafeBSignatureFactory==null)
            {
                throw new ArgumentNullException(nameof(failsafeBSignatureFactory));
            }

            m_Nameconventions = nameconventions;
            m_QualifierIdentifierFactory = qualifierIdentifierFactory;
            m_CorePersistence = corePersistence;
            BSignatureFactory = failsafeBSignatureFactory;
            StringFactory = stringFactory;
            Block = blockBase;

            // The list must exist before InitBSignaturePersistence runs, because loading fills it.
            m_AllSignatures = new List<IPersistedBSignature>();

            InitBSignaturePersistence();
        }
        #endregion


        #region Interface
        #region ISignatureDescriptorDeterminer

        public ISignatureDescriptorBase GetTempBSignatureDescriptor(string localConstantName)
        {
            // The name goes through StringFactory before the conventions split it, and the same
            // string is kept as the descriptor's local constant definition.
            localConstantName = StringFactory.GetString(localConstantName);

            string identifier;
            FailsafeBSignatureRangeType rangeType;
            int index;
            m_Nameconventions.ExtractTempBSignatureData(localConstantName, out identifier, out index, out rangeType);
            return GetTempBSignatureDescriptor(identifier, index, rangeType, LocalConstantDefinition.CreateDefinition(localConstantName));
        }

        public ISignatureDescriptorBase GetFixedBSignatureDescriptor(IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            if (dataMember.AreYouA(DataMemberContext.ARRAY_ELEMENT))
            {
                // Null index groups are dropped and the rest are flattened into one index list for
                // the qualifier, so groups [1], null, [2,3] become 1,2,3.
                IArrayQualifier arrayQualifier = ArrayQualifier.GetArrayQualifier(dataMember.ArrayIndices.Where((x)=>x != null).SelectMany(x=>x).ToArray());
                // An array element is keyed by its array's name plus the element's qualifier, not
                // by its own member name.
                return CreateFixedArrayBSignatureDescriptor(fixedBSignatureType, MakeIdentifier(dataMember.ArrayName), arrayQualifier, FailsafeBSignatureRangeType.Interval, LocalConstantDefinition.CreateDefaultDefinition());
            }
            return new PersistedFixedBSignatureDescriptor(this, MakeIdentifier(dataMember.Name), FailsafeBSignatureType.Regular, fixedBSignatureType, LocalConstantDefinition.CreateDefaultDefinition(), ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.Interval);
        }

        public ISignatureDescriptorBase GetFixedBSignatureDescriptor(string localConstantName)
        {
            // Range type, identifier and fixed type are each read separately from the same local
            // constant name, so the name must follow the conventions for all three.
            FailsafeBSignatureRangeType rangeType = m_Nameconventions.ExtractRangeType(localConstantName);
            string identifier = MakeIdentifier(m_Nameconventions.ExtractIdentifier(localConstantName));
            FailsafeFixedBSignatureType fixedBSignatureType = m_Nameconventions.ExtractFixedType(localConstantName);
            return new PersistedFixedBSignatureDescriptor(this, identifier, FailsafeBSignatureType.Regular, fixedBSignatureType, LocalConstantDefinition.CreateDefinition(localConstantName), ArrayQualifier.NoArrayQualifier, rangeType);
        }

        public ISignatureDescriptorBase GetFixedArrayBSignatureDescriptor(string localConstantName)
        {
            IArrayQualifier arrayQualifier;
            FailsafeFixedBSignatureType fixedType;
            // The array qualifier and fixed type come out of the name together, while the range
            // type and identifier come from separate extractions.
            m_Nameconventions.ExtractFixedArrayBSignatureData(localConstantName, out arrayQualifier, out fixedType);
            FailsafeBSignatureRangeType rangeType = m_Nameconventions.ExtractRangeType(localConstantName);
            string identifier = MakeIdentifier(m_Nameconventions.ExtractIdentifier(localConstantName));
            return CreateFixedArrayBSignatureDescriptor(fixedType, identifier, arrayQualifier, rangeType, LocalConstantDefinition.CreateDefinition(localConstantName));
        }

        public ISignatureDescriptorBase GetFixedGenericXPArrayElementSigDescriptor(IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType, IArrayQualifier arrayQualifier, string arrayName)
        {
            // The XP cover blocks take their array signatures from the driver repository through the user block
            // determiner; a library block is none of them, and that determiner refuses such members the same way.
            throw new InvalidOperationException("DataMember is no XP-CoverBlock");
        }

        public ISignatureDescriptorBase GetPropagationDescriptor(string localConstantName)
        {
            // The expectation index is the only part of the name used; the descriptor itself does
            // not take a functional signature.
            return GetPropagationDescriptor(m_Nameconventions.ExtractPropagationExpectationIndex(localConstantName), 0UL, LocalConstantDefinition.CreateDefinition(localConstantName));
        }

        public ISignatureDescriptorBase GetArrayTempDescriptor(IInterfaceMember dataMember, IArrayQualifier arrayQualifier, int tempIndex)
        {
            // Interface-member lookups have no constant name of their own, so they get the default
            // definition and the Interval range.
            return GetArrayTempDescriptor(MakeIdentifier(dataMember.Name), arrayQualifier, tempIndex, FailsafeBSignatureRangeType.Interval, LocalConstantDefinition.CreateDefaultDefinition());
        }

        public ISignatureDescriptorBase GetArrayTempDescriptor(string localConstantName)
        {
            FailsafeBSignatureRangeType rangeType = m_Nameconventions.ExtractRangeType(localConstantName);
            string identifier = MakeIdentifier(m_Nameconventions.ExtractIdentifier(localConstantName));
            IArrayQualifier arrayQualifier;
            int tempIndex;
            m_Nameconventions.ExtractArrayTempSignatureData(localConstantName, out arrayQualifier, out tempIndex);
            return GetArrayTempDescriptor(identifier, arrayQualifier, tempIndex, rangeType, LocalConstantDefinition.CreateDefinition(localConstantName));
        }

        #endregion

        #region IPersistedSignatureDescriptorProvider Members

        public bool TryGetSignature(IPersistedBSignatureDescriptor signatureDescriptor, out IPersistedBSignature signature)
        {
            // Linear search by descriptor equality; the first match wins, so if the same
            // descriptor was added twice, only the earlier entry is found.
            signature = m_AllSignatures.FirstOrDefault((t) => t.SignatureDescriptor.Equals(signatureDescriptor));
            return signature != null;
        }

        public void AddBSignature(IPersistedBSignature persistedBSignature)
        {
            // No duplicate check is made here; each call also rewrites the full persistence right
            // away.
            m_AllSignatures.Add(persistedBSignature);
            PersistBSignatures();
        }

        public void DeleteSignature(IPersistedBSignature persistedBSignature)
        {
            // Removal is by reference or Equals on the signature itself, and an absent signature
            // throws before anything is stored.
            if (!m_AllSignatures.Remove(persistedBSignature))
            {
                throw new InvalidOperationException("Tried to remove not persisted b signature");
            }
            // The shrunken list is stored before the signature cache is cleaned, so the cache is
            // cleared only after storage succeeded.
            PersistBSignatures();
            BSignatureFactory.GetFailsafeBSignatureCacheFactory().CleanCache();
        }

        /// <summary>
        /// Filtered lazily, so each enumeration reflects the list as it is at that moment.
        /// </summary>
        public IEnumerable<IPersistedFixedBSignature> FixedSignatures => m_AllSignatures.OfType<IPersistedFixedBSignature>();

        /// <summary>
        /// A read-only view over the live list, so callers see later adds and deletes but cannot
        /// change the list themselves.
        /// </summary>
        public IEnumerable<IPersistedBSignature> AllSignatures => m_AllSignatures.AsReadOnly();

        public void PersistBSignatures()
        {
            StoreBSignaturePersistence(ConvertToXml().ToString());
        }

        public XDocument ConvertToXml()
        {
            // The root carries the block's functional signature as an attribute. Loading reads
            // only the child elements, so this attribute is written but not restored.
            XElement root = new XElement("FailsafeCodedProtectionInformation");
            root.Add(new XAttribute("FunctionalSignature", GetFunctionalSignature()));
            // Each signature serializes itself, and children appear in list order, which loading
            // reproduces.
            m_AllSignatures.ForEach((t) => root.Add(t.ObjectToXml()));
            XDocument document = new XDocument();
            document.Add(root);
            return document;
        }

        public void LoadFromXml(XElement element)
        {
            LoadFromXml(element, true);
        }

        #endregion
        #endregion

        #region Protected
        protected string ModifyIdentifier(string identifier)
        {
            return m_Nameconventions.RemoveTrailingUnderscoreC(identifier);
        }

        #endregion

        #region Private

        private uint GetFunctionalSignature()
        {
            // Non-IFBlock blocks yield 0, because the null-conditional chain ends in null and the
            // coalescing operator replaces it.
            return (Block as IFBlock)?.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value ?? 0;
        }

        private void StoreBSignaturePersistence(string xmlContent)
        {
            // An IFBlock always writes into its compile storage. Any other block writes to the
            // file in the additional folder.
            if (Block is IFBlock fBlock)
            {
                fBlock.CompileStorageBSignaturePersistence = xmlContent;
            }
            else
            {
                WritePersistenceToAdditionalFiles(xmlContent);
            }
        }

        /// <summary>
        /// With store set, the element's own text is stored as given, not re-serialized, and the
        /// list is then rebuilt from the element's children. Initialization passes false because
        /// the text came from storage already.
        /// </summary>
        private void LoadFromXml(XElement element, bool store )
        {
            if (store)
            {
                StoreBSignaturePersistence(element.ToString());
            }
            // Clearing first makes the load a full replacement: signatures held before and absent
            // from the element are dropped.
            m_AllSignatures.Clear();
            element.Elements().ForEach((t) => m_AllSignatures.Add(PersistedBSignatureBase<IPersistedBSignatureDescriptor, IPersistedBSignature>.CreateFromXml(t, this)));
        }

        /// <summary>
        /// True only for an IFBlock with non-empty storage text. An IFBlock whose storage is empty
        /// therefore also goes to the file on load, while its writes go to the block.
        /// </summary>
        private bool HasBSignaturePersistence => !string.IsNullOrEmpty((Block as IFBlock)?.CompileStorageBSignaturePersistence);

        private void InitBSignaturePersistence()
        {
            if (HasBSignaturePersistence)
            {
                string xmlPersistence = (Block as IFBlock)?.CompileStorageBSignaturePersistence;
                if (xmlPersistence != null)
                {
                    LoadFromXml(XElement.Parse(xmlPersistence), false);
                }
            }
            else
            {
                // A missing file returns null and an empty file returns an empty string; both
                // leave the list empty.
                string xmlPersistence = ReadPersistenceFromAdditionalFiles();
                if (!string.IsNullOrEmpty(xmlPersistence))
                {
                    // XElement.Parse throws on malformed content, and the constructor does not
                    // catch it.
                    LoadFromXml(XElement.Parse(xmlPersistence), false);
                }
            }
        }

        private IPersistedBSignatureDescriptor CreateFixedArrayBSignatureDescriptor(FailsafeFixedBSignatureType fixedBSignatureType, string identifier, IArrayQualifier arrayQualifier, FailsafeBSignatureRangeType rangeType, LocalConstantDefinition localConstantDefinition)
        {
            return new PersistedFixedBSignatureDescriptor(this, identifier, FailsafeBSignatureType.Regular, fixedBSignatureType, localConstantDefinition, arrayQualifier, rangeType);
        }

        private IPersistedBSignatureDescriptor GetArrayTempDescriptor(string identifier, IArrayQualifier arrayQualifier, int tempIndex, FailsafeBSignatureRangeType rangeType, LocalConstantDefinition localConstantDefinition)
        {
            // Array temps share the Temps signature type with plain temps and differ only by the
            // array qualifier.
            return new PersistedBSignatureDescriptor(this, identifier, FailsafeBSignatureType.Temps, tempIndex, arrayQualifier, rangeType, localConstantDefinition);
        }

        #endregion
        private IQualifierIdentifierFactory m_QualifierIdentifierFactory;


        protected IFailsafeBSignatureFactory BSignatureFactory { get; }

        public ISignatureDescriptorBase GetVirtualFixedBSignatureDescriptorForGenericSystemArray(IInterfaceMember resolvedDataMember, IArrayQualifier arrayQualifier, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            // Both parts pass through StringFactory. The first is the library block's version GUID
            // text, and the second is the member's fully qualified name prefixed with
            // VirtualGenericArrayFixed:.
            return new CalculatedFixedSignatureDescriptor(StringFactory.GetString(ResolveLibraryUniqueIdentifier(resolvedDataMember.Block)), StringFactory.GetString("VirtualGenericArrayFixed:" + ResolveMember(resolvedDataMember)), FailsafeBSignatureType.Regular, fixedBSignatureType, arrayQualifier, FailsafeBSignatureRangeType.Interval);
        }

        public IOfflineBlockBase Block { get; }

        protected IStringFactory StringFactory { get; }

        public ISignatureDescriptorBase GetTempBSignatureDescriptor(string identifier, int tempIndex, FailsafeBSignatureRangeType range, LocalConstantDefinition localConstantDefinition)
        {
            // Plain temps carry no array qualifier; the identifier is normalized here even when
            // the string overload already extracted it.
            return new PersistedBSignatureDescriptor(this, MakeIdentifier(identifier), FailsafeBSignatureType.Temps, tempIndex, ArrayQualifier.NoArrayQualifier, range, localConstantDefinition);
        }

        public ISignatureDescriptorBase GetInstanceDescriptor(IBlockEvtalinble blockEvtalinble, int callNumber)
        {
            // For instance name Inst1 and call number 2, the constant name becomes _Inst1_2_I_B.
            // The instance name is used unmodified, without MakeIdentifier.
            string localConstantName = $"_{blockEvtalinble.Callable.InstanceName}_{callNumber}_I_B";
            return new PersistedBSignatureDescriptor(this, blockEvtalinble.Callable.InstanceName, FailsafeBSignatureType.Instance, callNumber, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.Interval, LocalConstantDefinition.CreateDefinition(localConstantName));
        }

        public ISignatureDescriptorBase GetInstanceDescriptor(IBlockEvtalinble blockEvtalinble, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            // Fixed instance signatures are never available for a library block; the message names
            // this block and the called instance.
            throw new InvalidOperationException(CreateInstanceDescriptorExceptionMessage(blockEvtalinble));
        }

        public ISignatureDescriptorBase GetInstanceDescriptor(string localConstantName)
        {
            localConstantName = StringFactory.GetString(localConstantName);
            string instanceName;
            int callNumber;
            // Reverses the naming used by the call-number overload, so both overloads describe the
            // same instance signature for the same constant name.
            m_Nameconventions.ExtractInstanceBSignatureData(localConstantName, out instanceName, out callNumber);
            return new PersistedBSignatureDescriptor(this, instanceName, FailsafeBSignatureType.Instance, callNumber, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.Interval, LocalConstantDefinition.CreateDefinition(localConstantName));
        }

        public ISignatureDescriptorBase GetPropagationDescriptor(int expectationIndex, ulong functionalSignature, LocalConstantDefinition localConstantDefinition)
        {
            return new PersistedPropagationExpectationSignatureDescriptor(this, expectationIndex, localConstantDefinition);
        }

        public ISignatureDescriptorBase GetVirtualFixedBSignatureDescriptor(IInterfaceMember dataMember, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            throw new InvalidOperationException($"Virtual fixed bsignature descriptor not available for library block '{this.Name}'.");
        }

        public ISignatureDescriptorBase GetTracerDescriptor(ITracerBSignatureDescription tracerBSignatureDescription)
        {
            // Tracer signatures always use index 0 and take their local constant definition from
            // the description's IfCommentName.
            return new PersistedBSignatureDescriptor(this, tracerBSignatureDescription.BSignatureName, FailsafeBSignatureType.Tracer, 0, ArrayQualifier.NoArrayQualifier, FailsafeBSignatureRangeType.Interval, LocalConstantDefinition.CreateDefinition(tracerBSignatureDescription.IfCommentName));
        }

        protected string MakeIdentifier(string identifier)
        {
            // The identifier goes through RemoveTrailingUnderscoreC first and then through
            // StringFactory. Temp, fixed and array-temp identifiers all take these same two steps.
            return StringFactory.GetString(ModifyIdentifier(identifier));
        }

        private string CreateInstanceDescriptorExceptionMessage(IBlockEvtalinble blockEvtalinble)
        {
            return $"Instance descriptor not available for library block '{this.Name}'<-'{blockEvtalinble.Callable.InstanceName}'.";
        }

        private string ResolveMember(IInterfaceMember member)
        {
            // Casts the stored factory to IUserInterfaceQualifierIdentifierFactory, so a factory
            // without that interface throws InvalidCastException here.
            return m_QualifierConvert.Convert(((IUserInterfaceQualifierIdentifierFactory)m_QualifierIdentifierFactory).CreateFullyQualifiedIdentifier(member, false));
        }
        private List<IPersistedBSignature> m_AllSignatures;
        private IIdentifierMappingNameConventions m_Nameconventions;

        private ICorePersistence m_CorePersistence;

        private string ResolveLibraryUniqueIdentifier(IOfflineBlockBase block)
        {
            // Casts to IFBlock without checking, so this only works for blocks that are IFBlocks
            // with an IFLibraryBlock extension.
            return ((IFBlock)block).GetFBlockExtension<IFLibraryBlock>().VersionGuid.ToString();
        }

        private FileInfo GetPathInAdditionalFilesDirectory()
        {
            // Directory.GetParent gives the folder holding ProjectPath, and .Parent goes one more
            // level up. For ProjectPath A\B\C, the file lands in A, under the additional folder,
            // named after the block's absolute name.
            return new FileInfo(Path.Combine(Path.Combine(Directory.GetParent(m_CorePersistence.ProjectPath).Parent.FullName, ProjectFolderArchitecture.AdditionalFolder), Block.BlockAbsoluteName + "_BSignature_Persistence.xml"));
        }
        
        private void WritePersistenceToAdditionalFiles(string xmlContent)
        {
            FileInfo fileInfo = GetPathInAdditionalFilesDirectory();

            // The additional folder may not exist yet, so it is created before the first write.
            if (!fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }

            // FileMode.Create truncates an existing file, so each write replaces the whole
            // content; FileShare.None blocks other access while writing.
            using (StreamWriter streamWriter = new StreamWriter(new FileStream(fileInfo.FullName, FileMode.Create, FileAccess.Write, FileShare.None)))
            {
                streamWriter.Write(xmlContent);
            }
        }

        private string ReadPersistenceFromAdditionalFiles()
        {
            FileInfo fileInfo = GetPathInAdditionalFilesDirectory();

            if (!fileInfo.Exists)
            {
                return null;
            }

            using (StreamReader streamReader = new StreamReader(fileInfo.OpenRead()))
            {
                return streamReader.ReadToEnd();
            }
        }
    }
}
