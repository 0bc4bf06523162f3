using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.CommonServices.Library.Support.Instance;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   /// <summary>
   /// Provides by-copy support for user data type library types; the document import and export
   /// handlers come from the working context rather than from this class.
   /// </summary>
   public class UserDataTypeTypeSupportProvider : ByCopyTypeSupportProviderBase, ITypeSupportProvider
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="UserDataTypeTypeSupportProvider"/> class.
      /// </summary>
      /// <param name="typeObject">The browsable to forward to the type overview.</param>
      public UserDataTypeTypeSupportProvider(ITypeObject typeObject)
            : base(typeObject)
      {

      }

      /// <summary>
      /// Gets the type creator.
      /// </summary>
      /// <returns>Creator for an <see cref="ITypeObject" /></returns>
      public override ITypeCreator GetTypeCreator()
      {
         return new UserDataTypeTypeCreator();
      }

      /// <summary>
      /// Gets the version creator.
      /// </summary>
      /// <returns>Returns the VersionCreator </returns>
      public override IVersionCreator GetVersionCreator()
      {
         return new UserDataTypeVersionCreator();
      }

      /// <summary>
      /// Gets the duplicate type support.
      /// </summary>
      /// <returns>Returns the <see cref="IDuplicateTypeSupport"/></returns>
      public override IDuplicateTypeSupport GetDuplicateTypeSupport()
      {
         // Duplicating a type uses the generic by-copy support, with nothing specific to user data
         // types.
         return new ByCopyDuplicateTypeSupport();
      }

       /// <summary>
       /// Gets the create version support from document service
       /// </summary>
       /// <returns>Returns the <see cref="ICreateVersionFromDocumentSupport"/></returns>
       public override ICreateVersionFromDocumentSupport GetCreateVersionFromDocumentSupport()
       {
           // The factory is resolved from the type's own working context on every call, so the
           // type must be attached to one.
           ILibraryVersionProviderFactory libraryVersionProviderFactory = TypeObject.CoreObject.GetWorkingContext().DlcResolver.Get<ILibraryVersionProviderFactory>();
           return libraryVersionProviderFactory.GetCreateVersionFromDocumentSupportHandler(TypeObject);
       }

       /// <summary>
       /// Gets the export as document support from document service
       /// </summary>
       /// <returns>Returns the <see cref="IExportAsDocumentSupport"/></returns>
       public override IExportAsDocumentSupport GetExportAsDocumentSupport()
       {
           // Resolved in the same way as for import, so both handlers come from the same factory.
           ILibraryVersionProviderFactory libraryVersionProviderFactory = TypeObject.CoreObject.GetWorkingContext().DlcResolver.Get<ILibraryVersionProviderFactory>();
           return libraryVersionProviderFactory.GetExportAsDocumentSupportHandler(TypeObject);
       }
    }
}
