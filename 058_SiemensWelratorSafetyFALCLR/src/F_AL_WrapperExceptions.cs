/*
 * Defines the exceptions of the wrapper: a base class that stores a type name and a message, and
 * five subclasses that each pass their own class name as the type. Message joins the two, so new
 * F_AL_Wrapper_InvalidValueException("x").Message gives "F_AL_Wrapper_InvalidValueException
 * occured: x".
 */
using System;

namespace Siemens.Welrator.Safety.FAL.CLR
{
	public class F_AL_Wrapper_Exception : System.Exception
	{
		private string m_message;
		private string m_type;

		/// <summary>
		/// The type text is used as given, so any name can be passed.
		/// </summary>
		public F_AL_Wrapper_Exception(string type, string message)
		{
			m_type = type;
			m_message = message;
		}

		/// <summary>
		/// Uses its own class name as the type, like the subclasses do.
		/// </summary>
		public F_AL_Wrapper_Exception(string message)
		{
            m_type = "F_AL_Wrapper_Exception";
            m_message = message;
		}

		public override string Message
		{
			get
			{
				// The message of System.Exception is not set by these constructors, so only these
				// two fields form the text.
				string msg = m_type + " occured: " + m_message;

                System.GC.KeepAlive(this);

                return msg;
			}
		}
	};

	public class F_AL_Wrapper_NullPointerException : F_AL_Wrapper_Exception
	{
		public F_AL_Wrapper_NullPointerException( string messsage ) : base( "F_AL_Wrapper_NullPointerException", messsage )
        {
        }
	};

    public class F_AL_Wrapper_InvalidValueException : F_AL_Wrapper_Exception
    {
        public F_AL_Wrapper_InvalidValueException( string messsage ) : base( "F_AL_Wrapper_InvalidValueException", messsage )
        {
        }
    };

    public class F_AL_Wrapper_WrongResponseException : F_AL_Wrapper_Exception
    {
        public F_AL_Wrapper_WrongResponseException( string messsage ) : base( "F_AL_Wrapper_WrongResponseException", messsage )
        {
        }
    };

    public class F_AL_Wrapper_InvalidActionException : F_AL_Wrapper_Exception
    {
        public F_AL_Wrapper_InvalidActionException( string messsage ) : base( "F_AL_Wrapper_InvalidActionException", messsage )
        {
        }
    };

    public class F_AL_Wrapper_NoConnectionException : F_AL_Wrapper_Exception
    {
        public F_AL_Wrapper_NoConnectionException( string messsage ) : base( "F_AL_Wrapper_NoConnectionException", messsage )
        {
        }
    };
}// namespace Siemens.Welrator.Safety.FAL.CLR
