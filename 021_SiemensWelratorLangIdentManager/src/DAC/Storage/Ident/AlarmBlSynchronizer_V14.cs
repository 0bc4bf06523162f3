/*
 * Works out which attributes of an alarm ident changed between an old and a new copy. It takes the
 * constant-level comparison and adds a TagRef check that marks the Reference attribute dirty.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
	internal class AlarmBlSynchronizer_V14 : ConstantBlSynchronizer_V14
	{
		protected AlarmBlSynchronizer_V14()
		{
		}

		public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
		{
			IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);
			Alarm alarm = newIdent as Alarm;
			// A new ident that is not an Alarm gets only the base result. When it is an Alarm,
			// oldIdent must be one too, or the cast below throws.
			if (alarm == null)
			{
				return identAttributes;
			}
			Alarm newAlarm = alarm;
			Alarm oldAlarm = (Alarm)oldIdent;
			if (oldAlarm.TagRef != newAlarm.TagRef)
			{
				identAttributes.SetDirty(GeneralIdentAttributes.Reference);
			}
			return identAttributes;
		}

		public static readonly AlarmBlSynchronizer_V14 Instance = new AlarmBlSynchronizer_V14();
	}
}
