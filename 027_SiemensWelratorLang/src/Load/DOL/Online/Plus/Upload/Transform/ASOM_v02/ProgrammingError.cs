/*
 * Inherits ASOM_v01.ProgrammingError unchanged except that Parent becomes a new
 * ASOM_v02.SWEventDefinition after the base constructor.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    class ProgrammingError : ASOM_v01.ProgrammingError
    {
        public ProgrammingError()
        {
            Parent = new ASOM_v02.SWEventDefinition();
        }
    }
}
