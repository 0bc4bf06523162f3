/*
 * Supplies fixed, empty type information for grid rows. It reports no base types, no icon and
 * empty names, and TypeName comes from the runtime type of this class.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables
{
    internal class HwcnCommonGridRowBrowsableTypeInfo : IBrowsableTypeInfo
    {
        #region IBrowsableTypeInfo Members
        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return null;
        }

        public string GetNameOfNameAttribute()
        {
            return string.Empty;
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            // The empty literal is converted to MultiLanguageString, so the result is empty
            // whatever plural or attribute name is passed.
            return string.Empty;
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return string.Empty;
        }

        public ImageResource GetIcon()
        {
            return null;
        }


        /// <summary>
        /// The full type name of object related to the type information.
        /// </summary>
        public string TypeName
        {
            get
            {
                // GetType() returns the runtime type, so a subclass would report its own full
                // name.
                return this.GetType().FullName;
            }
        }
        #endregion
    }
}
