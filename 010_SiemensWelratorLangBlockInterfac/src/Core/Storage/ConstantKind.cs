namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Kind of constant a value refers to; Undef is 0.
    /// </summary>
    internal enum ConstantKind
    {
        //ALDEDOR_START
        // DO NOT MODIFY THIS SECTION MANUALLY
        Undef = 0,
        LocalConstant,
        GlobalConstant,
        NamedValue
        //ALDEDOR_END
    }
}
