/*
 * Maps ident business logics to XML part ids, reacts to deleted parts, tracks whether the mapping
 * is dirty, writes it with Flush and offers Reload.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IPartMapping
   {
      void OnIdentPartDeleted(XmlPartId partNumber);

      Boolean IsDirty { get; }

      void Flush(XmlWriter xmlWriter);

      void Reload();

      XmlPartId XmlPartId_ForIdentBusinessLogics(IdentBusinessLogics ibl);

      Boolean HasMappingFor(IdentBusinessLogics ibl);

      string MappingName { get; }
   }
}
