namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fragment
{
    internal enum FragmentType
    {
        AWL,
        MC7Plus,
        IL,
        UNDEF
    };
}
