namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Converter
{
    /// <summary>
    /// Return codes of the statement-list parameter check that AWLCheck names from here; they belong to the
    /// same list as AWLCheck's own codes (CI_UNDEF -1, CI_OK 0, CI_LOGGED_ERROR 2, CI_LOGGED_WARNING 3,
    /// CI_PARA 4, CI_IDENT_INVALID 5), the invalid actual parameter taking the free place 1.
    /// </summary>
    public enum AWLErrorCode
    {
        CI_INVALID_ACT_PARA = 1,
        CI_PARA = 4
    }
}
