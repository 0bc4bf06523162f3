using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV11Content.V12
{
    /// <summary>
    /// The base for all updates to V12
    /// </summary>
    internal abstract class UpdateBase
    {
        /// <summary>
        /// The dependency
        /// </summary>
        private IDependency m_Dependency;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateBase" /> class.
        /// </summary>
        /// <param name="writerDependency">The writer dependency.</param>
        /// <exception cref="System.ArgumentNullException">writerDependency</exception>
        public UpdateBase(IDependency writerDependency)
        {
            // Every update step reads the ident manager and the change flag through this
            // dependency, so null is refused here.
            if (writerDependency == null)
            {
                throw new ArgumentNullException("writerDependency");
            }

            m_Dependency = writerDependency;
        }

        /// <summary>
        /// Gets the dependency.
        /// </summary>
        /// <value>
        /// The dependency.
        /// </value>
        protected IDependency Dependency
        {
            get { return m_Dependency; }
        }

        /// <summary>
        /// Gets the ident.
        /// </summary>
        /// <param name="refId">The reference identifier.</param>
        /// <returns>An IIdent reference for the provided input. null otherwise.</returns>
        protected IIdent GetIdent(int refId)
        {
            // The cast fails with an exception if the ident manager returns an object that is not
            // an IIdent.
            return Dependency.IdentManager.Get(refId);
        }

        /// <summary>
        /// Registers the ident manager for update. Will reset everything to root mode after update.
        /// </summary>
        /// <returns></returns>
        protected IIdentManagerCookie RegisterIdentManager()
        {
            // The caller owns the returned cookie and has to dispose it to leave the registration.
            return Dependency.IdentManager.Register(IdentManagerRegisterMode.UpdateToRoot);
        }

        /// <summary>
        /// Updates the view information.
        /// </summary>
        /// <param name="viewInfoData">The view information data.</param>
        /// <returns>False in case of error. True otherwise.</returns>
        protected bool UpdateViewInfo(ref ViewInfoDataV12 viewInfoData)
        {
            bool result = true;

            // we add some update logic: the default value for width and height is
            // FldElement.Undefined (=0). If we have a value with int.MinValue, we
            // change that value to FldElement.Undefined, set a flag that data has
            // been changed to flush at the end and resolve the unnecessary
            // viewinfo we have within a wire
            if (viewInfoData != null)
            {
                // int.MinValue marks a height that was never set; it is normalised to 0, the
                // undefined value.
                if (viewInfoData.Heigth == int.MinValue)
                {
                    viewInfoData.Heigth = 0;
                    // Raising the flag marks the content as changed, so the rewritten data is
                    // flushed at the end.
                    Dependency.ContentHasBeenChanged = true;
                }

                // This test runs after the normalisation, so a height of int.MinValue with no
                // start bit is also dropped in one pass.
                if (viewInfoData.Heigth == 0 && viewInfoData.Start == false)
                {
                    // viewInfo is not used, because view info with the start bit
                    // equal to false and a heigth equal to FldElement.Undefined
                    // doesn't has to be stored
                    viewInfoData = null;
                    Dependency.ContentHasBeenChanged = true;
                }
            }

            // Always true; the only effects are the changes made to the data and to the flag.
            return result;
        }
    }

}
