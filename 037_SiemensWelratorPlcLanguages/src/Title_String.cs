/*
 * Matches a line of the form TITLE = text at the very start of the input, ignoring letter case,
 * and captures the text after "=" as the String group. Title_String sets the Regex fields and
 * factory, and the factory supplies Title_StringRunner53, whose Go checks the input step by step
 * in the order the pattern gives.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages {
	internal class Title_StringRunner53: RegexRunner {
		private const string Keyword = "title";
		private const string WhitespaceClass = "\0\0\u0001d";

		protected override void Go() {
			int textpos_local = runtextpos;
			string inputstring_local = runtext;
			int start_local = runtextbeg;
			int end_local = runtextend;
			int iterations = 0;

			CheckTimeout();
			// Only a match starting exactly at runtextbeg counts, as ^ without Multiline requires;
			// input shorter than the keyword fails at once.
			if (textpos_local > start_local || end_local - textpos_local < Keyword.Length) {
				return;
			}
			for (int i = 0; i < Keyword.Length; i++) {
				// Lowercasing with the invariant culture and comparing against the lowercase
				// Keyword gives the IgnoreCase and CultureInvariant behaviour, so "Title" and
				// "TITLE" both pass.
				if (char.ToLower(inputstring_local[textpos_local + i], CultureInfo.InvariantCulture) != Keyword[i]) {
					return;
				}
			}
			int matchStart = textpos_local;
			textpos_local += Keyword.Length;

			CheckTimeout();
			while (textpos_local < end_local && CharInClass(char.ToLower(inputstring_local[textpos_local], CultureInfo.InvariantCulture), WhitespaceClass)) {
				textpos_local++;
				iterations++;
				if (iterations % 2000 == 0) {
					CheckTimeout();
				}
			}

			CheckTimeout();
			if (textpos_local >= end_local || char.ToLower(inputstring_local[textpos_local], CultureInfo.InvariantCulture) != '=') {
				return;
			}
			textpos_local++;
			int valueStart = textpos_local;

			CheckTimeout();
			while (textpos_local < end_local && inputstring_local[textpos_local] != '\n') {
				textpos_local++;
			}

			CheckTimeout();
			// $ allows only one final newline: if the scan stops at a newline at index 7 of a
			// 9-character input, 7 < 8 and the match fails.
			if (textpos_local < end_local - 1 || textpos_local < end_local && inputstring_local[textpos_local] != '\n') {
				return;
			}

			// The String group ends before any newline, and runtextpos records where the match
			// ended.
			Capture(1, valueStart, textpos_local);
			Capture(0, matchStart, textpos_local);
			runtextpos = textpos_local;
		}

		protected override bool FindFirstChar() {
			// Once the attempt at the beginning has run, moving runtextpos to the end stops the
			// scan, since no later start can satisfy ^.
			if (runtextpos > runtextbeg) {
				runtextpos = runtextend;
				return false;
			}
			return true;
		}

		protected override void InitTrackCount() {
			runtrackcount = 7;
		}
	}

	internal class Title_StringFactory53: RegexRunnerFactory {
		protected override RegexRunner CreateInstance() {
			return new Title_StringRunner53();
		}
	}

	public class Title_String: Regex {
		/// <summary>
		/// Initializes a new instance of the <see cref="Regex"/> class.
		/// </summary>
		public Title_String() {
			pattern = "^TITLE\\s*=(?<String>.*)$";
			roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
			internalMatchTimeout = TimeSpan.FromTicks(-10000L);
			factory = new Title_StringFactory53();
			capnames = new Hashtable();
			capnames.Add("String", 1);
			capnames.Add("0", 0);
			capslist = new String[2];
			capslist[0] = "0";
			capslist[1] = "String";
			capsize = 2;
			InitializeReferences();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Regex"/> class.
		/// </summary>
		/// <param name="matchTimeout">
		/// A time-out interval, or <see cref="System.Threading.Timeout.InfiniteTimeSpan"/> to indicate that the method should not time out.
		/// </param>
		public Title_String(TimeSpan matchTimeout): this() {
			ValidateMatchTimeout(matchTimeout);
			internalMatchTimeout = matchTimeout;
		}
	}
}
