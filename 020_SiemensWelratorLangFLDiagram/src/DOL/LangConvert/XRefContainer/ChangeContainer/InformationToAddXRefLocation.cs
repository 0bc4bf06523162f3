using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.XRefContainer.ChangeContainer
{
    /// <summary>
    /// Informations which are needed for adding ident XRef.
    /// </summary>
    internal class InformationToAddXRefLocation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InformationToAddXRefLocation"/> class.
        /// </summary>
        public InformationToAddXRefLocation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationToAddXRefLocation"/> class.
        /// </summary>
        /// <param name="iIdentXRefLocationToAdd">The I ident X ref location to add.</param>
        public InformationToAddXRefLocation(CrossRefLocation iIdentXRefLocationToAdd)
            : this()
        {
            IIdentXRefLocationToAdd = iIdentXRefLocationToAdd;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InformationToAddXRefLocation"/> class.
        /// </summary>
        /// <param name="iIdentXRefLocationToAdd">The I ident X ref location to add.</param>
        /// <param name="callbackForReplacedTempIdents">A delegate which will be executed with a certain persistent Ident 
        /// if the temporary Ident will be replaced by a persistent one</param>
        /// <param name="templateValues">template values information.</param>
        public InformationToAddXRefLocation(CrossRefLocation iIdentXRefLocationToAdd, 
            CallbackForReplacedTempIdents callbackForReplacedTempIdents, IList<TemplateValue> templateValues)
            : this(iIdentXRefLocationToAdd)
        {
            // Either value may be null. A null callback is skipped, and null template values mean
            // no template values are set.
            CallbackForReplacedTempIdents = callbackForReplacedTempIdents;
            TemplateValues = templateValues;
        }

        /// <summary>
        /// Gets or sets the I ident X ref location to add.
        /// </summary>
        /// <value>The I ident X ref location to add.</value>
        public CrossRefLocation IIdentXRefLocationToAdd { get; set; }

        /// <summary>
        /// Gets or sets a delegate which will be executed with a certain persistent Ident
        /// if the temporary Ident will be replaced by a persistent one
        /// </summary>
        /// <value>The callback for replaced temp idents.</value>
        public CallbackForReplacedTempIdents CallbackForReplacedTempIdents { get; set; }

        /// <summary>
        /// Gets or sets the template values.
        /// </summary>
        /// <value>The template values.</value>
        public IList<TemplateValue> TemplateValues { get; set; }
    }
}
