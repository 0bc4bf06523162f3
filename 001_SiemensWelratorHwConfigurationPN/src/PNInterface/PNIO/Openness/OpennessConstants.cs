/*
 * Holds the property name and sort priority used for the RSI protocol setting.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.Openness
{
    internal class OpennessConstants
    {
        public const string UseRsiProtocolName = "RsiProtocolActive";

        /// <summary>
        /// Prioritaeten fuer die Sortierung
        /// </summary>
        public const int PrioNumberUseRsiProtocol = 3000;
    }
}
