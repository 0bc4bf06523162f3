/*
 * Passes a know-how-protected block only when its plain source block exists and reports a coded
 * block; otherwise it asks for the protection to be removed. Because ChecksUnLocked is true, the
 * verifier also applies this rule to unlocked blocks.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection
{
	internal class CodedExistUserKhpRule : IUserKnowHowProtectionCodedRule
	{
		public KhpVerificationResult Check(IPlainSourceBlockContent codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			IFPlainBlock fPlainSourceBlock = codeBlock.FPlainSourceBlock;
			if (fPlainSourceBlock == null || !fPlainSourceBlock.HasCodedBlock)
			{
				return KhpVerificationResult.RemoveKhpNeeded;
			}
			return KhpVerificationResult.Ok;
		}

		public bool ChecksUnLocked => true;
	}
}
