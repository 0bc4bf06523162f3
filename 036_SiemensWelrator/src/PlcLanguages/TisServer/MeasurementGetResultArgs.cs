/*
 * Carries the outcome of a measurement query together with the items it found; GetItems returns
 * whatever sequence the chosen constructor stored.
 */
namespace Siemens.Welrator.PlcLanguages.TisServer
{
    using System.Collections.Generic;

    public class MeasurementGetResultArgs : MeasurementResultArgs
    {
        private IEnumerable<MeasurementGetResultItem> m_items;

        public MeasurementGetResultArgs(TisResult result)
            : base(result)
        {
            // Failure results get an empty array rather than null, so callers can enumerate the
            // items without a null check.
            this.m_items = new MeasurementGetResultItem[0];
        }

        public MeasurementGetResultArgs(long omsErrorCode)
            : base(omsErrorCode)
        {
            this.m_items = new MeasurementGetResultItem[0];
        }

        /// <summary>
        /// Passes TisResult.Success to the base and keeps the caller's sequence reference as is.
        /// </summary>
        public MeasurementGetResultArgs(IEnumerable<MeasurementGetResultItem> items)
            : base(TisResult.Success)
        {
            this.m_items = items;
        }

        public IEnumerable<MeasurementGetResultItem> GetItems()
        {
            return this.m_items;
        }
    }
}
