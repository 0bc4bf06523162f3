/*
 * Classifies an editor's core object into an editor scope by examining that object's target.
 * EvaluateEditorScope returns Unknown for null, deleted or deleting input and otherwise hands over
 * to GetEditorScope. GetEditorScope reports an offline-scope target as Offline or Online,
 * depending on whether the failsafe online service sees the associated PLC online. It reports a
 * life-list target as Lifelist and anything else as Unknown. HasTargetOfCoreObjectLifeListScope
 * applies the same input guard and answers only the life-list question. The online service is
 * resolved through the IFOnlineDlc registered in OnPostAttach.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// responsible to evaluate the editor scope of a given input core object
    /// This class is singleton
    /// </summary>
    public class EditorScopeEvaluator : AbstractDlc, IEditorScopeEvaluator
    {
        private EditorScopeEvaluator() : base()
        { }

        private IFailsafeOnlineService GetFailsafeOnlineService(ICoreObject m_FailsafeInfoCore)
        {
            return this.Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(m_FailsafeInfoCore.GetTarget());
        }

        /// <inheritdoc/>
        protected override void OnPostAttach()
        {
            // GetFailsafeOnlineService resolves IFOnlineDlc through this registration, so the
            // Offline/Online decision depends on it having run.
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
        }

        /// <inheritdoc/>
        public EditorScope EvaluateEditorScope(ICoreObject inputCore)
        {
            if (inputCore == null || inputCore.IsDeleted || inputCore.IsDeleting)
            {
                return EditorScope.Unknown;
            }
            return this.GetEditorScope(inputCore);
        }
        
        /// <inheritdoc/>
        public bool HasTargetOfCoreObjectLifeListScope(ICoreObject inputCore)
        {
            if (inputCore == null || inputCore.IsDeleted || inputCore.IsDeleting)
            {
                return false;
            }
            ICoreObject targetCore = inputCore.GetTarget();
            // The target counts as life-list only when it is not also offline scope, which matches
            // GetEditorScope, where the offline check wins.
            return !IecplUtilitiesWrapper.GetInstance().IsScopeOffline(targetCore) && IecplUtilitiesWrapper.GetInstance().IsScopeLifeList(targetCore);
        }

        /// <summary>
        /// gets the editor scope
        /// </summary>
        /// <param name="inputCore">editor associated core object</param>
        /// <returns><see cref="EditorScope"/> of the controller object this editor belongs to</returns>
        private EditorScope GetEditorScope(ICoreObject inputCore)
        {
            var targetCore = inputCore.GetTarget();
            EditorScope retValue;
            // Offline scope is tested first, so a target reporting both offline and life-list
            // scope yields Offline or Online, never Lifelist.
            if (IecplUtilitiesWrapper.GetInstance().IsScopeOffline(targetCore))
            {
                if (!this.GetFailsafeOnlineService(targetCore).IsAssociatedPlcOnline)
                {
                    // offline
                    retValue = EditorScope.Offline;
                }
                else
                {
                    // online
                    retValue = EditorScope.Online;
                }
            }
            else if (IecplUtilitiesWrapper.GetInstance().IsScopeLifeList(targetCore))
            {
                retValue = EditorScope.Lifelist;
            }
            else
            {
                retValue = EditorScope.Unknown;
            }
            return retValue;
        }
    }
}
