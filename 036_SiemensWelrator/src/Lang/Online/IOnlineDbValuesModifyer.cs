/*
 * Declares the transfers of actual and initial values between an online target and offline data
 * blocks as OnlineBinary payloads. Actual-value writes, for one block or for a dictionary of
 * blocks reported under a parent message cell, return ActualValuesLoadDetails. Initial-value
 * writes and both reads return a bool, and the reads pass the binary back through an out
 * parameter.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.Online.Models;
using System.Collections.Generic;
using Siemens.AutomationCore;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Online
{
	public interface IOnlineDbValuesModifyer
	{
		ActualValuesLoadDetails WriteActualValuesToDb(Automation.ObjectFrame.ICoreObject onlineTarget, OnlineBinary binaryToWrite, Automation.ObjectFrame.ICoreObject offlineDb);

		ActualValuesLoadDetails WriteActualValuesToDbMultiple(Automation.ObjectFrame.ICoreObject onlineTarget, IDictionary<Automation.ObjectFrame.ICoreObject, OnlineBinary> dataToWrite, IMessageCell parentCell);

		bool WriteInitialValuesToDb(Automation.ObjectFrame.ICoreObject onlineTarget, OnlineBinary binaryToWrite, Automation.ObjectFrame.ICoreObject offlineDb);

		bool ReadActualValuesFromDb(Automation.ObjectFrame.ICoreObject onlineTarget, out OnlineBinary binaryToRead, ICoreObject blockDb);

		bool ReadInitialValuesFromDb(Automation.ObjectFrame.ICoreObject onlineTarget, out OnlineBinary binaryToRead, ICoreObject blockDb);
	}
}
