/*
 * On attach, loads the intermediary service and registers ViewContextMethodExecutor as its
 * callback, and on detach removes it again. The executor swaps a marker argument for this
 * component's WorkingContext and then invokes the delegate dynamically.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.ViewCtxConnector {
    class ViewToBlDlc : AbstractDlc {

        private IBlToViewIntermediary m_BlToViewIntermediary;
        private ViewToBlDlc()
        {

        }
        protected override void OnPostAttach() {
            // If the loaded object is not an IBlToViewIntermediary, the as-cast yields null and no
            // callback is registered.
            m_BlToViewIntermediary = WorkingContext.DlcManager.Load(Dlcs.BlToViewIntermediary) as IBlToViewIntermediary;
            var viewCtxCaller = new BlToViewDelegate(ViewContextMethodExecutor);

            if(m_BlToViewIntermediary != null) {
                m_BlToViewIntermediary.RegisterCallback(viewCtxCaller);
            }

        }

        protected override void OnPreDetach() {
            if(m_BlToViewIntermediary != null) {
                m_BlToViewIntermediary.UnRegisterCallback();
            }
        }
        #region Private Methods

        /// <summary>
        /// Only the first argument equal to the marker string is replaced, because of the break.
        /// The array is changed in place, so the caller's args array also holds the WorkingContext
        /// afterwards.
        /// </summary>
        private object ViewContextMethodExecutor(System.Delegate d, object[] args) {
            if (args != null) {
                for (int i = 0; i < args.Length; i++) {
                    if((args[i] is string) && ((string)(args[i])).Equals("ReplaceWithViewContext")) {
                        args[i] = WorkingContext;
                        break;
                    }
                }
            }

            // DynamicInvoke requires the argument count and types to match the delegate's
            // signature.
            return d == null ? null : d.DynamicInvoke(args);
        }

        #endregion

    }
}
