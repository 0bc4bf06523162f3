namespace Siemens.Welrator.HwConfiguration.PNFunctions.Constants
{
    /// <summary>The arguments of the methods of the SDB strategy factory.</summary>
    internal static class MethodGroupPnSdbStrategyFactory
    {
        internal static class GetIOCRunit
        {
            /// <summary>The IOCR entry the method gives back.</summary>
            public const string IOCREntry = "IOCREntry";
        }
    }
}
