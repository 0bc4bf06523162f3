using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IFR
{
    /// <summary>
    /// Action that is called after an upload is done. Used to adapt IdentManager from online objects if necessary.
    /// </summary>
    public interface IIfrPostUploadAction : IDlc
    {
        /// <summary>
        /// Adapt the IdentManager for given uploaded object if necessary. Usages may be removed or propagated.
		/// Uploaded block has been set as source block of identmanager in <paramref>uploadedObject</paramref>
        /// </summary>
        /// <param name="uploadedObject"> Uploaded object to adapt </param>
		/// <param name="swComplete"> flag wether uploaded block is no partial upload </param>
        /// <param name="uploadedBlockResolver">
		/// Function resolving uploaded blocks based on type class and number.
        /// Returns null if the uploaded block with given number resolves to a block of another type
        /// </param>
		void AdaptIdentManagerFromOnline(ICoreObject uploadedObject, bool swComplete, Func<BlockClass, int, IIECPLObject> uploadedBlockResolver);
	}
}
