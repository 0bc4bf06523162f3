// Stand-in for the host framework: Siemens.Automation.Openness.ObjectModel.DataExchange BlockExportOptions, the options of an
// export through the open interface that concern blocks: which values of a block's instances it writes. They are bits
// of the export's DataExchangeOptions, beside the general ones.
namespace Siemens.Automation.Openness.ObjectModel.DataExchange
{
    public static class BlockExportOptions
    {
        public const DataExchangeOptions WithInstanceActualValues = (DataExchangeOptions)0x100;

        public const DataExchangeOptions WithInstanceStartValues = (DataExchangeOptions)0x200;
    }
}
