/*
 * Gives each named object-model release a fixed System.Version value, and Current returns the
 * V21_00_00_00 entry; the names do not match the Version components, so V14_00_00_00 is 5.0.0.0.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Model
{
	/// <summary>
	/// Versions of the object model
	/// </summary>
	public static class ModelVersions
	{

		/// <summary>
		/// Current version of the object model
		/// </summary>
		public static Version Current
		{
			get
			{
				// Returns the same instance that V21_00_00_00 holds, so both reference and value
				// comparisons with that entry match.
				return V21_00_00_00;
			}
		}

		public static Version V11_00_02_00 {get;} = new Version(2, 0, 0, 0);
		public static Version V12_00_01_00 {get;} = new Version(2, 0, 0, 2);
		public static Version V13_00_00_00 {get;} = new Version(2, 0, 0, 4);
		public static Version V13_00_01_00 {get;} = new Version(2, 0, 0, 6);
		public static Version V14_00_00_00 {get;} = new Version(5, 0, 0, 0);
		public static Version V15_00_00_00 {get;} = new Version(5, 0, 0, 2);
		public static Version V15_00_01_00 {get;} = new Version(5, 0, 0, 4);
		public static Version V16_00_00_00 {get;} = new Version(5, 0, 0, 6);
		public static Version V17_00_00_00 {get;} = new Version(5, 0, 0, 8);
		public static Version V18_00_00_00 {get;} = new Version(5, 0, 0, 10);
		public static Version V18_00_01_00 {get;} = new Version(5, 0, 0, 12);
		public static Version V19_00_00_00 {get;} = new Version(5, 0, 0, 14);
		public static Version V20_00_00_00 {get;} = new Version(5, 0, 0, 16);
		public static Version V21_00_00_00 {get;} = new Version(5, 0, 0, 18);
		/// <summary>
		/// These three come after V21 in the file, but declaration order has no effect on
		/// comparisons.
		/// </summary>
		public static Version V00_00_00_00 {get;} = new Version(0, 0, 0, 0);
		public static Version V00_00_00_01 {get;} = new Version(0, 0, 0, 1);
		public static Version V01_00_00_00 {get;} = new Version(1, 0, 0, 0);
	}
}
