/*
 * Compares the block's current input/output access types with the ones stored for it, and asks for
 * an unlock on any difference in keys or values.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class IoMissmatchKhpRule : IUserKnowHowProtectionCodedRule
	{
		public KhpVerificationResult Check(IPlainSourceBlockContent codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			IPlainGlobalAccesses plainGlobalAccesses = codeBlock.PlainGlobalAccesses;
			IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> storedInputOutputAccessTypes = plainGlobalAccesses.StoredInputOutputAccessTypes;
			IDictionary<IFailsafeAddressStorage, IAccessTypeStorage> inputOutputAccessTypes = plainGlobalAccesses.GetInputOutputAccessTypes();
			foreach (KeyValuePair<IFailsafeAddressStorage, IAccessTypeStorage> item in inputOutputAccessTypes)
			{
				// A current address that is missing from the stored table, or present with an
				// unequal access type, fails at once.
				if (!storedInputOutputAccessTypes.TryGetValue(item.Key, out IAccessTypeStorage value) || !item.Value.Equals(value))
				{
					return KhpVerificationResult.UnlockNeeded;
				}
			}
			// The loop only finds extra or changed current entries, so this catches stored ones
			// that are no longer accessed: stored {A, B} against current {A} passes the loop, but
			// 2 != 1 fails here.
			if (storedInputOutputAccessTypes.Count != inputOutputAccessTypes.Count)
			{
				return KhpVerificationResult.UnlockNeeded;
			}
			return KhpVerificationResult.Ok;
		}

		public bool ChecksUnLocked => false;
	}
}
