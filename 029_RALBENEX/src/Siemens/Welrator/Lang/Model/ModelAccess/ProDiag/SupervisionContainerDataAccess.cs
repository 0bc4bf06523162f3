/*
 * Exposes a supervision container's data version, which is stored as a 64-bit encoded number in
 * the object's expando attributes under the name DataVersion. The static factory wraps an object
 * that already exists, so no instance is ever created, and the accessor is built lazily on first
 * use.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.Model.ModelAccess.ProDiag
{
    public class SupervisionContainerDataAccess : ISupervisionContainerDataAccess
    {
        private IGenericAttributeSet m_CoreExpandoAttributes;

        private const string c_AttributeNameDataVersion = "DataVersion";

        #region ISupervisionContainerDataAccess Members

        public Version DataVersion
        {
            get 
            { 
                // Unboxes the stored attribute as long, so the value must have been written as a
                // long, which the setter does through EncodeVersion.
                return VersionEncoding.DecodeVersion((long)(m_CoreExpandoAttributes.GetAttribute(c_AttributeNameDataVersion))); 
            }
            set 
            { 
                m_CoreExpandoAttributes.SetAttribute(c_AttributeNameDataVersion, VersionEncoding.EncodeVersion(value)); 
            }
        }
        #endregion

        private SupervisionContainerDataAccess(ICoreObject supervisionContainerCoreObject)
        {
            if (supervisionContainerCoreObject == null)
            {
                throw new ArgumentNullException("supervisionContainerCoreObject");
            }
            var coreObject = supervisionContainerCoreObject as ICoreObject;
            // Held as a generic attribute set so that the version can be read and written by
            // attribute name.
            m_CoreExpandoAttributes = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
        }

        public static IModelAccess<ISupervisionContainerDataAccess> FromSupervisionContainer(ICoreObject supervisionContainer)
        {
            return new ModelAccessImpl<ISupervisionContainerDataAccess>(
                        new ExistingInstanceProvider(supervisionContainer),
                        coreObject => new SupervisionContainerDataAccess(coreObject));
        }        
    }
}
