using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Picture box of the trigger condition toolbar: shows the static image while inactive and
    /// the current image of an animated sequence while active; <see cref="Step"/> advances the
    /// animation.
    /// </summary>
    internal class TriggerPictureBox : PictureBox
    {
        private bool m_Active;
        private ImageResource m_StaticImage;
        private IImageSequence m_ActiveImageSequence;

        /// <summary>True shows the animated sequence, false the static image.</summary>
        public bool Active
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
                UpdateImage();
            }
        }

        /// <summary>The image shown while inactive (or while active without a sequence).</summary>
        public ImageResource StaticImage
        {
            get { return m_StaticImage; }
            set
            {
                m_StaticImage = value;
                UpdateImage();
            }
        }

        /// <summary>Sets the sequence shown while active.</summary>
        public void SetActiveImageSequence(IImageSequence sequence)
        {
            m_ActiveImageSequence = sequence;
            UpdateImage();
        }

        /// <summary>Advances the sequence by one image while active; does nothing otherwise.</summary>
        public void Step()
        {
            if (m_Active && m_ActiveImageSequence != null)
            {
                m_ActiveImageSequence.Step();
                UpdateImage();
            }
        }

        private void UpdateImage()
        {
            ImageResource resource = m_StaticImage;
            if (m_Active && m_ActiveImageSequence != null && m_ActiveImageSequence.CurrentImage != null)
            {
                resource = m_ActiveImageSequence.CurrentImage;
            }

            Image = resource != null ? resource.Image : null;
        }
    }
}
