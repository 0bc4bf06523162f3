using System.Net;

namespace TransferClientLib
{
    /// <summary>
    /// The status of a request to the device: the HTTP status of its response, cast from
    /// <see cref="HttpStatusCode"/>, or one of the client's own outcomes that no response carries
    /// (numbered above every HTTP status).
    /// </summary>
    public enum HttpStatusCodeEX
    {
        OK = HttpStatusCode.OK,
        Unauthorized = HttpStatusCode.Unauthorized,
        Forbidden = HttpStatusCode.Forbidden,
        RequestEntityTooLarge = HttpStatusCode.RequestEntityTooLarge,
        ExpectationFailed = HttpStatusCode.ExpectationFailed,
        /// <summary>
        /// The request was cancelled by its token or timed out.
        /// </summary>
        RequestCanceled = 600,
        /// <summary>
        /// The request failed in transport (no connection, connection lost).
        /// </summary>
        HttpRequestException,
        /// <summary>
        /// The device's certificate was rejected.
        /// </summary>
        CertInvalid,
        /// <summary>
        /// Writing the received file on this machine failed.
        /// </summary>
        IOException
    }
}
