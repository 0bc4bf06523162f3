/*
 * Builds one ident from XML using the reader and services bundled in
 * IRequiredDataAndServicesForLoad.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface ILoadIdentBLFromXml
   {
      IIdent Load(IRequiredDataAndServicesForLoad requirements);
   }
}
