/*
 * Hands out integer cookies. Released cookies are reused last in, first out, and a counter
 * starting at 1 issues a fresh value only when none is free.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class CookieContainer
	{
		public CookieContainer()
		{
			this.m_FreeCookies = new Stack<int>();
		}

		public int GetCookie()
		{
			if (this.m_FreeCookies.Count == 0)
			{
				int nextCookie = this.m_NextCookie;
				this.m_NextCookie = nextCookie + 1;
				return nextCookie;
			}
			return this.m_FreeCookies.Pop();
		}

		/// <summary>
		/// Zero is rejected. Any other value, including a duplicate or a negative number, is pushed
		/// without a check, so a cookie removed twice is later handed out twice.
		/// </summary>
		public void Remove(int cookie)
		{
			if (cookie == 0)
			{
				throw new ArgumentException("0 is a forbidden value for cookie!", "cookie");
			}
			this.m_FreeCookies.Push(cookie);
		}

		private readonly Stack<int> m_FreeCookies;

		private int m_NextCookie = 1;
	}
}
