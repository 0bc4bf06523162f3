/*
 * Wraps the IOBInfoData attribute set of a code block and passes its PIP and OB interface type
 * through explicit interface members. FromCodeBlock hands the code block itself to the model
 * access, filtered to objects that implement IOBInfoData. Unlike the loadable binary accessors, it
 * follows no relation.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.ModelAccess.Blocks
{
    [System.Obsolete("Duplicated layer for data access. Please use appropriate existing interface IPlusCodeBlock.OBData")]
    public class OBInfoDataAccess : IOBInfoDataAccess
    {
        private readonly IOBInfoData m_Attr;

        [System.Obsolete("Duplicated layer for data access. Please use appropriate existing interface IPlusCodeBlock.OBData.PIP")]
        uint IOBInfoDataAccess.PIP
        {
            get
            {
                return m_Attr.PIP;
            }
            set
            {
                m_Attr.PIP = value;
            }
        }

        string IOBInfoDataAccess.OBInterfaceType
        {
            get
            {
                return m_Attr.OBInterfaceType;
            }
            set
            {
                m_Attr.OBInterfaceType = value;
            }
        }

        private OBInfoDataAccess(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            
            // Fetched once; every property read and write goes to this set.
            m_Attr = coreObject.GetAttributeSet<IOBInfoData>();
        }

        public static IModelAccess<IOBInfoDataAccess> FromCodeBlock(ICoreObject codeBlock)
        {
            // The lambda is the factory that turns each provided object into a wrapper.
            return new ModelAccessImpl<IOBInfoDataAccess>(
                AttributeSetAwareInstanceProvider.Implementing<IOBInfoData>(
                    new ExistingInstanceProvider(codeBlock)),
                obj => new OBInfoDataAccess(obj));
        }
    }
}
