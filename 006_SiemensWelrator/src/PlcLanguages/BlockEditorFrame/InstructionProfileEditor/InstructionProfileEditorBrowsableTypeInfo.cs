using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Provides type information about the InstructionProfileEditor.Browsable class.
    /// </summary>
    public class InstructionProfileEditorBrowsableTypeInfo : IBrowsableTypeInfo
    {
        #region fields
        /// <summary>
        /// A single shared empty array is returned on every call, so no new array is allocated per
        /// call.
        /// </summary>
        private readonly IBrowsableTypeInfo[] m_EmptyBrowsableTypes;
        #endregion

        #region constructor
        /// <summary>
        /// Default constructor of the <c>InstructionProfileEditorBrowsableTypeInfo</c> class.
        /// </summary>
        public InstructionProfileEditorBrowsableTypeInfo()
        {
            m_EmptyBrowsableTypes = new IBrowsableTypeInfo[0];
        }
        #endregion

        #region IBrowsableTypeInfo Member

        /// <summary>
        /// Gets the type name as a string.
        /// </summary>
        public string TypeName
        {
            get { return typeof(InstructionProfileEditorBrowsable).FullName; }
        }

        /// <summary>
        /// Gets a set of IBrowsableTypeInfo objects containing type information
        /// describing the base types of this object.
        /// </summary>
        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return m_EmptyBrowsableTypes;
        }

        /// <summary>
        /// Gets the name of the Name property.
        /// </summary>
        public string GetNameOfNameAttribute()
        {
            return InstructionProfileEditorBrowsable.s_NamePropertyName;
        }

        /// <summary>
        /// Gets a localized name for this type.
        /// </summary>
        /// <param name="plural">true if the singular form of the name is wanted.
        /// false to receive the plural form.
        /// </param>
        /// <returns>The name of the type.</returns>
        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            // The plural is formed by appending "s" to the full type name; the result is not
            // translated.
            return plural ? new MultiLanguageString(TypeName + "s") : new MultiLanguageString(TypeName); //$NON-NLS$
        }

        /// <summary>
        /// Gets a localized version of the specified attribute name.
        /// </summary>
        /// <param name="attributeName">
        /// The non-localized name of the attribute.
        /// </param>
        /// <returns>the localized version of the attribute name.</returns>
        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            // The attribute name is passed through as it is, with no localization.
            return new MultiLanguageString(attributeName);
        }

        /// <summary>
        /// Gets the icon assigned to this type.
        /// </summary>
        public ImageResource GetIcon()
        {
            // This type has no icon of its own.
            return null;
        }
        #endregion
    }
}
