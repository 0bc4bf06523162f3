/*
 * Holds a list of image resources and draws one at a time, each rendered at 16x16 logical pixels
 * scaled to device size. Step only flags that the frame should advance; the index actually moves
 * on the next DrawImage, so several Steps between two draws advance a single frame. With RoundTrip
 * off the index wraps to the start; with it on the index bounces between the ends. Size reports
 * the largest width and largest height across all images.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	public class ImageSequence : IImageSequence
	{
		public ImageResource CurrentImage
		{
			get { return m_ImageResources?[m_Index]; }
		}

		public Size Size
		{
			get
			{
				if (m_ImageResources != null)
				{
					// Appending 0 keeps Max from throwing on an empty list, so an empty list
					// yields 0.
					var width = m_ImageResources.Select(resource => resource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16))))
						.Select(image => image.Width)
						.Concat(new[] { 0 })
						.Max();

					var height = m_ImageResources.Select(resource => resource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16))))
						.Select(image => image.Height)
						.Concat(new[] { 0 })
						.Max();

					return new Size(width, height);
				}

				return Size.Empty;
			}
		}

		public bool RoundTrip { get; set; }

		public void SetImages(IList<ImageResource> images)
		{
			m_ImageResources = images;
			m_Index = 0;
			m_UpdateIndex = false;
		}

		public void SetImage(ImageResource image)
		{
			if(image == null)
			{
				// Clearing the list makes CurrentImage return null and DrawImage draw nothing.
				m_ImageResources = null;
				return;
			}

			m_ImageResources = new List<ImageResource> { image };
			m_Index = 0;
			m_UpdateIndex = false;
		}

		public void Step()
		{
			// With fewer than two images there is nothing to animate, so no advance is flagged.
			if (m_ImageResources == null || m_ImageResources.Count < 2)
			{
				return;
			}

			m_UpdateIndex = true;
		}

		public void DrawImage(IGraphics graphics, Point point)
		{
			if (m_ImageResources == null)
			{
				return;
			}
			UpdateIndex();
			graphics.DrawImage(m_ImageResources[m_Index].Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16))), point);
		}

		private void UpdateIndex()
		{
			if (!m_UpdateIndex)
			{
				return;
			}

			m_UpdateIndex = false;
			if (!RoundTrip)
			{
				m_Index = (m_Index + 1) % m_ImageResources.Count;
			}
			else
			{
				// Example with 3 images: indices run 0,1,2, then stepping past 2 jumps to 1 and
				// reverses, reaching 0, and stepping below 0 jumps to 1 going forward again.
				if (m_Forward)
				{
					++m_Index;
					if (m_Index == m_ImageResources.Count)
					{
						m_Forward = false;
						m_Index = m_ImageResources.Count - 2;
					}
				}
				else
				{
					--m_Index;
					if (m_Index < 0)
					{
						m_Index = 1;
						m_Forward = true;
					}
				}
			}
		}

		private IList<ImageResource> m_ImageResources;

		private int m_Index;

		private bool m_UpdateIndex;
		private bool m_Forward = true;
	}
}
