/*
 * Adapts a writer of V12 FLD diagram exchange content onto a V14 content writer, and Create wraps
 * it in a chain of V12 decorators. Create builds the innermost FLDFromV12 over the writer from
 * FLDFromV14.Create. It then stacks the pin-name, temp-value, block-name, template-type, V11
 * update and V12 update decorators, each wrapping the previous result, so callers write into the
 * outermost one. AddNet hands out net adapters over nets added to the V14 content, and Done
 * flushes the stored adapter before finishing the V14 content. The two update decorators each
 * expose a changed flag, and Create combines them into one callback.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateTemplateTypeOfDBL.V12;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V12;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    using System;

    internal class FLDFromV12 : BaseFromV12, IExchangeFLDContentV12
    {
        /// <summary>
        /// V14 content that nets are added to and that Done finishes; it is never null after
        /// construction.
        /// </summary>
        private IExchangeFLDContentV14 m_FLDContent;

        /// <summary>
        /// Holds only the adapter from the most recent AddNet call, since each call replaces it; it
        /// is null until the first call.
        /// </summary>
        private Impl.NetFromV12? m_NetContent;

        /// <summary>
        /// Protected, so instances come from Create; the base constructor rejects a null dependency
        /// before fLDContent is checked.
        /// </summary>
        protected FLDFromV12(
            IExchangeFLDContentV14 fLDContent,
            IDependencyV12 dependency) : base(dependency)
        {
            if (fLDContent == null)
            {
                throw new ArgumentNullException("fLDContent");
            }

            m_FLDContent = fLDContent;
        }

        /// <summary>
        /// Builds the V11-content update decorator around netWriter. The out callback reads the
        /// ContentHasBeenChanged flag of the dependency object created here when it is invoked, so
        /// it reflects work done later through the returned decorator.
        /// </summary>
        private static IExchangeFLDContentV12 GetNewUpdateV11ContentDecorator(Func<IErrorFeedback?> errorFeedbackProvider, IExchangeFLDContentV12 netWriter, IIdentManager identManager, out Func<bool> contentHasBeenChanged)
        {
            Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency.IDependency updateDependency = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency.Dependency(identManager, errorFeedbackProvider);

            contentHasBeenChanged = () => { return updateDependency.ContentHasBeenChanged; };

            return new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.FLDUpdate(netWriter, updateDependency);
        }

        /// <summary>
        /// Follows the same pattern as the V11 helper, but its dependency also receives gateLib.
        /// </summary>
        private static IExchangeFLDContentV12 GetNewUpdateV12ContentDecorator(Func<IErrorFeedback?> errorFeedbackProvider, IExchangeFLDContentV12 netWriter, IFLDGateLib gateLib, IIdentManager identManager, out Func<bool> contentHasBeenChanged)
        {
            Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency.IDependency updateDependency = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.Dependency.Dependency(identManager, errorFeedbackProvider, gateLib);

            contentHasBeenChanged = () => { return updateDependency.ContentHasBeenChanged; };

            return new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12.FLDUpdate(netWriter, updateDependency);
        }

        /// <summary>
        /// The order of the wrapping steps fixes the decorator chain: the V12 update decorator is
        /// wrapped last, so it is returned and receives calls first. dependency must be non-null,
        /// because dependency.ErrorFeedback and dependency!.GateLib are read without a null check.
        /// </summary>
        public static IExchangeFLDContentV12 Create(
            IExchangeFLDContentCurrent fLDContent,
            IDependencyV12 dependency,
            out Func<bool> contentHasBeenChanged
            )
        {
            Func<bool>? contentHasBeenChanged11;
            Func<bool>? contentHasBeenChangedV12;
            var errorFeedbackV14 = dependency?.ErrorFeedback;
            var identManager = dependency?.IdentManager;
            ICompileUnit? compileUnit = dependency?.CompileUnit;
            // Innermost layer: an FLDFromV12 over the V14 writer, whose own V14 dependency carries
            // only the error feedback.
            IExchangeFLDContentV12 result = new FLDFromV12(FLDFromV14.Create(fLDContent, new DependencyFromV14(dependency.ErrorFeedback)), dependency);
            result = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.V12.FLDCREFPinNumberToPinNameV12(
                            errorFeedbackV14,
                            result,
                            identManager);
            result = new FLDMoveTempValuesFromPartToIInstrV12(errorFeedbackV14,
                                                              result, identManager, compileUnit);
            // A missing compile unit gives a RefID of 0.
            result = new FLDGetBlockNamePartToLREFV12(errorFeedbackV14, result, identManager, compileUnit?.RefID ?? 0);
            result = new FLDUpdateTemplateTypeOfDBLV12(errorFeedbackV14, result, identManager, compileUnit);
            // Error feedback is passed as a callback, so the update decorators read
            // dependency.ErrorFeedback when they use it rather than at this point.
            result =
                GetNewUpdateV11ContentDecorator(
                () =>
                    {
                        return dependency?.ErrorFeedback;
                    },
                    result, identManager,
                    out contentHasBeenChanged11);
            result =
                GetNewUpdateV12ContentDecorator(
                    () =>
                    {
                        return dependency?.ErrorFeedback;
                    },
                    result, dependency!.GateLib, identManager,
                    out contentHasBeenChangedV12);
            // Reports true when either update decorator changed content; because ||
            // short-circuits, the V12 flag is not read when the V11 one is already true.
            contentHasBeenChanged =
                () =>
                {
                    return contentHasBeenChanged11() || contentHasBeenChangedV12();
                };
            return result;
        }

        /// <summary>
        /// Each call wraps a newly added V14 net and replaces the stored adapter, so Done later
        /// flushes only the newest one.
        /// </summary>
        public IExchangeNetV12 AddNet()
        {
            m_NetContent = new Impl.NetFromV12(m_FLDContent.AddNet(), Dependency);
            return m_NetContent;
        }

        /// <summary>
        /// Returns true when no net was ever added, without calling Done on the V14 content.
        /// Otherwise it flushes the stored net's buffered data first and then finishes the V14
        /// content. The V14 Done runs even when the flush returned false, and the result is false
        /// if either step failed.
        /// </summary>
        public bool Done()
        {
            bool result = true;
            if (m_NetContent != null)
            {
                result &= ((IUpdateAndFlushData)m_NetContent).UpdateAndFlushData();
                result &= result & m_FLDContent.Done();
            }
            return result;
        }
    }
}
