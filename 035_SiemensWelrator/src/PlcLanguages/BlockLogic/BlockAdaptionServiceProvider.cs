namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System;

    /// <summary>
    /// offers helper methods for getting the block adaption service
    /// </summary>
    [PublicUse]
    public static class BlockAdaptionServiceProvider
    {
        /// <summary>
        /// get the IBlockAdaptionService for a given block
        /// If there is no factory or no IBlockAdaptionService, an InvalidOperationException is thrown
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns>the result</returns>
        public static IBlockAdaptionService Get(IIECPLObject block)
        {
            // A null block fails right away instead of failing inside the cast below.
            if (block == null)
                throw new ArgumentNullException("block");

            // The block must implement ILanguageServiceProvider, otherwise the cast throws
            // InvalidCastException.
            var factory = ((ILanguageServiceProvider)block).GetLanguageService(typeof(Siemens.Welrator.Lang.BlockLogic.IBlockAdaptionServiceFactory).FullName) as Siemens.Welrator.Lang.BlockLogic.IBlockAdaptionServiceFactory;
            // If the language service is not found, the factory is loaded through the working
            // context's DlcManager; this cast requires IWorkingContextProvider.
            if (factory == null)
                factory = ((IWorkingContextProvider)block).WorkingContext.DlcManager.Load(typeof(Siemens.Welrator.Lang.BlockLogic.IBlockAdaptionServiceFactory).FullName) as Siemens.Welrator.Lang.BlockLogic.IBlockAdaptionServiceFactory;

            // A missing factory and a factory that returns null both end up in the same exception
            // below.
            var ibas = factory?.CreateBlockAdaptionService(block);

            if (ibas == null)
                throw new System.InvalidOperationException("Could not load BlockAdaptionService.");  // we do not return null here

            return ibas;
        }
    }
}
