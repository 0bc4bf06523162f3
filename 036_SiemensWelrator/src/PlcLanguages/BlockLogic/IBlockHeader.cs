namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block header of the PLC languages (implemented or extended by IBlockHeaderInternal).
    /// </summary>
    public interface IBlockHeader
    {
        /// <summary>The block's title in the project's editing language.</summary>
        string Title { get; }

        System.Collections.Generic.IDictionary<System.Globalization.CultureInfo, string> TitleDictionary { get; }

        /// <summary>The block's comment in the project's editing language.</summary>
        string Comment { get; }

        System.Collections.Generic.IDictionary<System.Globalization.CultureInfo, string> CommentDictionary { get; }

        string Author { get; }

        string Family { get; }

        string HeaderName { get; }

        string Version { get; }
    }
}
