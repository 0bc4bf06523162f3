/*
 * Adds to the non-classic web service one value, EnumTabTypes, which is read from
 * IecplWebServerEnumTabTypes during ReadProperties and falls back to 0 when that key is absent.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class MddServicePlusWeb :
        MddServiceWeb,
        IMDDPlusServiceWeb
    {
        public int EnumTabTypes
        {
            get;
            protected set;
        }

        internal MddServicePlusWeb(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }

        public override void ReadProperties()
        {
            base.ReadProperties();

            EnumTabTypes = GetMddPropertyOrDefault("IecplWebServerEnumTabTypes", 0);
        }
    }
}
