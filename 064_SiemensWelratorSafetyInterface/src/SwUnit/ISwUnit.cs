/*
 * Models a software unit as an IFObject whose safety-host flag is settable while the library-host
 * flag, block folder and referenced unit names are read-only.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Platform.ApplicationArea;

namespace Siemens.Welrator.Safety.Interface.SwUnit
{
  public interface ISwUnit : IFObject
  {
    bool IsSafetyHost { get; set; }

    bool IsSystemLibraryBlocksHost { get; }

    IProgramFolder ProgramBlockFolder { get; }
    
    IEnumerable<string> NamesOfReferencedUnits { get; }
  }
}
