/*
 * Builds a FolderSignatureSupplement on top of a folder object and reports
 * IFolderSignatureSupplement as the only interface it serves. Any base object that is not an
 * IFolder is rejected with an exception.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Builder
{
   internal class FolderSignatureSupplementBuilder : SupplementBuilderBase
    {
        public override IEnumerable<System.Type> InterfaceTypes
        {
            get
            {
                // A new one-element array is returned on every read.
                return new Type[] { typeof(IFolderSignatureSupplement) };
            }
        }

        protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
        {
            IFolder folder = fobject as IFolder;
            // A null object also fails this type test, so null is rejected with the same
            // exception.
            if (!(fobject is IFolder))
            {
                throw new FomFailsafeObjectCreationException("FolderSignatureSupplementBuilder needs an Folder as BaseObject!");
            }
            return new FolderSignatureSupplement(folder);
        }
    }
}
