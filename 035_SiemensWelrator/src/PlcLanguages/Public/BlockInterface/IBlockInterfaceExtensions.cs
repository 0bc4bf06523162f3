using Siemens.Automation.CommonServices.Extension;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Interface which provides all blockinterface extensionpoints
   /// </summary>
   [PublicUse]
   public interface IBlockInterfaceExtensions
   {
      /// <summary>
      /// Get the validation extension
      /// </summary>
      IValidationExtension ValidationExtension { get; }
      /// <summary>
      /// Get the structural volatile value extension
      /// </summary>
      IValueExtension ValueExtension { get; }
      /// <summary>
      /// Get the structural interceptor
      /// </summary>
      IStructureChangeInterceptorExtension StructureInterceptorExtension { get; }
      /// <summary>
      /// Get the type restriction extension
      /// </summary>
      ITypeRestrictionExtension TypeRestrictionExtension { get; }
      /// <summary>
      /// Retrieve the datablock synchronize extension
      /// </summary>
      IDatablockSyncExtension DatablockSyncExtension { get; }
      /// <summary>
      /// Retrieve the blockinterface update extension
      /// </summary>
      IBlockInterfaceUpdateExtension BlockInterfaceUpdateExtension { get; }
      /// <summary>
      /// Retrieve the aldedor export interceptor
      /// </summary>
      IAldeDorExportInterceptor AldeDorExportInterceptor { get; }
      /// <summary>
      /// Retrieve the aldedor import interceptor
      /// </summary>
      IAldeDorImportInterceptor AldeDorImportInterceptor { get; }
   }
}
