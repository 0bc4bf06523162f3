using System;
using System.Text;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A version of the product as it is shown to the user: "V" with major and minor number, and the
	/// build and revision numbers where asked for.
	/// </summary>
	public class UtahVersion
	{
		private readonly Version version;

		public UtahVersion(Version version)
		{
			this.version = version ?? throw new ArgumentNullException(nameof(version));
		}

		/// <summary>The version of a text such as "V4.0.1" or "4.0.1".</summary>
		public UtahVersion(string version)
			: this(new Version((version ?? throw new ArgumentNullException(nameof(version))).TrimStart('V', 'v')))
		{
		}

		public int Major
		{
			get { return this.version.Major; }
		}

		public override string ToString()
		{
			return this.ToString(false, false);
		}

		public string ToString(bool withBuild, bool withRevision)
		{
			StringBuilder text = new StringBuilder("V").Append(this.version.Major).Append('.').Append(this.version.Minor);
			if (withBuild && this.version.Build >= 0)
			{
				text.Append('.').Append(this.version.Build);
				if (withRevision && this.version.Revision >= 0)
				{
					text.Append('.').Append(this.version.Revision);
				}
			}
			return text.ToString();
		}
	}
}
