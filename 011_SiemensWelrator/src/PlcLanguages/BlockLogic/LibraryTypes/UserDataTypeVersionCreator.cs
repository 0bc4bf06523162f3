using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   /// <summary>
   /// Creator for <see cref="IVersionObject"/> instances.
   /// </summary>
   public class UserDataTypeVersionCreator : ByCopyVersionCreator, ILibraryTypeVersionCreator
   {
      /// <summary>
      /// Creates the version trait core object. This method is used within <see cref="VersionObject(IOLBTypeObject,LibraryVersion,IObjectContext)"/> constructors.
      /// </summary>
      /// <param name="parent">Version trait parent.</param>
      /// <param name="context">Context of the version trait, <c>Context.Current</c> if not specified otherwise.</param>
      /// <param name="createParams">The create params.</param>
      /// <returns>
      /// A version trait core object that implement <see cref="IIECPLLibraryTypeData" />
      /// </returns>
      protected override ICoreObject CreateVersionCoreObject(ICoreObject parent, ICoreContext context, ICreateParams createParams)
      {
         // Each version is created as a by-copy version object under the given parent.
         return UserTypeDataByCopyVersionObject.CreateInstance(context, parent, createParams);
      }

      /// <summary>
      /// Creates the version trait core object.
      /// </summary>
      /// <param name="typeObject">The type object.</param>
      /// <param name="versionNumber">The version number.</param>
      /// <returns>
      /// IVersionObject
      /// </returns>
      IVersionObject ILibraryTypeVersionCreator.CreateVersionCoreObject(ITypeObject typeObject, LibraryVersion versionNumber)
      {
         // A null type or a null version number gives null rather than an exception, so callers
         // must check the result.
         if (typeObject == null || versionNumber == null)
         {
            return null;
         }

         return CreateVersionObject(typeObject, versionNumber);
      }
   }
}
