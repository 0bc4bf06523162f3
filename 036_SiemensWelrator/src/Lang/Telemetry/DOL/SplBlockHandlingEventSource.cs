/*
 * Reports creation and deletion of code blocks as telemetry, but only for CFC blocks. Both log
 * calls go through one writer. It drops null blocks, honours a static switch and the enabled state
 * of the shared source, and sends the block language and PLC scope as enum names. The shared
 * source is fetched lazily, and its cached reference is dropped on dispose.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
	/// <inheritdoc />
	internal class SplBlockHandlingEventSource : ISplBlockHandlingEventSource, IDisposable
	{
		private ICommonSplTelemetryEventSource m_RealEventSource;
		private ICommonSplTelemetryEventSource RealEventSource => m_RealEventSource ?? (m_RealEventSource = SplTelemetryAccess.EventSource);
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SplBlockHandlingEventSource"/> is active.
		/// </summary>
		/// <value>
		/// <c>true</c> if active; otherwise, <c>false</c>.
		/// </value>
		public static bool IsEventSourceEnabled { get; set; } = true;

		/// <inheritdoc />
		public bool IsEnabled()
		{
			return RealEventSource.IsEnabled();
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
		}

		/// <inheritdoc cref="IDisposable.Dispose" />
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_RealEventSource = null;
			}
		}

		/// <inheritdoc />
		public void LogBlockCreated(ICodeBlock codeBlock)
		{
			WriteTelemetryEvent(SplTelemetryEvents.BlockCreated, codeBlock);
		}

		/// <inheritdoc />
		public void LogBlockDeleted(ICodeBlock codeBlock)
		{
			WriteTelemetryEvent(SplTelemetryEvents.BlockDeleted, codeBlock);
		}
		
		private void WriteTelemetryEvent(SplTelemetryEvents @event, ICodeBlock codeBlock)
		{
			// The static switch is read before IsEnabled, and IsEnabled may be the first call that
			// fetches the shared source.
			if (codeBlock == null || !IsEventSourceEnabled || !IsEnabled())
			{
				return;
			}
			
			var language = codeBlock.Language;
			if (language != ProgrammingLanguage.CFC)
			{
				return;
			} 

			// The cast throws if the block does not implement ITargetInfoProvider; a block without
			// a PLC reports PlcScope.Undefined.
			var plcScope = ((ITargetInfoProvider)codeBlock).PLC?.PlcScope ?? PlcScope.Undefined;
			
			// The property names of the anonymous object become the field names in the event
			// payload.
			var dataObj = new
			{
				blockLanguage = language.ToString("G"),
				plcScope = plcScope.ToString("G"),
			};

			RealEventSource.WriteTelemetry(@event, dataObj);
		}	
	}
}
