using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Describes supplying of a single propagation target.
    /// </summary>
    public class ValueSupplyInfo : IValueSupplyInfo
    {
        #region Properties

        /// <summary>
        /// Gets / Sets all of the sources that (controlled) supply the value
        /// </summary>
        public IEnumerable<IValueSupplySource> SourceList { get; set; }
        #endregion
    }
}
