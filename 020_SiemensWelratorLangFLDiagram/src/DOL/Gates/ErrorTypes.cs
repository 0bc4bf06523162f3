namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Numbers of the general errors the gates' node checks report in an ErrorMessage (an instruction part without a
    /// valid interface, a call with no code block); they follow the highest number of <see cref="DOLPrivateErrorCodes"/>.
    /// </summary>
    internal static class ErrorTypes
    {
        public const int General = 54;
    }
}
