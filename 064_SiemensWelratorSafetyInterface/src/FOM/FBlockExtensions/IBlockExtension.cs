using System;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// At maintenance and migration time of a block new properties and
    /// objects might be attached. They can be stored in their own space.
    /// Thus an an F-RcvDP block extension is an extension particularly
    /// usefull for the F-RcvDP block.
    /// <para/>
    /// The extensions are not known by the base boundary class FBlock.
    /// They typically make use of an IFSupplementObject to store data in an
    /// optional way. Anyway they are instanciated if there are no optional values
    /// provided. This is to keep the host code as clean as posible.
    /// <para/>
    /// Known host code must access extensions by getting an IXyzExtension
    /// for Xyz and use GetSupplement&lt;IXyzExtension&gt;.
    /// <para/>
    /// An extension must implement the IBlockExtension interface. This interface
    /// provides a back link to the containing FBlock.
    /// <para/>
    /// If the host code holds the base interface IFBlock it must not access
    /// one of the extensions directly. Once an extension is instanciated by
    /// another module the new member might be available via IFBlock.Fable<br />
    /// But as the extension will unload maintainable properties via the GetSupplement
    /// method all new content will also become part of the IFBlock content.
    /// </summary>
    public interface IBlockExtension : Supplements.IFSupplementObject
    {
        /// <summary>
        /// Holds a reference to the accociated fblock.
        /// </summary>
        IOfflineBlockBase Block
        {
            // Implementations return the block this extension is attached to, so code holding only
            // the extension can reach the block's interface, folder and timestamps.
            get;
        }

        /// <summary>
        /// Event that is raised when the block extension was changed.<br/>
        /// Subscribers can reveal changes by loading the supplement they are interested in and consider
        /// the timestamp to be changed.
        /// </summary>
        event EventHandler BlockExtensionChanged;
    }
}
