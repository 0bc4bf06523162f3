/*
 * Finds the XML part suited to an ident, where createIt decides what happens when none exists,
 * lists all parts, or gets one part by its id.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IXmlPartRepository
   {
      IIdentXmlPart GetAppropriateXmlPartForIdent(IIdent ident, IfNotExistingThen createIt);

      IEnumerable<IIdentXmlPart> GetAllParts();

      IIdentXmlPart ById(XmlPartId xmlPartId);
   }
}
