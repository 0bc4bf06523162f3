/*
 * Builds VelvoTroEntityProvider instances that pair fail-safe fingerprint data with an
 * FFingerprintToXmlConverter. The data comes either from a live engineering object or from XML
 * written earlier. GetFEntityProvider dispatches on the generic type argument. An ICoreObject goes
 * through the fail-safe object factory to an IFBlock or IUdt, and the values are read from that
 * object. An XElement is parsed by XmlToFingerprintDataConverter. Both paths use
 * FSysInfoDbFingerprintData for the block named SystemInfoDb, FBlockFingerprintData for other
 * blocks and FUdtFingerprintData for UDTs, and they return null for anything else.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Newtonsoft.Json;

namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This factory class allows to create a transformer of F<->FFingerprintdata and an XML converter.
    /// </summary>
    internal class DictionaryBlobFactory : AbstractFactory, IDictionaryBlobFactory
    {
        public DictionaryBlobFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        public VelvoTroEntityProvider GetFEntityProvider<T>(VelvoTroEntityInfo plcEntity, T destination)
        {
            if (plcEntity == null)
            {
                throw new ArgumentNullException("plcEntity");
            }

            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // The check compares the static type argument exactly. A call with T = object
            // therefore returns null even when destination holds an ICoreObject or XElement.
            if (typeof(T) == typeof(ICoreObject))
            {
                return CreateBlockOrUdtProvider(destination as ICoreObject);
            }

            if (typeof(T) == typeof(XElement))
            {
                return CreatePlcEntityProviderImpl(destination as XElement);
            }

            return null;
        }

        private VelvoTroEntityProvider CreateBlockOrUdtProvider(ICoreObject coreObject)
        {
            IFBlock fBlock;
            IUdt udt;

            // A core object is tried as a block first and only then as a UDT. Blocks whose type is
            // SdtDb or SdtFb are filtered out here and fall through to the UDT test.
            if (IsRelevantBlockType(coreObject, out fBlock))
            {
                IFBlockFingerprintData fBlockFingerprintData = null;
                // SystemInfoDb gets FSysInfoDbFingerprintData, which also carries the block folder
                // tree serialized to JSON by CreateFolderStructureJson.
                if (IsSystemInfoDb(GetFBlockIdentity(fBlock).BlockName))
                {
                    fBlockFingerprintData = new FSysInfoDbFingerprintData(
                        fBlock.BlockCrc.Crc, GetFBlockIdentity(fBlock), 
                        fBlock.HasFailsafeIntent, CreateFolderStructureJson(fBlock));
                }
                else
                {
                    // The functional signature is read from the block's IBlockSignatureSupplement
                    // and cast to int to match the int property of FBlockFingerprintData.
                    fBlockFingerprintData = new FBlockFingerprintData(
                        fBlock.BlockCrc.Crc,
                        (int)fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value,
                        GetFBlockIdentity(fBlock), fBlock.HasFailsafeIntent);
                }

                return new FPlcEntityProvider(Resolve<IFailsafeObjectFactory>(), fBlockFingerprintData, CreateNewFingerPrintXMLConverter());
            }

            if (IsRelevantUdtType(coreObject, out udt))
            {
                // IsRelevantUdtType has already required IsFailsafeCompliant, so the flag stored
                // on this path is always true.
                IFUdtFingerprintData fUdtFingerprintData = new FUdtFingerprintData(udt.IsFailsafeCompliant);
                return new FPlcEntityProvider(Resolve<IFailsafeObjectFactory>(), fUdtFingerprintData, CreateNewFingerPrintXMLConverter());
            }

            return null;
        }
        private bool IsSystemInfoDb(BlockName blockName)
        {
            return blockName == BlockName.SystemInfoDb;
        }

        private VelvoTroEntityProvider CreatePlcEntityProviderImpl(XElement entityXml)
        {
            // The XML counts only when its Id attribute is "Block" and it has a
            // FailsafeFingerprints child. An element without an Id attribute throws
            // NullReferenceException here.
            if (entityXml.Attribute("Id").Value == "Block" && entityXml.Element("FailsafeFingerprints") != null)
            {
                IXmlToFingerprintDataConverter converter = new XmlToFingerprintDataConverter(entityXml);

                if (converter.IsFBlock)
                {
                    BlockMainRole blockMainRole;
                    BlockOrigin blockOrigin;
                    BlockGroup blockGroup;
                    BlockName blockName;

                    // Returns null when any identity entry fails to parse as its enum. An identity
                    // entry that is missing entirely throws ArgumentException from the converter
                    // instead.
                    if (!converter.IsBlockIdentifiable(out blockMainRole, out blockOrigin, out blockGroup, out blockName))
                    {
                        return null;
                    }
                    var blockIdentity = new FBlockIdentity(blockMainRole, blockOrigin, blockGroup, blockName);
                    IFBlockFingerprintData fBlockFingerprintData;
                    // Mirrors the ICoreObject path: SystemInfoDb is recognised from the parsed
                    // BlockName, and its folder signatures are read back as the stored string,
                    // which is empty when absent.
                    if (blockIdentity.BlockName == BlockName.SystemInfoDb)
                    {
                         fBlockFingerprintData = new FSysInfoDbFingerprintData(
                            converter.GetBlockCrcFromXml(),
                            converter.GetFunctionalSignatureFromXml(),
                            blockIdentity, converter.BlockHasFailsafeIntent,converter.GetGroupSignatureFromXml());
                    }
                    else
                    {
                        fBlockFingerprintData = new FBlockFingerprintData(
                            converter.GetBlockCrcFromXml(),
                            converter.GetFunctionalSignatureFromXml(),
                            blockIdentity, converter.BlockHasFailsafeIntent);
                    }

                    return new FPlcEntityProvider(
                        Resolve<IFailsafeObjectFactory>(), 
                        fBlockFingerprintData, 
                        CreateNewFingerPrintXMLConverter());
                }

                // Reached only when the header type is not Db, ExtDb, Fb or Ob. IsFudt reads the
                // header again and requires Udt, otherwise the method returns null.
                if (converter.IsFudt)
                {
                    var fUdtFingerprintData = new FUdtFingerprintData(converter.GetFCompliantFromXml());
                    return new FPlcEntityProvider(Resolve<IFailsafeObjectFactory>(), fUdtFingerprintData, CreateNewFingerPrintXMLConverter());
                }
            }

            return null;
        }

        /// <summary>
        /// TryCreate is evaluated first, so udt is dereferenced only when the factory produced one.
        /// </summary>
        private bool IsRelevantUdtType(ICoreObject coreObject, out IUdt udt)
        {
            return
                Resolve<IFailsafeObjectFactory>().TryCreate(coreObject, out udt) &&
                udt.IsFailsafeCompliant;
        }

        private bool IsRelevantBlockType(ICoreObject coreObject, out IFBlock fBlock)
        {
            return
                Resolve<IFailsafeObjectFactory>().TryCreate(coreObject, out fBlock) &&
                !IsTypeOfSfxBlock(fBlock.BlockType);
        }

        /// <summary>
        /// SdtDb and SdtFb are the two block classes that IsRelevantBlockType excludes from
        /// fingerprinting.
        /// </summary>
        private bool IsTypeOfSfxBlock(BlockClass blockType)
        {
            return blockType == BlockClass.SdtDb || blockType == BlockClass.SdtFb;
        }

        /// <summary>
        /// Copies the four identity parts from the block's FBlockExtension. For SystemInfoDb it is
        /// called twice, building a fresh identity each time.
        /// </summary>
        private FBlockIdentity GetFBlockIdentity(IFBlock fBlock)
        {
            return new FBlockIdentity(
                fBlock.FBlockExtension.Role, fBlock.FBlockExtension.Origin,
                fBlock.FBlockExtension.Group, fBlock.FBlockExtension.BlockName);
        }

        protected override void RegisterServices()
        {
            //No services in this factory
        }

        /// <summary>
        /// Creates a new FFingerprintToXmlConverter.
        /// </summary>
        /// <returns>An FFingerprintToXmlConverter.</returns>
        private IFFingerprintToXmlConverter CreateNewFingerPrintXMLConverter()
        {
            return new FFingerprintToXmlConverter();
        }

        /// <summary>
        /// Builds the folder tree recursively from fBlock.FCpu.ProgamBlockFolder and serializes it
        /// with Json.NET. The resulting string is what later appears as the FolderSignatures entry.
        /// </summary>
        private string CreateFolderStructureJson(IFBlock fBlock)
        {
            IFolderTreeBuilder folderTreeBuilder = new FolderTreeBuilder();
            return JsonConvert.SerializeObject(folderTreeBuilder.BuildTreeRecursive(fBlock.FCpu.ProgamBlockFolder));
        }
    }
}
