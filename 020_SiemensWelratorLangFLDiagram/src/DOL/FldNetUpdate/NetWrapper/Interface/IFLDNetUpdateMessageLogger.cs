/*
 * Logs net-update messages: a count of updated calls, failures keyed by the UId of the instance,
 * part or instruction part, and duplicated pin names in an expanded generic interface. Messages
 * logged so far can be read back as language event args.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
	internal interface IFLDNetUpdateMessageLogger
	{
		void LogMessageForCallsUpdated                           (int count);
		void LogErrorForUpdateCallFailedForInstance              (Int32 uIdOfInstance);
        void LogErrorForUpdateCallFailedForPart                  (Int32 uIdOfpart);
        void LogErrorForUpdateCallFailedForInstructionPart       (Int32 uIdOfpart);
        void LogErrorForDupplicatedPinNamesInExpandedGenericInterface (Int32 instructionPartUId, String parameterName);

        IEnumerable<LanguageEventArgs> GetAlreadyLoggedErrorMessages();
	}
}
