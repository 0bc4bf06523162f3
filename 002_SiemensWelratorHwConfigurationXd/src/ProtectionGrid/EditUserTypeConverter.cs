using System.ComponentModel; 
 
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// implements the type converter for a EditUserTypeEditor
    /// </summary>
    internal class EditUserTypeConverter : TypeConverter
    {
         /// <summary>
         /// Determines whether the list of standard values returned from <see cref = "TypeConverter.GetStandardValues()"/> is an exclusive list.
         /// </summary>
         /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
         /// <returns>
         /// 	<see langword="true"/>, because the list returned from <see cref="TypeConverter.GetStandardValues()"/>
         /// </returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
         {
             // True limits the property to the standard values list, so the grid offers a fixed
             // choice rather than free text.
             return true;
         }
    }
}
