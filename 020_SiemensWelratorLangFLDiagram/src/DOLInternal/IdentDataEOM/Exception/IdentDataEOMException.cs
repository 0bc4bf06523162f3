/*
 * Declares an exception derived from DOL.NetException whose three constructors pass an optional
 * message and inner exception unchanged to the base.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception
{
    [System.Serializable]
    class IdentDataEOMException : DOL.NetException
    {
        public IdentDataEOMException()
        {
        }

        public IdentDataEOMException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the caught exception attached as the cause.
        /// </summary>
        public IdentDataEOMException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
