/*
 * Functional element that carries the name of a communication.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  interface IFCommunicationFunctionalElement : IFunctionalElement
  {
      string CommunicationName { get; }
  }
}
