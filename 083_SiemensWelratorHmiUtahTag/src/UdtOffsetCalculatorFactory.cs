namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Berechnet die Byte- und Bitgröße einer HMI-Tag-Konfiguration innerhalb
    /// einer UDT-Tag-Konfiguration.
    /// </summary>
    public static class UdtOffsetCalculatorFactory
    {
        /// <summary>
        /// The calculators hold no per-call state in the shown code, so one shared instance per
        /// family is used.
        /// </summary>
        private static readonly S7ClassicPlusUdtOffsetCalculator s7ClassicPlusInstance = new S7ClassicPlusUdtOffsetCalculator();
        private static readonly S7200SmartUdtOffsetCalculator s7200SmartInstance = new S7200SmartUdtOffsetCalculator();
        private static readonly InternalUdtOffsetCalculator internalInstance = new InternalUdtOffsetCalculator();

        /// <summary>
        /// Gibt den passenden DatumOffsetCalculator zurück für den gegebenen Calculator-Namen.
        /// </summary>
        /// <remarks>
        /// Die Factory dient der vereinfachten Erstellung passender Offset-Calculatoren.
        /// </remarks>
        /// <param name="plc">Calculator-Name, für den der zugehörige Calculator erstellt werden soll.</param>
        /// <returns>Einen passenden Calculator vom Typ IUdtOffsetCalculator</returns>
        public static IUdtOffsetCalculator GetCalculator(string plc)
        {
            IUdtOffsetCalculator calculator;

            // The match is exact and case-sensitive. An unknown name, or null, falls back to the
            // internal calculator.
            switch (plc)
            {
                // Classic and Plus share the same layout rules.
                case "WELRATOR S7 Classic":
                    calculator = s7ClassicPlusInstance;
                    break;
                case "WELRATOR S7 Plus":
                    calculator = s7ClassicPlusInstance;
                    break;
                case "WELRATOR S7 200 SMART":
                    calculator = s7200SmartInstance;
                    break;
                default:
                    calculator = internalInstance;
                    break;
            }

            return calculator;
        }
    }
}
