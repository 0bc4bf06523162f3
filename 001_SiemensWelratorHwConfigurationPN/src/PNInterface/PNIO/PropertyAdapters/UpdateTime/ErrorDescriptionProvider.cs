/*
 * Maps an error key to its localized resource text through Utility.GetResourceString; a null or
 * empty key throws ArgumentNullException.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal class ErrorDescriptionProvider : IErrorDescriptionProvider
    {
        public string GetErrorDescription( string errorType )
        {
            if (string.IsNullOrEmpty( errorType ))
            {
                throw new ArgumentNullException( "errorType" );
            }
            return Utility.GetResourceString( errorType );
        }
    }
}
