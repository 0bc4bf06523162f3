using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate
{
    /// <summary>
    /// The result of a read or write of the AS object model: an OMS+ error. Errors are negative; a positive code is a
    /// warning the access still succeeds with (10: the attribute is not set).
    /// </summary>
    public class DataAccessResult : IDataAccessResult
    {
        private readonly Error error;

        private DataAccessResult(Error error)
        {
            this.error = error ?? new Error();
        }

        /// <summary>Whether the access failed (the error's code or complete code is negative).</summary>
        public bool Failed => error.CodeNumber < 0 || error.CompleteCode < 0;

        /// <summary>A result of an access that succeeded.</summary>
        public static IDataAccessResult Success()
        {
            return new DataAccessResult(new Error());
        }

        /// <summary>A result of an access that failed, with no code of its own.</summary>
        public static IDataAccessResult Failure()
        {
            return new DataAccessResult(new Error { CompleteCode = -1L });
        }

        /// <summary>The result of the OMS+ error.</summary>
        public static IDataAccessResult FromOmspError(Error error)
        {
            return new DataAccessResult(error);
        }

        /// <summary>The result of the OMS+ error code.</summary>
        public static IDataAccessResult FromOmspErrorCode(ErrorCode code)
        {
            Error error = new Error(code);
            error.CompleteCode = error.CodeNumber;
            return new DataAccessResult(error);
        }

        /// <summary>The OMS+ error the result stands for.</summary>
        public Error ToOmspError()
        {
            return error;
        }
    }
}
