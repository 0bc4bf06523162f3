/*
 * Loads ident data from the reader and services in IRequiredDataAndServicesForLoad and returns the
 * ident.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface ILoadIdentBLFromXmlImpl
   {
      IIdent LoadData(IRequiredDataAndServicesForLoad requirements);
   }
}
