/*
 * Keeps an ordered list of plain source block contents that callers fill through Add and read by
 * enumeration. Enumeration checks for disposal first, and disposing the container also disposes
 * every entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
	internal class PlainSourceBlockContents : DisposableObjectBase, IPlainSourceBlockContentsEditable, IPlainSourceBlockContents, IEnumerable<IPlainSourceBlockContent>, IEnumerable, IDisposable
	{
		private IList<IPlainSourceBlockContent> m_CodeContents;

		public PlainSourceBlockContents()
		{
			m_CodeContents = new List<IPlainSourceBlockContent>();
		}

		public IEnumerator<IPlainSourceBlockContent> GetEnumerator()
		{
			CheckForDisposed();
			return m_CodeContents.GetEnumerator();
		}

		public IEnumerable<IPlainSourceBlockContent> NoneLibraryBlocks()
		{
			// This is a lazy filter that keeps only entries whose block is not a library source
			// block. It is evaluated again each time it is enumerated.
			return System.Linq.Enumerable.Where(m_CodeContents, (IPlainSourceBlockContent t) => !(t.FPlainSourceBlock is IFPlainLibrarySourceBlock));
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		protected override void OnDispose()
		{
			base.OnDispose();
			IEnumerable<IPlainSourceBlockContent> codeContents = m_CodeContents;
			// The entries are disposed through the base helper before the list reference is
			// dropped.
			DisposeClearEnumeration(ref codeContents);
			m_CodeContents = null;
		}

		public void Add(IPlainSourceBlockContent content)
		{
			// Rejecting null keeps every entry dereferenceable, which NoneLibraryBlocks relies on.
			if (content == null)
			{
				throw new ArgumentNullException("content");
			}
			m_CodeContents.Add(content);
		}
	}
}
