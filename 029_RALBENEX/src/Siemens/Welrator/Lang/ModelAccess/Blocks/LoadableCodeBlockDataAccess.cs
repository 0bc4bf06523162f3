/*
 * Gives typed read and write access to the ILoadableCodeBlockData attribute set of a code block's
 * loadable binary: local classic data length, block debug information and compiler settings. The
 * long version numbers are turned into Version values through VersionEncoding. FromCodeBlock
 * builds the model access from a chain of providers. The chain starts at the code block, follows
 * its LoadableBinaries relation and accepts only objects that carry that attribute set. The lambda
 * then wraps each accepted object.
 */
using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

using Siemens.Welrator.Lang.Model.ModelAccess;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    public class LoadableCodeBlockDataAccess : ILoadableCodeBlockDataAccess
    {
        private readonly ILoadableCodeBlockData m_Attr;

        private LoadableCodeBlockDataAccess(ICoreObject loadableBinaryCoreObject)
        {
            if (loadableBinaryCoreObject == null)
            {
                throw new ArgumentNullException("loadableBinaryCoreObject");
            }

            // The attribute set is taken once and kept, so the wrapper stays bound to this
            // object's set. A binary without the set is rejected here rather than failing later on
            // property access.
            m_Attr = loadableBinaryCoreObject.GetAttributeSet<ILoadableCodeBlockData>();
            if (m_Attr == null)
            {
                throw new ArgumentException("Expect ILoadableCodeBlockData", "loadableBinaryCoreObject");
            }
        }

        int ILoadableCodeBlockDataAccess.LocalClassicDataLength
        {
            get { return m_Attr.LocalClassicDataLength; }
            set { m_Attr.LocalClassicDataLength = value; }
        }

        /// <summary>
        /// Versions are stored as a long and converted on every get and set, so the stored form is
        /// whatever VersionEncoding produces.
        /// </summary>
        Version ILoadableCodeBlockDataAccess.BlockDebugInformationVersion
        {
            get { return VersionEncoding.DecodeVersion(m_Attr.BlockDebugInformationDataVersion); }
            set { m_Attr.BlockDebugInformationDataVersion = VersionEncoding.EncodeVersion(value); }
        }

        CoreXmlBlob ILoadableCodeBlockDataAccess.BlockDebugInformation
        {
            get { return m_Attr.BlockDebugInformation; }
            set { m_Attr.BlockDebugInformation = value; }
        }

        Version ILoadableCodeBlockDataAccess.CompilerSettingsVersion
        {
            get { return VersionEncoding.DecodeVersion(m_Attr.CompilerSettingsVersion); }
            set { m_Attr.CompilerSettingsVersion = VersionEncoding.EncodeVersion(value); }
        }

        CoreXmlBlob ILoadableCodeBlockDataAccess.CompilerSettings
        {
            get { return m_Attr.CompilerSettings; }
            set { m_Attr.CompilerSettings = value; }
        }

        public static IModelAccess<ILoadableCodeBlockDataAccess> FromCodeBlock(ICoreObject codeBlock)
        {
            return new ModelAccessImpl<ILoadableCodeBlockDataAccess>(
                AttributeSetAwareInstanceProvider.Implementing<ILoadableCodeBlockData>(
                    new RelationAwareInstanceProvider(
                        new ExistingInstanceProvider(codeBlock),
                        Parent4LoadableBinaryData.LoadableBinaries,
                        CreationOfObjectInstanceNotAllowed)),
                obj => new LoadableCodeBlockDataAccess(obj));
        }

        /// <summary>
        /// Passed as the creation callback, so when no loadable binary exists, this access cannot
        /// create one and throws InvalidOperationException instead.
        /// </summary>
        private static ICoreObject CreationOfObjectInstanceNotAllowed(ICoreContext context, ICoreObject parent, CreateParams createparams)
        {
            throw new InvalidOperationException("Creation of LoadableBinary is not allowed this way");
        }
    }
}
