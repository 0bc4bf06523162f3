using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// The result of an extension call.
   /// </summary>
   [PublicUse]
   public enum ExtensionReturnCode : byte
   {
      /// <summary>
      /// The result is undefined.
      /// </summary>
      Undef = 0,

      /// <summary>
      /// The extension did not handle the call.
      /// </summary>
      NotHandled = 1,

      /// <summary>
      /// The extension handled the call successfully.
      /// </summary>
      HandledWithSuccess = 2,

      /// <summary>
      /// The extension handled the call with an error.
      /// </summary>
      HandledWithError = 3,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      Error = 4,
      Exception = 5,
      Failed = 6,
      OK_NO_MORE_EXTENSIONS = 7,
      Success = 8,
      HandledNoError = HandledWithSuccess,
   }
}
