namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The names of the generic methods the functions call, by the unit that serves them.</summary>
    internal static class MethodNameConstants
    {
        /// <summary>The methods of the CR unit.</summary>
        internal static class GetCRUnit
        {
            /// <summary>Gives the IOCR entry of a frame data object.</summary>
            internal static class GetIOCREntry
            {
                public const string Name = "GetIOCREntry";
            }
        }
    }
}
