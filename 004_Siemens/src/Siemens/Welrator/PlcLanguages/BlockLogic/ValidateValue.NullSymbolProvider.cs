/*
 * Implements the symbol provider contract without ever resolving a symbol. Arguments are checked
 * the same way as in the offline/online provider, and every accepted DB-area request then returns
 * null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.ValueFormatting;

    internal class NullSymbolProvider : ISymbolProvider  
    {
        public string GetSymbolFromDataBlock(ISplType referenceType, uint dbNumber, Area area, uint absoluteOffset, uint bitSize)
        {
            if (referenceType == null)
            {
                throw new ArgumentNullException("referenceType");
            }

            // IsDbArea accepts the same five Area values as the consistent provider's switch, so
            // both providers reject the same non-DB areas.
            if (!IsDbArea(area))
            {
                throw new ArgumentException(string.Format($"Area {area} is no DB area."));
            }

            // Null means no symbol is available, which is also what the consistent provider
            // returns when status is not possible.
            return null;
        }

       private static bool IsDbArea(Area area)
        {
            switch (area)
            {
                case Area.Db:
                case Area.InstancDbForInca:
                case Area.InstancDb:
                case Area.InstancDbForLockingVar:
                case Area.InstancDbForHwStandard:
                    return true;
                default:
                    return false;
            }
        }
    }
}
