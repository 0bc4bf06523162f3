namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface
{
    /// <summary>
    ///  An algorithm to update data
    ///  
    /// This algorithm is used to be run on specific decorators to update their data.
    /// Decorators to update provide this interface "always".
    /// </summary>
    interface IUpdateDataV12
    {
        /// <summary>
        /// A method to update its own data.
        /// </summary>
        /// <returns>
        /// True if successful, false if an error occurs.
        /// </returns>
        bool UpdateData();
    }
}
