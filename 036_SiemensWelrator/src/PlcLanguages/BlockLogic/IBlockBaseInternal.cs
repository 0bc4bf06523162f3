namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using System;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.BlockInterface;
    using Siemens.Welrator.Lang.Model.NamedValueTypes;

    /// <summary>
    /// Internal extension of IBlockBase that adds the feedback context override, the language
    /// services, property refresh and the open check.
    /// </summary>
    public interface IBlockBaseInternal : IBlockBase
    {
        /// <summary>
        /// For transient use: Replaces the feedback context and returns the old one.
        /// if the context of the service calling this method gets disposed, the original will be set again automatically.
        /// </summary>
        /// <param name="context">The new context that shall be used on this service</param>
        /// <returns>The formerly used context; is used unchanged after disposing context setting override</returns>
        IDisposable ReplaceFeedbackContext(IIecplFeedbackContext context);

        /// <summary>
        /// Gets a container which is used to access language services.
        /// </summary>
        LanguageServiceContainer LanguageServiceContainer { get; }

        /// <summary>
        /// Adds a language service which can be accessed from the LanguageContainer.
        /// </summary>
        void AddLanguageService<T>(T service);

        /// <summary>
        /// Triggers an update method that refreshes the PropertyPageDescription of a block
        /// </summary>
        void ResetPropertyPageDescription();

        /// <summary>
        /// Reset property container: delete attributes and read them again from the data model
        /// </summary>
        void ResetPropertyContainer();

        /// <summary>
        /// Checks, if the block is open without opening it and without
        /// throwing exceptions.
        /// If the check is positive, the block can be opened via
        /// IBlockBase.Open(); without exceptions 
        /// </summary>
        /// <returns>
        /// True - the block can be opened with Open()
        /// False - cannot open, unfulfilled requirements
        /// </returns>
        bool CanOpen();

        /// <summary>
        /// Gets the "IsOpened" flag of the block.
        /// </summary>
        bool IsOpen
        {
            // Read-only here; the flag is changed through opening and closing the block, not set
            // directly.
            get;
        }
    }
}
