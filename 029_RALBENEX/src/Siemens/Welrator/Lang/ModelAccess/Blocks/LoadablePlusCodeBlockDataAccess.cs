/*
 * Exposes the ILoadablePlusCodeBlockData attribute set of a code block's loadable binary. It also
 * exposes four values kept as expando attributes on the same object: an encryption tag and three
 * CRCs. Typed properties pass straight through to the attribute set. The expando-backed properties
 * are looked up by string key on each access. FromCodeBlock reaches the binary through the code
 * block's LoadableBinaries relation and never creates one. Unlike the code block data access, it
 * does not filter the related objects by attribute set.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess;

namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    public class LoadablePlusCodeBlockDataAccess : ILoadablePlusCodeBlockDataAccess
    {
        /// <summary>
        /// Keys of the expando attributes; renaming one would hide values already stored under the
        /// old key.
        /// </summary>
        private const string m_KeyEncryptionTag = "MAC";
        private const string m_KeyCodeCrc = "FailSafeCrcCode";
        private const string m_KeyOptiInfoCrc = "FailSafeCrcOpti";
        private const string m_KeyClosedImmediateCrc = "ClosedImmediateCrc";

        private readonly ILoadablePlusCodeBlockData m_Attr;
        private readonly IGenericAttributeSet m_GenericAttr;

        long ILoadablePlusCodeBlockDataAccess.PenaltyBytes
        {
            get
            {
                return m_Attr.PenaltyBytes;
            }
            set
            {
                m_Attr.PenaltyBytes = value;
            }
        }

        ulong ILoadablePlusCodeBlockDataAccess.UnencryptedCodeBinaryLength
        {
            get
            {
                return m_Attr.UnencryptedCodeBinaryLength;
            }
            set
            {
                m_Attr.UnencryptedCodeBinaryLength = value;
            }
        }

        int ILoadablePlusCodeBlockDataAccess.LocalNenaDataLength
        {
            get
            {
                return m_Attr.LocalNenaDataLength;
            }
            set
            {
                m_Attr.LocalNenaDataLength = value;
            }
        }

        CoreBlob ILoadablePlusCodeBlockDataAccess.OwnSignatureData
        {
            get
            {
                return m_Attr.OwnSignatureData;
            }
            set
            {
                m_Attr.OwnSignatureData = value;
            }
        }

        CoreBlob ILoadablePlusCodeBlockDataAccess.OpenImmediateData
        {
            get
            {
                return m_Attr.OpenImmediateData;
            }
            set
            {
                m_Attr.OpenImmediateData = value;
            }
        }

        CoreBlob ILoadablePlusCodeBlockDataAccess.CalleeListData
        {
            get
            {
                return m_Attr.CalleeListData;
            }
            set
            {
                m_Attr.CalleeListData = value;
            }
        }

        CoreBlob ILoadablePlusCodeBlockDataAccess.BindingMac
        {
            get { return m_Attr.BindingMac; }
            set { m_Attr.BindingMac = value; }
        }

        byte[] ILoadablePlusCodeBlockDataAccess.EncryptionTag
        {
            get
            {
                // Anything stored under the key that is not a CoreBlob is treated like a missing
                // tag and reported as null.
                var attr = m_GenericAttr.GetAttribute(m_KeyEncryptionTag) as CoreBlob;
                return (attr == null) ? null : attr.ReadToArray();
            }
            set 
            {
                if (value != null)
                {
                    // The bytes are wrapped in a new CoreBlob. Assigning null stores null under
                    // the key, so the getter then returns null.
                    m_GenericAttr.SetAttribute(m_KeyEncryptionTag, new CoreBlob(value));
                }
                else
                {
                    m_GenericAttr.SetAttribute(m_KeyEncryptionTag, null);
                }
            }
        }

        uint ILoadablePlusCodeBlockDataAccess.CodeCrc
        {
            // The CRC is stored as a boxed uint and read back through AsUint, so a CRC that was
            // never set reads as 0.
            get { return AsUint(m_GenericAttr.GetAttribute(m_KeyCodeCrc)); }
            set { m_GenericAttr.SetAttribute(m_KeyCodeCrc, value); }
        }

        uint ILoadablePlusCodeBlockDataAccess.OptiInfoCrc
        {
            get { return AsUint(m_GenericAttr.GetAttribute(m_KeyOptiInfoCrc)); }
            set { m_GenericAttr.SetAttribute(m_KeyOptiInfoCrc, value); }
        }

        uint ILoadablePlusCodeBlockDataAccess.ClosedImmediateCrc
        {
            get { return AsUint(m_GenericAttr.GetAttribute(m_KeyClosedImmediateCrc)); }
            set { m_GenericAttr.SetAttribute(m_KeyClosedImmediateCrc, value); }
        }

        /// <summary>
        /// Null, meaning the key was never set, maps to 0. Any other value must be a boxed uint,
        /// because the unboxing cast throws InvalidCastException for another type, for example a
        /// boxed int.
        /// </summary>
        private uint AsUint(object value)
        {
            if (value == null)
            {
                return 0u; 
            }
            else
            {
                return (uint)value;
            }
        }
            
        private LoadablePlusCodeBlockDataAccess(ICoreObject loadableObj)
        {
            if (loadableObj == null)
            {
                throw new ArgumentNullException("loadableObj");
            }

            m_Attr = loadableObj.GetAttributeSet<ILoadablePlusCodeBlockData>();
            // The expando attributes come from the ICoreExpandoAttributes set and are used as an
            // IGenericAttributeSet for get and set by key. Both sets are fetched once here and
            // held by the wrapper.
            m_GenericAttr = loadableObj.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet;
        }

        public static IModelAccess<ILoadablePlusCodeBlockDataAccess> FromCodeBlock(ICoreObject codeBlockCoreObject)
        {
            // Uses the shared InstanceCreationNotAllowed callback, so this access never gives a
            // code block without a linked binary a new one.
            return new ModelAccessImpl<ILoadablePlusCodeBlockDataAccess>(
                new RelationAwareInstanceProvider(
                    new ExistingInstanceProvider(codeBlockCoreObject),
                    Automation.DomainModel.Parent4LoadableBinaryData.LoadableBinaries,
                    RelationAwareInstanceProvider.InstanceCreationNotAllowed),
                loadableObj => new LoadablePlusCodeBlockDataAccess(loadableObj));
        }
    }
}
