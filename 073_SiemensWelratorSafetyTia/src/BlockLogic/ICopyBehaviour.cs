/*
 * A copy behaviour performs its actions from a source core object to a target, given a classifier
 * and the block logic. Its factory says whether any behaviour is available for a copy context and
 * creates the merge copy behaviours for that context.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal interface ICopyBehaviour
    {
        void DoCopyActions(ICoreObject sourceObject,
                           ICoreObject targetObject,
                           IClassifier classifier,
                           IFailsafeBasicBlockLogic failsafeBlockLogic);
    }

    internal interface ICopyBehaviourFactory
    {
        bool IsCopyBehaviourAvailable(ICopyContext copyContext);

        IEnumerable<ICopyBehaviour> CreateMergeCopyBehaviours(
            ICopyContext copyContext,
            IFailsafeObjectFactory failsafeObjectFactory);
    }
}
