namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants
{
    /// <summary>Names the business logic calls things by: ACFs and the methods the model's objects serve.</summary>
    public static class CoreString
    {
        /// <summary>The ACF of a sync domain.</summary>
        public const string AcfSyncDomain = "AcfSyncDomain";

        /// <summary>The method that takes an IO device off its master system (IO system).</summary>
        public const string DisconnectFromMastersystem = "DisconnectFromMastersystem";
    }
}
