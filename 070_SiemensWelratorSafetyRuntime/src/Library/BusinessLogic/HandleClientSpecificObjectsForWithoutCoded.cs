/*
 * Supplies two hooks to the base handler: it adds no extra objects for release, and after version
 * content is created it sets a plain block's link to its coded block to never-copy.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class HandleClientSpecificObjectsForWithoutCoded : HandleClientSpecificObjectsBase
    {
        public HandleClientSpecificObjectsForWithoutCoded(IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier, IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(failsafeObjectFactory, classifier, plainCodedLinkLogic)
        {
        }

        protected override IEnumerable<ICoreObject> GetAdditionalObjectsForReleaseInternal(ICoreObject instanceCoreObject)
        {
            // An empty sequence, not null, so callers can enumerate the result directly.
            return Enumerable.Empty<ICoreObject>();
        }

        protected override void AfterCreateVersionContentInternal(IFPlainBlock plainBlock)
        {
            // Plain blocks without a coded block are left unchanged, and CodedBlock is read only
            // after this check.
            if (plainBlock.HasCodedBlock)
            {
                PlainCodedLinkLogic.ChangePlainToCodedLinkToNeverCopy(plainBlock.FBlock, plainBlock.CodedBlock.FBlock);
            }
        }
    }
}
