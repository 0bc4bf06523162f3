using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Version;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Support class for the referenced version!
    /// </summary>
    public class UserDataTypeV13Sp1TypeConvertSupport : V13Sp1TypeConvertSupportBase, IV13Sp1TypeConvertSupport
    {
      /// <summary>
      /// Retrieves the type creator for converting the current type.
      /// </summary>
      /// <returns>The type creator.</returns>
      public override ITypeCreator GetTypeCreatorForConvert()
      {
         // Conversion uses the same creator as normal type creation, so converted types have the
         // same structure as newly created ones.
         return new UserDataTypeTypeCreator();
      }
   }
}
