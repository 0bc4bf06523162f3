using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   /// <summary>
   /// Creator for <see cref="ITypeObject"/> instances on type level.
   /// </summary>
   public class UserDataTypeTypeCreator : TypeCreatorBase
   {
      /// <summary>
      /// Creates the core object. This method is used within <see cref="TypeObject(IBrowsable,IObjectContext,IVersionNumber)"/> constructors.
      /// </summary>
      /// <param name="context">Context of the new object <c>Context.Current</c> if not specified otherwise.</param>
      /// <param name="targetCoreObject">The target core object.</param>
      /// <param name="createParams">The create params.</param>
      /// <returns>
      /// A core object that should implement <see cref="IIECPLLibraryTypeData" />
      /// </returns>
      protected override ICoreObject CreateTypeCoreObject(ICoreContext context, ICoreObject targetCoreObject, ICreateParams createParams)
      {
         // Type objects for user data types are always created by copying, through the by-copy
         // type object.
         return UserTypeDataByCopyTypeObject.CreateInstance(context, targetCoreObject, createParams);
      }
   }
}
