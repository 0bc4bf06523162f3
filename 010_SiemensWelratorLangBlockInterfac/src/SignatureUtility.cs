/*
 * Reads the structure signature from the memory-layout signature service of a core object, or of a
 * declaration's core object. The raw byte form is returned as it is. The numeric form is also
 * checked against the declaration's structure-modified timestamp converted to PLC time, except in
 * the system-empty and optimized-interface modes.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using DateTimeExtensions = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions;

namespace Siemens.Welrator.Lang.BlockInterface
{
   internal static class SignatureUtility
   {
      public static byte[] StructureSignatureFrom( ICoreObject coreObject )
      {
         IMemoryLayoutSignature service = MemoryLayoutSignatureServiceFrom( coreObject );

         // Returns null when the object has no such service, because the null-conditional stops
         // before StructureSignature is read.
         return service?.StructureSignature.Signature;
      }

      public static ulong StructureSignatureValueFrom( IDeclaration declaration )
      {
         IMemoryLayoutSignature service = MemoryLayoutSignatureServiceFrom( declaration );

         ulong result = service.StructureSignature.SignatureValue;

         // Outside the two exempt modes, a value that differs from the converted timestamp is
         // treated as inconsistent: the method throws instead of returning it.
         if (service.Mode != MemoryLayoutSignatureMode.SystemEmpty && service.Mode != MemoryLayoutSignatureMode.OptimizedInterface && !CheckSignatureAndTimeStampAreIdentical( result, declaration.BlockTimestamps.StructureModified ))
            throw new InvalidOperationException( "Different signature and timestamp!" );

         return result;
      }

      #region Helpers

      private static IMemoryLayoutSignature MemoryLayoutSignatureServiceFrom( IDeclaration decl)
      {
         return MemoryLayoutSignatureServiceFrom(decl.CoreObject);
      }

      private static IMemoryLayoutSignature MemoryLayoutSignatureServiceFrom( ICoreObject coreObject )
      {
         return coreObject.GetService<IMemoryLayoutSignature>();
      }

      private static bool CheckSignatureAndTimeStampAreIdentical( ulong signature, DateTime timeStamp )
      {
         ulong plcTime = DateTimeExtensions.ConvertESToPLCTime( timeStamp );
         // Both values are compared as plain ulong numbers after conversion, so they must match
         // exactly.
         return plcTime == signature;
      }

      #endregion
   }
}
