using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    /// Defines only the XML names for alarm idents; the constructor hands everything to
    /// IdentHelperBase.
    /// </summary>
    internal class AlarmHelper : IdentHelperBase, IIdentHelper
    {
        /// <summary>
        /// Element name for an alarm; the constants below name its attributes.
        /// </summary>
        public const string xmlElement = "Alarm";
        /// <summary>
        /// Type attribute
        /// </summary>
        public const string xmlType = "Type";
        /// <summary>
        /// Format Attribute
        /// </summary>
        public const string xmlFormat = "Format";
        /// <summary>
        /// Flags Attribute
        /// </summary>
        public const string xmlFormatFlags = "FormatFlags";
        /// <summary>
        /// Attribute name holding the alarm value.
        /// </summary>
        public const string xmlValue = "Value";
        public AlarmHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {

        }
    }
}
