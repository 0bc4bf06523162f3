/*
 * Tells whether communications are used and lists the IFCommunication items in use.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface ICommunicationUsage
  {
    bool UsesCommunications { get; }

    IEnumerable<IFCommunication> UsedFCommunications { get; }
  }

}
