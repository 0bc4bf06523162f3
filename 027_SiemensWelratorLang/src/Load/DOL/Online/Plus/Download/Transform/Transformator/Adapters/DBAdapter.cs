/*
 * Adapts the DB transformer and gives each DBWriter a modification time accessor over the
 * configured types that a caller-supplied callback returns.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator.Adapters
{
	internal class DBAdapter : AbstractAdapter
	{
		/// <summary>
		/// Invoked on every CreateWriter call, so each writer sees what the callback returns at
		/// that moment; the constructor rejects a null callback.
		/// </summary>
		private readonly Func<GuardedObject> m_GetConfiguredTypesFunc;

		public DBAdapter(ASOM_v01.DB transformer, Func<GuardedObject> getConfiguredTypesFunc)
			: base(transformer, 2574u)
		{
			m_GetConfiguredTypesFunc = getConfiguredTypesFunc ?? throw new ArgumentNullException("getConfiguredTypesFunc");
		}

		protected override ASObjectSimpleWriter CreateWriter(IAsDataMapper asObject)
		{
			return new DBWriter(asObject, new TypeInfoModificationTimeAccess(m_GetConfiguredTypesFunc()));
		}
	}
}
