using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// GetTemplateValues may be called in reader mode, but SetTemplateValues may not.
    /// </summary>
    [PublicUse]
    public interface ITemplateValueHandler
    {
        /// <summary>
        /// Gets all template values.
        /// </summary>
        /// <returns>The template value list.</returns>
        [ReaderMode_ReadAllowed]
        IList<TemplateValue> GetTemplateValues();
        /// <summary>
        /// Sets the template values.
        /// </summary>
        /// <param name="templateValues">The template values.</param>
        [ReaderMode_NoAllowed]
        void SetTemplateValues(IList<TemplateValue> templateValues);
    }
}
