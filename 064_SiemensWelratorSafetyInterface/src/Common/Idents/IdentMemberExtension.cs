namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// The block interface member an ident stands for, as IdentWrapperBase asks every wrapped ident for it: the storage,
    /// access object and block parameter idents hand out their member; any other ident (a block, a constant, a label)
    /// has none.
    /// </summary>
    internal static class IdentMemberExtension
    {
        public static IMember GetMember(this IIdent ident)
        {
            switch (ident)
            {
                case ISimaticStorage simaticStorage:
                    return simaticStorage.GetMember();
                case IBaseAccessObject accessObject:
                    return accessObject.GetMember();
                case IBlockParameterInfo blockParameterInfo:
                    return blockParameterInfo.GetMember();
                default:
                    return null;
            }
        }
    }
}
