namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    /// <summary>
    /// responsible for storing the net data both during read and write time
    /// </summary>    
    /// <list type="number">
    /// <item>
    /// <description>during write, the FLG will call methods in this interface to store the net data from the XML content</description>
    /// </item>
    /// <item>
    /// <description>during read, a serializer-side implementation of this interface will be called to record the written representation of
    /// the net</description>
    /// </item>
    /// </list>    
    public interface IExchangeFLDContentForFLG
    {
        /// <summary>
        /// adds a new FLG net object
        /// </summary>
        /// <returns>adapter for the FLG net: the reading code will make calls to set properties.</returns>        
        IExchangeNetForFLG AddNet();
        /// <summary>
        /// Called after the last net has been added; each Add method returns false when it fails.
        /// </summary>
        bool Done();
    }
}
