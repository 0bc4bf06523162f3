/*
 * Reuses the ASOM_v01 QArea transformer for ASOM_v02. Its constructor replaces Parent with a
 * ControllerArea created under the name QArea.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class QArea : ASOM_v01.QArea
    {
        public QArea()
        {
            Parent = new ControllerArea("QArea");
        }
    }
}
