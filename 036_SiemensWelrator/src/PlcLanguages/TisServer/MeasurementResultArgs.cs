/*
 * Carries the outcome of a measurement as a TisResult plus an OMS error code. Passing only a code
 * sets Result to TisResult.OmsError, and passing only a result sets the code to zero.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.TisServer
{
    public class MeasurementResultArgs
    {
        public TisResult Result { get; private set; }
        public Int64 OmsErrorCode { get; private set; }

        public MeasurementResultArgs(TisResult result)
        {
            Result = result;
            OmsErrorCode = 0;
        }

        public MeasurementResultArgs(Int64 omsErrorCode)
        {
            Result = TisResult.OmsError;
            OmsErrorCode = omsErrorCode;
        }

        public MeasurementResultArgs(TisResult result, Int64 omsErrorCode)
        {
            Result = result;
            OmsErrorCode = omsErrorCode;
        }
    }
}
