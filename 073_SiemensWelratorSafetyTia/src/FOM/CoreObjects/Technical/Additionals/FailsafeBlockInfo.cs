/*
 * Wraps a core object and exposes its fail-safe block metadata as typed properties. Each read or
 * write passes straight through to an attribute set that is fetched again on every access:
 * IFBlockInfo, IFBlockClassicPrintData or ICompileStorage. Linked objects, namely the general
 * block source data and the signatures, are turned into interface wrappers by the shared failsafe
 * object factory. Callee parameter print data lives in one array attribute, which Add and
 * ClearPrintData read, change and assign back, and which PrintParameter enumerates lazily.
 * CreateSignature makes a new signature core object from this one and fills in its name, text and,
 * when it parses, its numeric value.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FailsafeBlockInfo : FailsafeObjectBase, IFailsafeBlockInfo
    {
        /// <summary>
        /// RECREATE_INTERFACE
        /// </summary>
        internal FailsafeBlockInfo(ICoreObject coreObject, IFailsafeObjectFactory objectFactory) : base(coreObject, objectFactory)
        {
        }

        /// <summary>
        /// Print data counts as absent when the attribute is null. Add, ClearPrintData and
        /// PrintParameter test this before touching the array.
        /// </summary>
        private bool HasFCalleeParameterPrintData => CoreObject.GetAttributeSet<IFBlockClassicPrintData>().FCalleeParameterPrintData != null;

        public IOfflineBlockBase Block
        {
            get
            {
                // Yields null when nothing is linked through the block-info-to-source link;
                // otherwise the linked object is wrapped by the factory.
                return CoreObject.HasLinkedObjects(FBlockInfo.BlockInfoToGeneralBlockSourceData) ? FailsafeObjectFactory.Create<IOfflineBlockBase>(CoreObject.GetLinkedObject(FBlockInfo.BlockInfoToGeneralBlockSourceData)) : null;
            }
        }

        public IEnumerable<IFModuleSignature> Signatures 
        {
            get
            {
                // As an iterator, this fetches nothing until enumeration starts, and each new
                // enumeration fetches again. The linked objects are collected into a list by
                // ToListAndDispose before the first one is wrapped and yielded.
                foreach (var moduleSignature in CoreObject.GetLinkedObjects(FBlockInfo.BlockInfoToFSignatures).ToListAndDispose())
                {
                    yield return FailsafeObjectFactory.Create<IFModuleSignature>(moduleSignature);
                }
            }
        }

        public string StartvalSignature 
        {
            get => CoreObject.GetAttributeSet<IFBlockClassicPrintData>().StartvalSignature;
            set => CoreObject.GetAttributeSet<IFBlockClassicPrintData>().StartvalSignature = value;
        }

        public ArrayOfFCalleeParameterPrintDataElements FCalleeParameterPrintData
        {
            get => CoreObject.GetAttributeSet<IFBlockClassicPrintData>().FCalleeParameterPrintData;
            // The setter is private, so only Add and ClearPrintData replace the stored array.
            private set => CoreObject.GetAttributeSet<IFBlockClassicPrintData>().FCalleeParameterPrintData = value;
        }

        public void Add(FCalleeParameterPrintDataElement calleeParameterPrintDataElement)
        {
            if (!HasFCalleeParameterPrintData)
            {
                // On the first Add the attribute is null, so an empty array is created to hold the
                // element appended below.
                FCalleeParameterPrintData = new ArrayOfFCalleeParameterPrintDataElements();
            }
            var printDataElements = this.FCalleeParameterPrintData; 
            printDataElements.Add(calleeParameterPrintDataElement);
            // Assigns the changed array back to the attribute through the private setter.
            FCalleeParameterPrintData = printDataElements;
        }


        public void ClearPrintData()
        {
            // When no print data exists, nothing happens: the attribute stays null rather than
            // becoming an empty array.
            if (HasFCalleeParameterPrintData)
            {
                var printDataElements = this.FCalleeParameterPrintData;
                printDataElements.Clear();
                FCalleeParameterPrintData = printDataElements; 
            }
        }


        /// <inheritdoc cref="IFExtCalleeOfflineBlock.PrintParameterData"/>
        public IEnumerable<IFailsafePrintParameterData> PrintParameter
        {
            get
            {
                if (HasFCalleeParameterPrintData)
                {
                    // The array is cast to CoreArray so it can be enumerated. Each element is
                    // wrapped in a new FailsafePrintParameterData, and nothing is yielded while
                    // the attribute is null.
                    foreach (FCalleeParameterPrintDataElement printData in (CoreArray)FCalleeParameterPrintData)
                    {
                        yield return new FailsafePrintParameterData(printData);
                    }
                }
            }
        }
        /// <inheritdoc cref="IFExtCalleeOfflineBlock.BlockMC7Signature"/>
        public ushort BlockMC7Signature
        {
            // The value is stored as a signed short, and in the default unchecked context the
            // casts keep the bits. For example, a stored -1 reads as 65535, and writing 65535
            // stores -1.
            get => (ushort) CoreObject.GetAttributeSet<IFBlockInfo>().BlockMC7Signature;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockMC7Signature = (short) value;
        }

        /// <inheritdoc cref="IFExtCalleeOfflineBlock.SymbolicName"/>
        public string ClassicSymbolicName
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockClassicSymbolicName; 
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockClassicSymbolicName = value;
        }

        /// <summary>
        /// 'FObject|F|F_ST|F_SFB_SMALL|F_SFB_BIG|F_FB_SMALL|F_FB_BIG|F_OBA|F_DB'
        /// </summary>
        public bool FAttribut
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockFAttribut; 
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockFAttribut = value;
        }

        /// <summary>
        /// The block family name (used with FFB only)
        /// </summary>
        public string Family
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockFamily; 
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockFamily = value;
        }

        /// <inheritdoc cref="IFExtCalleeOfflineBlock.HeaderName"/>
        public string HeaderName
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockHeaderName;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockHeaderName = value;
        }

        /// <inheritdoc cref="IFExtCalleeOfflineBlock.BlockLanguage"/>
        public short BlockLanguage
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockLanguage;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockLanguage = value;
        }

        /// <inheritdoc cref="IFExtCalleeOfflineBlock.BlockNumber"/>
        public uint BlockNumber
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockNumber;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockNumber = value;
        }

        /// <inheritdoc cref="IFExtCalleeOfflineBlock.BlockType"/>
        public short BlockType
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockType;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockType = value;
        }

        /// <inheritdoc cref="IFExtCalleeOfflineBlock.BlockVersion"/>
        public string BlockVersion
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BlockVersion;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BlockVersion = value;
       }


        /// <inheritdoc cref="IFExtCalleeOfflineBlock.HasInterfaceTimestamp"/>
        public bool HasInterfaceTimestamp
        {
            get
            {
                // The timestamp is read and discarded, and then true is returned. This property
                // never returns false; if the read throws, the exception reaches the caller
                // instead.
                _ = CoreObject.GetAttributeSet<IFBlockInfo>().InterfaceTimestamp;
                return true;
            }
        }

        public System.DateTime InterfaceTimestamp
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().InterfaceTimestamp;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().InterfaceTimestamp = value;
        }

        /// <summary>
        /// Name of the runtime group that uses this block. Not used from TIA onwards.
        /// </summary>
        public string UsedInRuntimegroup 
        {
            // A null stored value reads as an empty string, while the setter stores whatever it is
            // given, including null.
            get => CoreObject.GetAttributeSet<IFBlockInfo>().UsedInRuntimeGroup ?? string.Empty;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().UsedInRuntimeGroup = value;
        }

        public string OriginalBlockName
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().OriginalBlockName;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().OriginalBlockName = value;
        }

        public bool UsePersistedBSignatureDescriptor
        {
            // This flag comes from the ICompileStorage attribute set, not from IFBlockInfo like
            // its neighbours.
            get => CoreObject.GetAttributeSet<ICompileStorage>().UsePersistedBSignatureDescriptor;
            set => CoreObject.GetAttributeSet<ICompileStorage>().UsePersistedBSignatureDescriptor = value;
        }

        public bool IsHiddenFromUser
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().IsHiddenFromUser;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().IsHiddenFromUser = value;
        }

        public string LibraryBlockComment
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().LibraryBlockComment;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().LibraryBlockComment = value;
        }

        public int BufferLenForCrcCalculation
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().BufferLenForCrcCalculation;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().BufferLenForCrcCalculation = value;
        }


        public CoreXmlBlob GlobalAndCallTreeStorage
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().GlobalAndCallTreeStorage;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().GlobalAndCallTreeStorage = value;
        }

        public CoreXmlBlob OldBlockNameLookupTable
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().OldBlockNameLookupTable;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().OldBlockNameLookupTable = value;
        }

        public CoreXmlBlob OldOriginalBlockNameLookupTable
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().OldOriginalBlockNameLookupTable;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().OldOriginalBlockNameLookupTable = value;
        }

        public uint InterfaceChecksum
        {
            get => CoreObject.GetAttributeSet<IFBlockInfo>().InterfaceChecksum;
            set => CoreObject.GetAttributeSet<IFBlockInfo>().InterfaceChecksum = value;
        }

        public void CreateSignature(string name, string value, ISyntaxCheck syntaxCheck)
        {
            // The new signature core object is created from this object's context and this object,
            // then wrapped by the factory before its fields are set.
            var signature = FailsafeObjectFactory.Create<IFModuleSignature>(FSignature.CreateInstance(CoreObject.Context, CoreObject));
            signature.Name = name;
            signature.ValueString = value;

            // SignatureValue is set only when a syntax check is supplied and InitValue accepts the
            // text as a TimeOfDay value, and it is stored as an int. Otherwise the signature keeps
            // only its name and text.
            if (syntaxCheck is not null && syntaxCheck.InitValue(value, TypeClass.TimeOfDay, out var initInfo, false))
            {
                signature.SignatureValue = (int) initInfo.DwordVal;
            }
        }
    }
}
