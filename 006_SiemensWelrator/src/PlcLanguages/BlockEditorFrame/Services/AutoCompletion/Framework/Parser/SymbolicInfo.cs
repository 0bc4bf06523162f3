using System;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Provides an information class for parts.
	/// </summary>
	internal class SymbolicInfo
	{
		/// <summary>
		/// Gets the input.
		/// </summary>
		/// <returns>A string value, which indicates the input text.</returns>
		public string Text
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <returns>
		///   <code>true</code> if this instance is overall valid; otherwise, <code>false</code>.
		/// </returns>
		/// <value>
		///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the parts.
		/// </summary>
		/// <returns>A <see cref="PartList" /> instance.</returns>
		/// <seealso cref="PartList" />
		public PartList Parts
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the level of this expression, e.g. how many parts does it hold? The lowest
		/// number is 1.
		/// </summary>
		/// <returns>An integer value that indicates the number of parts.</returns>
		public int Level
		{
			get
			{
				if (this.Parts == null)
				{
					// A null Parts means the absolute '%' form, which the parser returns without
					// splitting, so Level is 0 there.
					return 0;
				}

				return this.Parts.Count;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolicInfo" /> class.
		/// </summary>
		/// <param name="input">The input text.</param>
		/// <param name="isValid">The isValid indicator.</param>
		/// <param name="parts">The parts.</param>
		public SymbolicInfo(string input, bool isValid, PartList parts)
		{
			// Text is the full input for symbolic paths but drops the leading '%' for absolute
			// ones.
			this.Text = input;
			this.IsValid = isValid;
			this.Parts = parts;
		}



		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			if (this.Parts == null)
			{
				return string.Empty;
			}

			string[] names = this.Parts.Select(part => part.ToString()).ToArray();
			// Rebuilds the path from the parsed parts, so a leading '#' and original spacing are
			// not reproduced.
			return string.Join(".", names);
		}

	}
}
