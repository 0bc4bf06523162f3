/*
 * Handles the RSE call in an organisation block chosen by number: testing for it, inserting it
 * with a given FB and DB, deleting it, updating idents and checking a block after upload.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.RSE.Interfaces;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface IRSECallServiceProvider
    {
        bool ExistsRSECallInOB(int obNumber, IRSECoreObject parentCoreObject);

        /// <summary>
        /// This overload also hands back the FB and DB names and numbers of the call it finds.
        /// </summary>
        bool ExistsRSECallInOB(int obNumber, IRSECoreObject parentCoreObject, out String sOutFBName, out String sOutDBName, out int iOutFBNumber, out int iOutDBNumber);

        bool InsertRSECallInOB(IRSEIecplFacade rseIecplFacade,
                           int obNumber, int rseFBNumber,
                           String rseFBName, int rseDBNumber,
                           String rseDBName, Siemens.Welrator.RSE.Interfaces.IRSECoreObject parent,
                           IFeedbackLog feedbackLog,
                           List<MultiLanguageComment> listMultiLanguageComment, IDictionary<System.Globalization.CultureInfo, string> deletedCompileUnitTitleDictionary);

        /// <summary>
        /// The out title dictionary has the same type as the last parameter of InsertRSECallInOB,
        /// so titles removed here can be passed to a later insert.
        /// </summary>
        bool DeleteRSECallOutOfOB(IRSEIecplFacade rseIecplFacade,
                              int obNumber, int rseFBNumber,
                              String rseFBName, int rseDBNumber,
                              String rseDBName, IRSECoreObject parentCoreObject,
                                  out ICoreText deletedCompileUnitCommentMultiLanguage,
                                  out IDictionary<System.Globalization.CultureInfo, string> deletedCompileUnitTitleDictionary);

        bool UpdateIdents(int obNumber, IRSECoreObject folder);

        bool IsNotSupportedAfterUpload(IRSECoreObject oBBlock);
    }
}
