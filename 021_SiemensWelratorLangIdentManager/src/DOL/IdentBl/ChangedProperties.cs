/*
 * Holds three separate flags that record whether an ident's name, state or bit size changed.
 */
using Siemens.Welrator.PlcLanguages.IdentManager;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal struct ChangedProperties
    {
        public bool NameChanged { get; set; }
        public bool StateChanged { get; set; }
        public bool BitSizeChanged { get; set; }
    }
}
