using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// Class IndexComparer.
    /// Implements the <see cref="IComparer{System.Int32}" />
    /// </summary>
    /// <seealso cref="IComparer{System.Int32}" />
    internal class IndexComparer:IComparer<int>
    {
        /// <summary>
        /// Compares integers in ascending order.
        /// <see cref="IComparer{System.Int32}.Compare"/>
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>System.Int32.</returns>
        public int Compare(int x, int y)
        {
            // Compares directly rather than by subtraction, which could overflow for values of
            // opposite sign far apart.
            if (x < y)
            {
                return -1;
            }
            if (x == y)
            {
                return 0;
            }
            return 1;
        }
    }
}
