/*
 * Looks up XML storage services by type parameter, either for one ident business logic or for the
 * ident container, always for a given storage version, and reports which business logics are
 * stored in XML.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IIdentServiceProvider
   {
      T GetIdentXmlService<T>(IdentBusinessLogics identBl, IIdentXmlStorageVersion version) where T : class;

      T GetIdentContainerXmlService<T>(IIdentXmlStorageVersion version) where T : class;

      Boolean IsStoredInXml(IdentBusinessLogics identBl);

      ISet<int> IdentBLsStoredInXml();
   }
}
