/*
 * Groups FLG logics by the ident they touch: each relevant ident gets one ModuleInfoUpdateLogic
 * entry keyed by IdentHelper.GetIdentKey, and later logics with the same key are added to that
 * entry. The container subscribes to each entry's CanDisposeAndRemove event; when it fires, the
 * entry is removed from the map by its ParentKey, unsubscribed and disposed. Disposing the
 * container unsubscribes and disposes every entry and then drops the map, so AddIdent must not be
 * called after Dispose.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Editors.KopFup.FlgLogicFeedbackSynchronizer
{
	internal class ModuleInfoLogicContainer : IDisposable
	{
		private Dictionary<string, ModuleInfoUpdateLogic>? m_ModuleInfoMap;
		private readonly IFailsafeKnowHowFactory m_KnowHowFactory;

		public ModuleInfoLogicContainer(IFailsafeKnowHowFactory knowHowFactory)
		{
			m_KnowHowFactory = knowHowFactory;
			m_ModuleInfoMap = new Dictionary<string, ModuleInfoUpdateLogic>();
		}

		public void AddIdent(IIdentWrapper identWrapper, ICoreObject? controllerTarget, IFLGLogic flgLogic)
		{
			// Idents rejected by IsRelevantForLogic are ignored and create no entry.
			if (ModuleInfoUpdateLogic.IsRelevantForLogic(identWrapper, controllerTarget, m_KnowHowFactory))
			{
				if(!m_ModuleInfoMap!.ContainsKey(IdentHelper.GetIdentKey(identWrapper.IecplIdent)))
				{
					var newlogic = new ModuleInfoUpdateLogic(identWrapper, controllerTarget, m_KnowHowFactory);
					m_ModuleInfoMap.Add(IdentHelper.GetIdentKey(identWrapper.IecplIdent), newlogic);
					newlogic.AddLogic(flgLogic);
					newlogic.CanDisposeAndRemove+=OnCanDisposedLogic;
				}
				else
				{
					m_ModuleInfoMap[IdentHelper.GetIdentKey(identWrapper.IecplIdent)].AddLogic(flgLogic);
				}
			}
		}
		#region IDisposable Support

		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Each entry is unsubscribed before it is disposed; if disposal raised
				// CanDisposeAndRemove, the handler would otherwise remove from the dictionary
				// being enumerated, which throws.
				foreach (var m in m_ModuleInfoMap!)
				{
					m.Value.CanDisposeAndRemove-=OnCanDisposedLogic;
					((IDisposable)m.Value).Dispose();
				}
				m_ModuleInfoMap.Clear();
				m_ModuleInfoMap = null;
			}
		}

		void OnCanDisposedLogic(object? sender, EventArgs e)
		{
			// Senders that are not ModuleInfoUpdateLogic are ignored.
			if (sender is ModuleInfoUpdateLogic m)
			{
				m_ModuleInfoMap!.Remove(m.ParentKey);
				m.CanDisposeAndRemove-=OnCanDisposedLogic;
				((IDisposable)m).Dispose();
			}
		}
		#endregion
	}
}
