namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Interfce for objects which support the nortavel specific new line character "\r"
	/// If we are dealing with strings inside the configurator (e.g. for storing them their
	/// linebreaks are given by the standart for .Net Environment e.g sourc-code ("\r\n")
	/// and nortavel specific newlines "\r" have to be replaced by this standart.
	/// </summary>
	public interface ISpecialNewLine
	{
		/// <summary>
		/// Return the newline-character(s) used by the class it is implemented by.
		/// This may be "\n" or "\r" or "\r\n"
		/// </summary>
		string NewLineString { get;}

		/// <summary>
		/// Calls String.Rreplace to replace the String given by the member NewLineString by "\r\n".
		/// This method may be used by all internal methods of the configurator which handle
		/// containing special newlines, when they want to access the string contnet.
		/// </summary>
		string GetStringWithSpecialNewLines(string stringWithStandartNewLines);
		/// <summary>
		/// Reverse of GetStringWithSpecialNewLines: replaces NewLineString with "\r\n" for internal
		/// use.
		/// </summary>
		string GetStringWithStandartNewLines(string stringWithSpecialNewLines);
	}
}
