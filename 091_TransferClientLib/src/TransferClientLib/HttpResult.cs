/*
 * Wraps a typed payload with a status and message; Success is true only for status OK.
 */
namespace TransferClientLib
{
    public class HttpResult<T>
    {
        public HttpStatusCodeEX Status { get; set; }

        public T Data { get; set; }

        public bool Success => Status == HttpStatusCodeEX.OK;

        public string ResponseMessage { get; set; }
    }
}
