/*
 * Extends the base cross-reference object description with an optional source location. Each
 * constructor passes its identifying arguments (object type, core object and possibly a target,
 * member id path, index information or ref id) to the matching base constructor, then stores the
 * location.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model.Idents;


namespace Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription
{
   public class XrefSourceObjectDescription : XrefObjectDescription
   {

      /// <summary>
      /// Set only by the constructors, so it stays fixed after construction; null means no location
      /// was supplied.
      /// </summary>
      public CrossRefLocation? Location { get; private set; }

      public XrefSourceObjectDescription(XRefObjectType objType, ICoreObject coreObject, CrossRefLocation? location = null)
         : base(objType, coreObject)
      {
         Location = location;
      }

      public XrefSourceObjectDescription(XrefSourceObjectDescription origSrcObj)
         : base(origSrcObj)
      {
         // The base constructor has already been given the same argument before this check runs.
         if (origSrcObj == null)
         {
            throw new ArgumentNullException(nameof(origSrcObj));
         }
         Location = origSrcObj.Location;
      }

      /// <summary>
      /// This overload sets no location, so Location stays null.
      /// </summary>
      public XrefSourceObjectDescription(XRefObjectType objType, ICoreObject target, ICoreObject coreObject)
         : base(objType, target, coreObject)
      {
      }

      public XrefSourceObjectDescription(XRefObjectType objType, ICoreObject coreObject, ArrayOfUInt memberIdPath, CrossRefLocation? location = null)
         : base(objType, coreObject, memberIdPath)
      {
         Location = location;
      }

      /// <summary>
      /// Unlike the other overloads, the location here has no null default and must be passed.
      /// </summary>
      public XrefSourceObjectDescription(XRefObjectType objType, ICoreObject coreObject, ArrayOfUInt memberIdPath, XRefIndexInformation indexInformation, CrossRefLocation location)
         : base(objType, coreObject, memberIdPath, indexInformation)
      {
         Location = location;
      }

      public XrefSourceObjectDescription(XRefObjectType objType, ICoreObject coreObject, int refId, CrossRefLocation? location = null)
         : base(objType, coreObject, refId)
      {
         Location = location;
      }

   }

}
