/*
 * Chooses the builders and directors used to produce a block's documents according to its block
 * type. UDT and data blocks get their own attribute, interface and director classes. Any other
 * block type falls back to the code block builders, and only UDT and data blocks get a director at
 * all. The folder for a block is a relative path built from URL-safe Base64 forms of the target,
 * unit and block Guids.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
    using Siemens.Welrator.Lang.Documents.DOL;
    using Siemens.Welrator.Lang.Documents.DOLExternal;
    using Siemens.Welrator.Lang.Documents.DOLInternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.IO;

    internal class DocumentFactory : SplDocumentFactory, IDocumentFactory
    {
        /// <summary>
        /// Created once per factory instance and handed out unchanged through the
        /// CoreObjectExtensionWrapper property.
        /// </summary>
        private readonly DACPrivate.ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper = new DAC.CoreObjectExtensionWrapper();

        /// <inheritdoc/>
        public DACPrivate.ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => m_CoreObjectExtensionWrapper;

        /// <inheritdoc/>
        IContentBuilder IDocumentFactory.GetMemberContentBuilder(IIECPLObject businessLogicObject)
        {
            // The member builder receives a fresh property handler and this factory itself.
            return new MemberContentBuilder(businessLogicObject, new PropertyHandler(), this);
        }

        /// <inheritdoc/>
        public IDirector GetDirector(IIECPLObject businessLogicObject, IResourceDocumentContent resourceDocumentContent)
        {
            // Both sides go through ToBlockType, so the comparison is made on the converted block
            // type rather than on the raw class value.
            if (businessLogicObject.Blocktype.ToBlockType() == BlockClass.Udt.ToBlockType())
            {
                return new UdtDirector(this, businessLogicObject, resourceDocumentContent);
            }
            else if (businessLogicObject.Blocktype.ToBlockType() == BlockClass.Db.ToBlockType())
            {
                return new DataBlockDirector(this, businessLogicObject, resourceDocumentContent);
            }

            // Any block type other than UDT or data block yields no director, so callers must
            // handle a null result.
            return null;
        }

        /// <inheritdoc/>
        IFolder IDocumentFactory.GetFolder(ICoreObject coreObject)
        {
            string rootPath = GetRelativePath(coreObject);
            return new Folder() { Path = rootPath };
        }

        /// <inheritdoc/>
        IContentBuilder IDocumentFactory.GetAttributeContentBuilder(IIECPLObject businessLogicObject)
        {
            if (businessLogicObject.Blocktype.ToBlockType() == BlockClass.Udt.ToBlockType())
            {
                return new UdtAttributeBuilder(businessLogicObject);
            }
            else if (businessLogicObject.Blocktype.ToBlockType() == BlockClass.Db.ToBlockType())
            {
                return new DatablockAttributesBuilder(businessLogicObject);
            }

            // Every block type other than UDT and data block is treated as a code block here.
            return new CodeblockAttributesBuilder(businessLogicObject);
        }

        /// <inheritdoc/>
        IContentBuilder IDocumentFactory.GetInterfaceBuilder(IIECPLObject businessLogicObject)
        {
            // The interface builders receive a new plain SplDocumentFactory instead of this
            // factory.
            SplDocumentFactory splDocumentFactory = new SplDocumentFactory();
            if (businessLogicObject.Blocktype.ToBlockType() == BlockClass.Udt.ToBlockType())
            {
                return new UdtInterfaceBuilder(businessLogicObject, splDocumentFactory);
            }
            else if (businessLogicObject.Blocktype.ToBlockType() == BlockClass.Db.ToBlockType())
            {
                return new DatablockInterfaceBuilder(businessLogicObject, splDocumentFactory);
            }

            return new CodeBlockInterfaceBuilder(businessLogicObject, splDocumentFactory);
        }

        /// <inheritdoc/>
        IContentBuilder IDocumentFactory.GetMlcContentBuilder(IIECPLObject businessLogicObject)
        {
            // The parser is loaded by its name through the working context's DLC manager. If the
            // loaded object is not an IYamlParser, the as cast gives null and the
            // MlcContentBuilder constructor throws ArgumentNullException.
            return new MlcContentBuilder(businessLogicObject.CoreObject.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.Documents.DOL.YamlParser") as IYamlParser);
        }

        /// <summary>
        /// Method for creating the relative path of the application component for fetching the MLC xml file.
        /// </summary>
        /// <param name="coreObject">Core object of the block.</param>
        /// <returns>Returns the relative path of the application component.</returns>
        private string GetRelativePath(ICoreObject coreObject)
        {
            // Getting base 64 encoded target Guid.
            string rootPath = GetBase64GuidString(coreObject.GetTarget().Guid);
            var unit = IecplUtilities.GetIECPLObject(coreObject).UnitCodeElement?.Unit;

            // The unit level is added only for a unit that exists and is not the default one,
            // giving target/UNITS/unit/TYPES/block; a missing code element or unit gives
            // target/TYPES/block.
            if (unit != null && !unit.IsDefaultUnit)
            {
                // Getting base 64 encoded unit Guid.
                string unitGuid = GetBase64GuidString(unit.GetService<ICoreObject>().Guid);

                rootPath = Path.Combine(rootPath, "UNITS", unitGuid);
            }

            // Getting base 64 encoded code block Guid.
            string codeBlockGuid = GetBase64GuidString(coreObject.Guid);

            return Path.Combine(rootPath, "TYPES", codeBlockGuid);
        }

        /// <summary>
        /// Private method to get the passed guid in base 64 string format.
        /// </summary>
        /// <param name="guid">Guid to be encoded.</param>
        /// <returns>Encoded value of the passed Guid value in string format.</returns>
        private static string GetBase64GuidString(Guid guid)
        {
            // A Guid's 16 bytes encode to 24 Base64 characters ending in "==", which are trimmed
            // to 22. The characters '/' and '+' become '_' and '-' so the text can serve as one
            // path segment, since '/' would split it into folders.
            return Convert.ToBase64String(guid.ToByteArray()).Replace("/", "_").Replace("+", "-").TrimEnd('=');
        }
    }
}
