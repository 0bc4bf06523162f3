using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Safety.Interface.Common;
using System.Globalization;
using System.Text;
using IIdentifierAccessor = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierAccessor;
using IIdentifierContext = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierContext;
using IIdentifierDetermination = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.IIdentifierDetermination;
using ParameterType = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.ParameterType;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension
{
    /// <summary>
    /// Base for identifier accessors. Derived classes decide responsibility and supply the
    /// determination object that yields identifiers and debug text.
    /// </summary>
    internal abstract class BaseIdentifierAccessor : IIdentifierAccessor
    {
        /// <summary>
        /// Retrieves the determination object for accessing the correct identifiers for the parameterType
        /// </summary>
        protected abstract IIdentifierDetermination GetIdentifierDetermination(ParameterType parameterType);

        /// <summary>
        /// Decides if the <see href="IIdentifierAccessor"/> object has knowledge about the identifier of the given parameterType.
        /// </summary>
        /// <param name="parameterType">Functional parameter for which dependencies should be resolved</param>
        /// <returns><code>true</code> if the accessible functional parameter dependencies are affected, otherwise <code>false</code></returns>
        public abstract bool IsResponsibleFor(ParameterType parameterType);

        /// <summary>
        /// Accesses the identifier on the given parameterType
        /// </summary>
        /// <param name="parameterType">type of functional parameter</param>
        /// <param name="context"><see href="IIdentifierContext"/> for parameterTypes, which needs more information to differentiate</param>
        /// <returns>the assigned id for the given parameterType</returns>
        public uint GetIdentifierForInstance(ParameterType parameterType, IIdentifierContext context)
        {
            return GetIdentifierDetermination(parameterType).GetIdentifier(parameterType, context);
        }

        public string GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context)
        {
            var identifierDetermination = GetIdentifierDetermination(parameterType);

            StringBuilder debugInfo = new StringBuilder();
            // The debug text is the name alone, or the name followed by the numeric identifier and
            // the extra details in parentheses. For example, a determination returning one detail
            // item gives Name(id[detail]).
            debugInfo.Append(identifierDetermination.GetIdentifierName(parameterType, context));

            string[] additionalInformation = identifierDetermination.GetDebugInfoFor(parameterType, context);
            // When the determination returns no extra details, the numeric identifier is left out
            // too. A null array would throw here.
            if (additionalInformation.Length > 0)
            {
                debugInfo.Append("(");
                debugInfo.Append(identifierDetermination.GetIdentifier(parameterType, context).ToString(CultureInfo.InvariantCulture));
                debugInfo.Append("[");
                debugInfo.Append(string.Join(", ", additionalInformation));
                debugInfo.Append("])");
            }

            return debugInfo.ToString();
        }
    }
}
