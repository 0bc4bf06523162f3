/*
 * An exception carrying a message text, marked serializable, whose protected constructor rebuilds
 * it from SerializationInfo when it is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
	[Serializable]
	public class Mc7CodeGeneratorException : Exception
	{
		public Mc7CodeGeneratorException(String msg)
			: base(msg)
		{ }

		protected Mc7CodeGeneratorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}
}
