namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fragment
{
    internal enum FragmentType
    {
        AWL,
        MC7Plus,
        IL,
        UNDEF,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Awl = 4,
        LastType = 5,
    };
}
