/*
 * Builds short text that identifies an object-frame object in trace messages. The short form is
 * its id plus the id of its target, with a marker for deleted objects. The full form adds the
 * object's name and, for the object itself, block type and number.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Trace
{
	internal static class TraceFormatter
	{
		public static string CreateNameTraceInfo(ConfigurationData configurationData)
		{
			return BuildTraceInfo(configurationData.RawObject as ICoreObject, false);
		}

		/// <summary>
		/// A null object gives the null id, and a deleted one gives "&lt;id&gt;
		/// &lt;&lt;DELETED&gt;&gt;". The short form is "&lt;id&gt; &lt;-- &lt;target id&gt;", using
		/// the null id when there is no target.
		/// </summary>
		public static string BuildTraceInfo(ICoreObject coreObject, bool fullTraceInfo = false)
		{
			if (coreObject == null)
			{
				return ObjectId.Null.ToString();
			}
			if (coreObject.IsDeleted)
			{
				return $"{coreObject.Id} <<DELETED>>";
			}
			if (fullTraceInfo)
			{
				// The target is formatted without block attributes.
				return BuildFullTraceInfo(coreObject) + " <-- " + BuildFullTraceInfo(coreObject.GetTarget(), false);
			}
			return $"{coreObject.Id} <-- {coreObject.GetTarget()?.Id ?? ObjectId.Null}";
		}

		private static string BuildFullTraceInfo(ICoreObject coreObject, bool tryToAppendBlockAttributes = true)
		{
			if (coreObject == null)
			{
				return ObjectId.Null.ToString();
			}
			if (coreObject.IsDeleted)
			{
				return $"{coreObject.Id} <<DELETED>>";
			}

			var coreAttributes = coreObject.GetAttributeSet<ICoreAttributes>();
			var blockAttributes =
				tryToAppendBlockAttributes
					? coreObject.GetAttributeSet<IGeneralBlockSourceData>(false)
					: null;

			string traceInfo = coreAttributes?.Name ?? "<<UNKNOWN>>";
			// Block type and number are appended in brackets right after the name, and the id
			// follows after a space. A missing name shows as "<<UNKNOWN>>", so the id-only result
			// arises only for an empty name without block attributes.
			traceInfo += blockAttributes != null ? string.Format("[{0}{1}]", blockAttributes.BlockType, blockAttributes.Number) : "";

			return string.IsNullOrEmpty(traceInfo)
				 ? $"{coreObject.Id}"
				 : traceInfo + $" {coreObject.Id}";
		}
	}
}
