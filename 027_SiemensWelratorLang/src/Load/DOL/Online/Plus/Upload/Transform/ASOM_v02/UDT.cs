/*
 * UDT transformer whose constructor only installs a new DataType as Parent.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class UDT : Transformer<DataType>
    {
        public UDT()
        {
            Parent = new DataType();
        }
    }
}
