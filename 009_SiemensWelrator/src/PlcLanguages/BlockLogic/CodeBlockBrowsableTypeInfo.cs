/*
 * Wraps a core object as browsable type information. Five of the members look up the object's
 * IBrowsable service again on each call and forward to the type info it returns. TypeName instead
 * builds its own string from the object's type and its block source data. The constructor requires
 * an object, but the CoreObject setter has no check on the value it stores.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class CodeBlockBrowsableTypeInfo : IBrowsableTypeInfo
    {
        ICoreObject m_CoreObject;
        public ICoreObject CoreObject
        {
            set
            {
                m_CoreObject = value;
            }
            get
            {
                return m_CoreObject;
            }
        }

        /// <summary>
        /// Rejects null here, so a freshly built instance always has an object for the forwarding
        /// calls to use.
        /// </summary>
        public CodeBlockBrowsableTypeInfo(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            m_CoreObject = coreObject;
        }

        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return ((IBrowsable)CoreObject.GetCoreService(typeof(IBrowsable))).GetBrowsableType().GetBaseTypes();
        }

        public ImageResource GetIcon()
        {
            return ((IBrowsable)CoreObject.GetCoreService(typeof(IBrowsable))).GetBrowsableType().GetIcon();
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return ((IBrowsable)CoreObject.GetCoreService(typeof(IBrowsable))).GetBrowsableType().GetLocalizedAttributeName(attributeName);
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            return ((IBrowsable)CoreObject.GetCoreService(typeof(IBrowsable))).GetBrowsableType().GetLocalizedTypeName(plural);
        }

        public string GetNameOfNameAttribute()
        {
            return ((IBrowsable)CoreObject.GetCoreService(typeof(IBrowsable))).GetBrowsableType().GetNameOfNameAttribute();
        }

        public string TypeName
        {
            get
            {
                // The block data is read again on every get rather than cached.
                IGeneralBlockSourceData blockData = CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
                // Joins the type's full name and the block type with a dot, so a full name N and
                // block type B give "N.B".
                return this.CoreObject.GetObjectType().FullName + "." + blockData.BlockType.ToString();
            }
        }
    }

}
