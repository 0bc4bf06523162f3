using System;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides an information class for details of a single part, which refers to
	/// an internal identifier, and while parsing the input, quote marks, dereference marks
	/// as well as array access information is derived (if any).
	/// </summary>
	internal class Part
	{
		/// <summary>
		/// Gets a value indicating whether this <see cref="Part" /> has dereference
		/// indicator.
		/// </summary>
		/// <returns>A boolean value indicating whether this instance has dereference indicator.</returns>
		public bool HasDereference
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Part" /> has quote marks.
		/// </summary>
		/// <returns>A boolean value indicating whether this instance has quote marks.</returns>
		public bool HasQuotes
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <returns>A string value indicating the name.</returns>
		public string Identifier
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the array access information.
		/// </summary>
		/// <returns>A <see cref="ArrayAccess" /> instance.</returns>
		/// <seealso cref="IsArrayAccess" />
		public ArrayAccess ArrayAccess
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating if this part has array access information.
		/// </summary>
		/// <returns>An indicator that tells, if this instance has array access information.</returns>
		public bool IsArrayAccess
		{
			// An empty ArrayAccess still counts, so "a[]" is an array access with no elements.
			get { return this.ArrayAccess != null; }
		}



		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </value>
		public bool IsEmpty
		{
			get
			{
				// Quotes or brackets make a part non-empty even when the identifier is empty, e.g.
				// "\"\"" or "[1]".
				if (this.HasQuotes)
				{
					return false;
				}

				if (this.IsArrayAccess)
				{
					return false;
				}

				return string.IsNullOrEmpty(this.Identifier);
			}
		}



		/// <summary>
		/// Initializes a new instance of the <see cref="Part" /> class.
		/// </summary>
		/// <param name="identifier">The identifier.</param>
		/// <param name="hasQuotes">The hasQuotes.</param>
		/// <param name="isRef">The isRef.</param>
		/// <param name="arrayAccess">The arrayAccess.</param>
		public Part(string identifier, bool hasQuotes, bool isRef, ArrayAccess arrayAccess)
		{
			this.Identifier = identifier;
			this.HasQuotes = hasQuotes;
			this.HasDereference = isRef;
			this.ArrayAccess = arrayAccess;
		}



		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();



			if (this.HasQuotes)
			{
				// Quoting is rebuilt only from the flag; a quote character inside the identifier
				// is written unchanged.
				builder.Append('\"').Append(this.Identifier).Append('\"');
			}
			else
			{
				builder.Append(this.Identifier);
			}

			if (this.HasDereference)
			{
				// The dereference mark is written after the closing quote, matching the order the
				// parser reads, e.g. "\"a\"^".
				builder.Append("^");
			}

			if (this.ArrayAccess != null)
			{
				// Elements are joined with ", " whatever spacing was typed, since the parser trims
				// each element, e.g. "a[1 ,2]" becomes "a[1, 2]".
				builder.Append('[').Append(string.Join(", ", this.ArrayAccess.Select(element => element).ToArray())).Append(']');
			}

			return builder.ToString();
		}
	}
}
