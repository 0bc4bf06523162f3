/*
 * Specializes the ASOM_v11 ASObjectES for ASOM_v12 by pointing its Parent at the ASOM_v12
 * ASObjectSimple; everything else is inherited.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class ASObjectES : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.ASObjectES
    {
        /// <summary>
        /// ASObjectSimple binds to the type in this namespace, because it takes precedence over
        /// types imported by using directives.
        /// </summary>
        public ASObjectES() : base()
        {
            Parent = new ASObjectSimple();
        }
    }
}
