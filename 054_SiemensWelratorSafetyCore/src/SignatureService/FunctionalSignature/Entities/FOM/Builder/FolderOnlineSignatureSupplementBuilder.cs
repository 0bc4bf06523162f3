/*
 * Builds the online signature supplement for a folder object: BuildSupplementObject checks that
 * the given object is an IFolder and wraps it in a new FolderOnlineSignatureSupplement, with no
 * other dependencies.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Builder
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.Common;
  using Siemens.Welrator.Safety.Interface.FOM.Supplements;
  using Siemens.Welrator.Safety.Interface.SignatureService;
  
  internal class FolderOnlineSignatureSupplementBuilder : SupplementBuilderBase
  {
    public override IEnumerable<Type> InterfaceTypes
    {
      get
      {
        return new[] { typeof(IFolderOnlineSignatureSupplement) };
      }
    }

    protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
    {
      IFolder fOMFolder = fobject as IFolder;
      // A null or non-folder object throws here, so the as-cast result passed on below is never
      // null.
      if (!(fobject is IFolder))
      {
        throw new FomFailsafeObjectCreationException("FolderOnlineSignatureSupplementBuilder needs an Folder as BaseObject!");
      }

      var onlineSignatureSupplement = new FolderOnlineSignatureSupplement(fOMFolder);

      return onlineSignatureSupplement;
    }
  }
}
