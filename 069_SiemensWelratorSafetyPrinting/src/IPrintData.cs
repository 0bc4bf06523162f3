using System;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Interface of print data.
    /// </summary>
    public interface IPrintData
    {
        /// <summary>
        /// String data representation.
        /// </summary>
        String[] StringData { get; }
    }
}
