/*
 * Resets the compilation info linked to the CPU's FailsafeInfo core object. It fetches that
 * object, reuses its single linked compilation-info object or creates one, and then zeroes the
 * compilation type and both overall signatures.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals
{
    internal class FailsafeMakeModelUpdateClient : IUpdateFCompileInfo
    {
        public void Update(IFCpu fCpu)
        {
            // The cast throws InvalidCastException when the CPU does not implement
            // IHasAdditionalCoreObjects.
            var coreObject = ((IHasAdditionalCoreObjects)fCpu).GetAdditionalCoreObject(AdditionalCoreObjects.FailsafeInfo);
            CreateAndInitModelIfNeeded(coreObject);
        }

        private void CreateAndInitModelIfNeeded(ICoreObject failsafeInfoCore)
        {
            // Linked objects are collected into a list first; SingleOrDefault gives null for none
            // and throws InvalidOperationException when more than one is linked.
            var failsafeCompilationInfoCoreObject = failsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToCompilationInfos).ToListAndDispose().SingleOrDefault();

            if (failsafeCompilationInfoCoreObject == null)
            {
                failsafeCompilationInfoCoreObject = FailsafeCompilationInfo.CreateInstance(failsafeInfoCore.Context, failsafeInfoCore);
            }

            CleanModelAttributeSets(failsafeCompilationInfoCoreObject.GetAttributeSet<IFailsafeCompilationInfo>());
        }

        private void CleanModelAttributeSets(IFailsafeCompilationInfo failsafeCompilationInfo)
        {
            // Zeroing applies to newly created and existing compilation infos alike.
            failsafeCompilationInfo.CompilationType = 0;
            failsafeCompilationInfo.OverallSignature = 0;
            failsafeCompilationInfo.OverallSystemSignature = 0;
        }
    }
}
