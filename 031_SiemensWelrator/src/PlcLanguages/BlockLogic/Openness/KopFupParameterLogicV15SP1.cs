using System;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Import strategy for LAD and FBD parameters. Unlike the base logic, it requires a Type
    /// attribute.
    /// </summary>
    internal class KopFupParameterLogicV15SP1 : OtherLanguageParameterLogicV15
    {
        #region public methods

        /// <summary>
		/// If the Import functions throws an exception, it's callers responsibility to add object specific parameters depending on the language of the exception and to check the state of the opns object. The content, which might have been parsed in the error case, is not being reset.
		/// </summary>
        public override void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new Welrator.PlcLanguages.BlockLogic.BlockLogicException("This import method must not be used for BRIVOBEX!");
            }

            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }
            else if ((opns is ParameterOpns) == false)
            {
                throw new ArgumentException("opns is not ParameterOpns");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            int commentcount = 0;
            // extraParams, when given, must be a boxed int. It is the number of comments already
            // consumed before this parameter, and any other type throws an InvalidCastException.
            if (extraParams != null)
            {
                commentcount = (int)extraParams;
            } 
            
            this.ImportV15(opns as ParameterOpns, xmlReader, parentUId, commentcount, language);

            opns.Language = language;

            // Type is checked only after the whole element is read, so any other import error is
            // reported first.
            if (!((ParameterAttributesOpns)(object)opns.Attributes).IsTypeDefined)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new MultilingualText[] { "Type", xmlReader.Name, parentUId });
            }
        }

        #endregion
    }
}
