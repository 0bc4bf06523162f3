/*
 * An XML part is an enumerable set of idents under one XmlPartId, with a dirty flag, meta data,
 * and registration and RefId lookup of its idents.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IIdentXmlPart : IEnumerable<IIdent>
   {
      int GetElementCount();

      XmlPartId PartId { get; }

      void SetDirty();

      Boolean IsDirty { get; }

      IdentXmlPart_Meta Meta { get; }

      /// <summary>
      /// iart picks the reaction to an ident that is already registered and defaults to Throw;
      /// insideUndo defaults to false.
      /// </summary>
      void RegisterIdent(IIdentPrivate ident, IfAlreadyRegisteredThen iart = IfAlreadyRegisteredThen.Throw, Boolean insideUndo = false);

      /// <summary>
      /// insideUndo tells the part that the call comes from an undo or redo.
      /// </summary>
      void DeregisterIdent(IIdentPrivate ident, Boolean insideUndo);

      /// <summary>
      /// inet picks the reaction when no ident has the RefId; IdentByRefId offers no such choice.
      /// </summary>
      IIdentPrivate FindIdentByRefId(RefId refId, IfNotFoundThen inet);

      IIdentPrivate IdentByRefId(RefId id);
   }
}
