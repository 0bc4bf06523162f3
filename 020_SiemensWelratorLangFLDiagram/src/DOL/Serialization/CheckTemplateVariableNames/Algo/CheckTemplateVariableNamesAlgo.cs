namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Algo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// Compares expected template names with the names the user set, for one part. Each problem is
    /// logged against that part's UId.
    /// </summary>
    class CheckTemplateVariableNamesAlgo
    {
        private Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.IErrorFeedback m_ErrorFeedback;

        private int? m_PartUId;

        public CheckTemplateVariableNamesAlgo(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.IErrorFeedback errorFeedback, int? partUId)
        {
            if (errorFeedback == null)
            {
                throw new System.ArgumentNullException("errorFeedback");
            }

            this.m_ErrorFeedback = errorFeedback;
            this.m_PartUId = partUId;
        }

        private void LogPartErrorForTemplateVariableName(string userDefinedTemplateName, Feedback.Interface.ErrorKind errorKind, TemplateType templateType)
        {
            m_ErrorFeedback.LogPartError(errorKind, Feedback.Interface.ErrorFeedbackExtension.GetNewExtendedErrorInfo(partUId: m_PartUId, templateName: userDefinedTemplateName, templateType: templateType));
        }

        /// <summary>
        /// Example: lib {A,B} and user {B,B,C}. This logs B once as a duplicate and C as not
        /// existing. validNames is {B,C}, so its count of 2 equals the lib count of 2, but A is
        /// still reported as missing.
        /// </summary>
        private bool CheckTemplateNames(TemplateType templateType, IList<string> libTemplateNames, IList<string> userDefinedTemplateNames)
        {
            bool ret = true;

            // When both lists are empty there is nothing to check, and nothing is logged.
            if (libTemplateNames.Count > 0 || userDefinedTemplateNames.Count > 0)
            {
                ////  lib                        userdef
                ////  A  <------------------> X  (<)
                ////  B     <-------------> B  (=)
                ////  C                    C  (<)
                ////                       Y  (>)
                ////  D  <------------------> D  (<)
                ////  E                    E  (<)

                List<string> validNames = new System.Collections.Generic.List<string>(userDefinedTemplateNames.Count);
                foreach (var cY in userDefinedTemplateNames)
                {
                    // The first time a name appears it is checked against the library. Each later
                    // repeat is logged only as a duplicate.
                    if (validNames.Contains(cY))
                    {
                        // Duplicate check
                        this.LogPartErrorForTemplateVariableName(cY, Feedback.Interface.ErrorKind.TemplateVariableValueDefinedMoreThanOnce, templateType);
                        ret = false;
                    }
                    else
                    {
                        validNames.Add(cY);
                        if (!libTemplateNames.Contains(cY))
                        {   // "do not exist in lib"
                            this.LogPartErrorForTemplateVariableName(cY, Feedback.Interface.ErrorKind.TemplateVariableValueForNotExistingVariable, templateType);
                            ret = false;
                        }
                    }
                }

                // The missing-name scan runs when the counts differ or when a library name is
                // absent from the user names, so an unknown name cannot hide a missing one.
                if (validNames.Count != libTemplateNames.Count || libTemplateNames.Except(validNames).Any())
                {
                    foreach (var cX in libTemplateNames)
                    {
                        if (!userDefinedTemplateNames.Contains(cX))
                        {
                            // "values are missing"
                            this.LogPartErrorForTemplateVariableName(cX, Feedback.Interface.ErrorKind.TemplateVariableValueMissing, templateType);
                            ret = false;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Null sequences are treated as empty lists. Both sequences are materialized, so Count and
        /// Contains can be used on them many times.
        /// </summary>
        public bool CheckTemplateNames(TemplateType templateType, IEnumerable<string> libTemplateNamesEnumeration, IEnumerable<string> userDefinedTemplateNamesEnumeration)
        {
            return this.CheckTemplateNames(templateType, libTemplateNamesEnumeration == null ? new List<string>(0) : libTemplateNamesEnumeration.ToList(), userDefinedTemplateNamesEnumeration == null ? new List<string>(0) : userDefinedTemplateNamesEnumeration.ToList());
        }
    }
}
