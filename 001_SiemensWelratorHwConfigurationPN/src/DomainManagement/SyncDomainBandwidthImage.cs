/*
 * Renders how a sync domain's bandwidth is split into a bitmap shown in a PictureBox. A horizontal
 * axis spans one send clock, and bars, marker lines and µs labels place the IRT part, the RT part,
 * a crossed-out unused part and the reserved and maximum cyclic limits along it. Draw reads all
 * values from the domain's AcfSyncDomain and turns each into an x position through GetXCoordinate.
 * GetXCoordinateLabel and GetXCoordinateHeader derive text positions from that same mapping.
 * Layout is worked out in unscaled pixels and scaled by DpiAwarenessHelper only at the drawing
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Theming;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
   /// <summary>
   /// Draw the representation of the sync domain bandwidth.
   /// </summary>
   internal static class SyncDomainBandwidthImage
   {
      
      /// <summary>
      /// Unscaled width of the bitmap in pixels. Minus the border on both sides it leaves a 410
      /// pixel span that GetXCoordinate maps one full send clock onto.
      /// </summary>
      private const int m_ImageWidth = 450;
      /// <summary>
      /// heigth of the area in pixel.
      /// </summary>

      private const int m_ImageHeight = 150;
      /// <summary>
      /// distance from left corner of the area.
      /// </summary>

      private const int m_BorderWidth = 20;
      /// <summary>
      /// distance from the top.
      /// </summary>

      private const int m_BorderHeight = 20;
      /// <summary>
      /// height of the coulored part.
      /// </summary>

      private const int m_BarHeight = 30;
      /// <summary>
      /// Point at which the graph starts.
      /// </summary>
      /// <see cref="m_BorderHeight"/>
      private const int m_GraphEnd = 100;
      /// <summary>
      /// Minimum width of the IRT bar for showing its label.
      /// </summary>
      private const int m_MinWidthIrt = 30;

      /// <summary>
      /// Minimum width of the RT bar for its label to be drawn. GetXCoordinateHeader also uses it
      /// as the lowest x it returns for any header.
      /// </summary>
      private const int m_MinWidthRt = 25;

      /// <summary>
      /// Per-character shift used by GetXCoordinateHeader when centring text drawn in the larger
      /// bar font.
      /// </summary>
      private const int m_BigPenOffset = 4;

      /// <summary>
      /// Per-character shift used by GetXCoordinateHeader for the bold header font; it is also
      /// subtracted as a small nudge when placing the IRT and RT bar labels.
      /// </summary>
      private const int m_SmallPenOffset = 2;

      /// <summary>
      /// The fixted error value of the sendclock factor
      /// </summary>
      private const long m_SendClockFactorErrorValue = -1;

      /// <summary>
      /// Divisor for conversion from ns to µs.
      /// </summary>
      private const int m_NanoToMicroDivisor = 1000;

      /// <summary>
      /// Draws an image, that represents a bandwidth distribution.
      /// The border/port properties belongs to the host. Single Ports can be planned IRT-Ports, RT Ports and IRT-User Ports.
      /// The maximum Bandwidth its the max Bandwidth the CPU can provide, planned IRT-Ports need bandwidth, RT does not, IRT-User directly affect the Bandwidth.
      /// The Maximum Bandwdith can be limited by changing the 'Reserved IRT Bandwidth'.<br/>
      /// Single Communications from the PNIO to the assigned profinet interface module are displayed, e.g. for Cytato.
      /// </summary>
      /// <param name="syncDomain">Sync Domain Core Object</param>
      /// <param name="syncDomainBandwidthPictureBox">PictureBox that should contain the image</param>
      public static void Draw( IConfigBase syncDomain, PictureBox syncDomainBandwidthPictureBox )
      {
         // With no domain or no target control there is nothing to draw, and the existing image is
         // left as it is.
         if( syncDomain == null || syncDomainBandwidthPictureBox == null )
         {
            return;
         }

         // All bandwidth figures come from this ACF, so a domain without one leaves the picture
         // untouched.
         var syncDomainAcf = syncDomain.AcfManager.GetAcfByName( "AcfSyncDomain" ) as AcfSyncDomain;
         if( syncDomainAcf == null )
            return;

         // The old bitmap is released before a new one is assigned, so repeated redraws do not
         // pile up GDI bitmaps.
         if( syncDomainBandwidthPictureBox.Image != null )
         {  // does not seem to dispose itself, so do it by hand.
            syncDomainBandwidthPictureBox.Image.Dispose();
            syncDomainBandwidthPictureBox.Image = null;
         }

         // A fresh blank bitmap is assigned before the validity check. A domain without a sync
         // master, or with the error send clock factor, therefore shows an empty image instead of
         // a stale drawing.
         syncDomainBandwidthPictureBox.Image = new Bitmap( DpiAwarenessHelper.GetScaledValue( m_ImageWidth ), DpiAwarenessHelper.GetScaledValue( m_ImageHeight ) );
         
         if (syncDomainAcf.GetSyncMasterCore() != null &&
             syncDomainAcf.SendClockFactor != m_SendClockFactorErrorValue)
         {
            // The send clock is the full scale of the axis, and every other value is placed
            // relative to it. The values are divided by 1000 for the µs labels, so they are taken
            // as nanoseconds.
            float baseValue = syncDomainAcf.SendClock;
            float maxBandwidthForCyclic = syncDomainAcf.MaxBandwidthForCyclic;
            float reservedIrtBandwidth = Convert.ToSingle(syncDomainAcf.ReservedIrtBandwidth );
            float rtBandwidth = Convert.ToSingle(syncDomainAcf.SlcAndCytatoResults.CalculatedPartRt );
            float irtBandwidth= Convert.ToSingle(syncDomainAcf.SlcAndCytatoResults.CalculatedPartIrt );
            // The not-used part is later drawn as a crossed-out gap that ends at the reserved IRT
            // limit.
            float mutuallyExcludableBandwidth = Convert.ToSingle(syncDomainAcf.NotUsedPart);
            // Upper limit for IRT. A phase whose input bandwidth exceeds it replaces the IRT bar
            // length further down.
            float irtBandwidthMax = Convert.ToSingle(DomainManagementUtility.GetMaxSizeRed(syncDomainAcf));
            // Reused as the pixel width of each filled bar in turn.
            int graphWidth;

            // The Graphics and both fonts are disposed in the nested finally blocks below, so they
            // are released even if drawing throws; the bitmap itself stays with the PictureBox.
            Graphics Graphic = Graphics.FromImage( syncDomainBandwidthPictureBox.Image);
            try 
            { 
               Graphic.TextRenderingHint = TextRenderingHint.AntiAlias;
               Graphic.TextContrast = 4;
                 
               //Schriftart.
               Font Schriftart = new Font(ThemeManager.Instance.DefaultTheme.Font.Default.FontFamily.Name, 8.5F, FontStyle.Bold);
               try { 
                  Font SchriftArtGross = new Font(ThemeManager.Instance.DefaultTheme.Font.Default.FontFamily.Name, 9.25F, FontStyle.Regular);
                  try { 

                     // The pens are disposed when the using block ends.
                     using( Pen BlackPen = new Pen(Brushes.Black, DpiAwarenessHelper.GetScaledValue(1)),
                        LightPen = new Pen(Brushes.SlateGray, DpiAwarenessHelper.GetScaledValue(1)) )
                     {

                     //Hauptlinien
                     Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point( m_BorderWidth,  m_BarHeight ) ), DpiAwarenessHelper.GetScaledPoint(new Point(m_BorderWidth, m_GraphEnd)));
                     // Short tick at the right end of the axis that marks one full send clock (x =
                     // 430 unscaled).
                     Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point((m_ImageWidth - m_BorderWidth ), m_GraphEnd - 5) ), DpiAwarenessHelper.GetScaledPoint(new Point(m_ImageWidth-m_BorderWidth, m_GraphEnd + 5)));
                     // Baseline at y = 100 from x = 20 to 430. All bars sit directly above it, 30
                     // pixels high.
                     Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point( m_BorderWidth, m_GraphEnd) ), DpiAwarenessHelper.GetScaledPoint(new Point(m_ImageWidth-m_BorderWidth, m_GraphEnd)));

                     //Überschriften und Linien mit Beschriftung:
                     string sHelper = "";
                     int iHelper;

                     // Set when the reserved IRT limit already has its own value label. In that
                     // case the maximum cyclic marker is skipped if it falls at the same value, so
                     // the two do not overlap.
                     bool doNotDisplayRed = false;

                     // The reserved IRT bandwidth limit is shown only when devices use IRT flex
                     // and none use IRT top.
                     if( syncDomainAcf.HasDevicesUsingIrtFlex && !syncDomainAcf.HasDevicesUsingIrtTop )
                     {
                        sHelper = PNFunctions.Heading_ReservedIrtBandwidth;
                        // Header at y = 25, roughly centred between the left border and the
                        // reserved limit.
                        iHelper = GetXCoordinateHeader( baseValue, reservedIrtBandwidth, sHelper, false );
                        Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BorderHeight + 5)));

                        // x position of the reserved limit. A horizontal bracket at y = 40 runs to
                        // it, and a vertical marker drops to just below the axis.
                        iHelper = GetXCoordinate( baseValue, reservedIrtBandwidth);
                        Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point(m_BorderWidth, m_BarHeight + 10)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BarHeight + 10)));
                        Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BarHeight + 5)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd + 5)));

                        //Beschriftungsunterstich Begrenzung
                        if(reservedIrtBandwidth != baseValue)
                        {
                           // Example: 250000 ns is formatted with the invariant culture as
                           // "250.000" plus the µs unit text, so a comma never appears as the
                           // decimal separator.
                           sHelper = System.Convert.ToSingle( reservedIrtBandwidth / m_NanoToMicroDivisor ).ToString( "0.000", CultureInfo.InvariantCulture ) + " " + PNFunctions.Heading_MicroSeconds;
                           iHelper = GetXCoordinateLabel( baseValue, reservedIrtBandwidth, sHelper );
                           // The label is shifted 5 pixels further left and placed just below the
                           // axis at y = 105.
                           Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper - 5, m_GraphEnd + 5) ) );
                           doNotDisplayRed = true;
                        }
                     }

                     //Überschrift Maximale zyklische Bandbreite
                     sHelper = PNFunctions.Heading_MaximumCyclicBandwidth;
                     // When a reserved limit exists and its ratio is below 100, the pixel x of
                     // that limit is passed as padding. The maximum cyclic header is then centred
                     // between the reserved marker and its own limit instead of starting at the
                     // left border.
                     float paddingLeft = reservedIrtBandwidth > 0 && syncDomainAcf.ReservedIrtBandwidthRatio < 100 ? GetXCoordinate( baseValue, reservedIrtBandwidth ) : 0;
                     // The value is capped at the send clock so the header stays inside the axis
                     // even if the maximum exceeds one cycle.
                     iHelper = GetXCoordinateHeader(baseValue, Math.Min(baseValue, maxBandwidthForCyclic), sHelper, false, paddingLeft);
                     Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BarHeight + 10)));
                     //Begrenzung
                     iHelper = GetXCoordinate( baseValue, maxBandwidthForCyclic );
                     // Horizontal bracket at y = 55 from the left border to the maximum cyclic
                     // limit.
                     Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point(m_BorderWidth, m_BorderHeight + m_BarHeight + 5)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BorderHeight + m_BarHeight + 5)));
                     // The vertical marker and its label are skipped only when the reserved limit
                     // was labelled and has the same value. Otherwise two identical markers would
                     // be drawn at the same x.
                     if( !doNotDisplayRed || maxBandwidthForCyclic != reservedIrtBandwidth )
                     {
                        Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BorderHeight + m_BarHeight)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd + 15)));
                        
                        if( maxBandwidthForCyclic != baseValue )
                        {
                           sHelper = System.Convert.ToSingle( maxBandwidthForCyclic / m_NanoToMicroDivisor ).ToString( "0.000", CultureInfo.InvariantCulture ) + " " + PNFunctions.Heading_MicroSeconds;
                           iHelper = GetXCoordinateLabel( baseValue, maxBandwidthForCyclic, sHelper );
                           // Placed at y = 115, 10 pixels below the reserved label, so both limits
                           // stay readable when they are close together.
                           Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper - 5, m_GraphEnd + 15) ) );
                        }
                     }

                     // All IRT drawing, including phase labels and the gray bar, is skipped when
                     // the calculated IRT part is zero.
                     if (irtBandwidth != 0)
                     {
                        // The maximum IRT marker, its bracket at y = 35 and its heading at the top
                        // left are drawn only when no device uses IRT flex.
                        if( !syncDomainAcf.HasDevicesUsingIrtFlex )
                        {
                           //maximale IRT Bandbreite
                           
                           iHelper = GetXCoordinate( baseValue, irtBandwidthMax);
                           Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BarHeight)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd + 5)));
                           Graphic.DrawLine(BlackPen, DpiAwarenessHelper.GetScaledPoint(new Point(m_BorderWidth, m_BarHeight + 5)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_BarHeight + 5)));
                           //Beschriftungsunterstich Begrenzung
                           sHelper = System.Convert.ToSingle( irtBandwidthMax / m_NanoToMicroDivisor ).ToString( "0.000", CultureInfo.InvariantCulture ) 
                           + " " + PNFunctions.Heading_MicroSeconds;
                           iHelper = GetXCoordinateLabel( baseValue, irtBandwidthMax, sHelper );
                           Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper - 5, m_GraphEnd + 5) ) );
                           //Textbeschriftung
                           sHelper = PNFunctions.Heading_MaxIRTBandwith;
                           Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point( m_BorderWidth, m_BorderHeight ) ) );

                        }
                        //erwartete/eingestellte IRT-Bandbreite
                        foreach( var phy in NavigationUtilities.GetControllerInterfacesOfSyncDomain( syncDomainAcf.ConfigObject ) )
                        {
                           // Per-phase bandwidths for one controller interface of the domain. A
                           // null list skips that interface.
                           List<ICytatoOutputBandwidthsForPhases> bandwidthsForPhases = syncDomainAcf.GetBandwidthsForPhases( phy );

                           if( bandwidthsForPhases != null )
                           {
                              foreach( var phase in bandwidthsForPhases )
                              {
                                 // Only a phase that exceeds the IRT maximum and differs from the
                                 // current IRT value is taken. Its input bandwidth becomes the bar
                                 // length and is labelled at the bottom left.
                                 if( phase.InputBandwidth > irtBandwidthMax && (int)irtBandwidth != phase.InputBandwidth )
                                 {
                                    // The replaced value is carried over to later interfaces and
                                    // to the RT bar, which starts where the IRT bar ends.
                                    irtBandwidth = phase.InputBandwidth;
                                    sHelper = "Phase " + phase.Phase.ToString() + " (" + Convert.ToSingle( irtBandwidth / m_NanoToMicroDivisor ).ToString( "0.000", CultureInfo.InvariantCulture ) + " " + PNFunctions.Heading_MicroSeconds + ")";
                                    Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(m_BorderWidth, m_GraphEnd)));
                                    // Only the first qualifying phase of each interface is used.
                                    // Later interfaces are still checked against the updated
                                    // value.
                                    break;
                                 }
                              }
                           }
                        }
                        int offset = m_BorderWidth;
                        // Bar width is the IRT x position minus the border. Example: send clock
                        // 1000000 ns and IRT 250000 ns give x = 103 (102.5 rounded), so the width
                        // is 83.
                        graphWidth = GetXCoordinate( baseValue, irtBandwidth ) - offset;
                        // The bar starts 1 pixel right of the vertical axis and is 1 pixel
                        // narrower, so the axis line stays visible. It spans y = 70 to 100.
                        Graphic.FillRectangle(Brushes.SlateGray, DpiAwarenessHelper.GetScaledValue(offset + 1), DpiAwarenessHelper.GetScaledValue(m_GraphEnd - m_BarHeight ), DpiAwarenessHelper.GetScaledValue(graphWidth - 1), DpiAwarenessHelper.GetScaledValue(m_BarHeight));

                        //Text innerhalb der Balken
                        if (graphWidth >= m_MinWidthIrt)
                        {
                           sHelper = PNFunctions.Heading_Irt;
                           // Centred in the IRT bar using the larger font's character width, then
                           // nudged 5 pixels further left.
                           iHelper = GetXCoordinateHeader( baseValue, irtBandwidth, sHelper, true ) - m_SmallPenOffset * 2 - 1;
                           Graphic.DrawString(sHelper, SchriftArtGross, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd - m_BorderHeight) ) );
                        }
                     }

                     // Only when no device uses IRT top. The unused part is blanked in white just
                     // left of the reserved limit and crossed out with two diagonals.
                     if( !syncDomainAcf.HasDevicesUsingIrtTop && mutuallyExcludableBandwidth != 0 )
                     {
                        iHelper = GetXCoordinate( baseValue, reservedIrtBandwidth - mutuallyExcludableBandwidth);
                        // Gap width in pixels. Example: send clock 1000000, reserved 500000 and
                        // unused 100000 give x = 184 and x = 225, so the width is 41.
                        graphWidth = GetXCoordinate( baseValue, reservedIrtBandwidth ) - iHelper;
                        // The height is a literal 30, which matches the bar height.
                        Graphic.FillRectangle(Brushes.White, DpiAwarenessHelper.GetScaledValue(iHelper + 1), DpiAwarenessHelper.GetScaledValue( m_GraphEnd - m_BarHeight), DpiAwarenessHelper.GetScaledValue(graphWidth - 1), DpiAwarenessHelper.GetScaledValue(30));
                        Graphic.DrawLine(LightPen, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd - m_BarHeight)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper + graphWidth, m_GraphEnd)));
                        Graphic.DrawLine(LightPen, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd)), DpiAwarenessHelper.GetScaledPoint(new Point(iHelper + graphWidth, m_GraphEnd - m_BarHeight)));
                     }

                     if (rtBandwidth != 0)
                     {
                        // The RT bar normally starts where the IRT bar ends.
                        float RtBandwidthOffset = irtBandwidth;
                        // When an unused gap exists and the reserved limit lies beyond the IRT
                        // part, RT starts at the reserved limit instead, so it does not cover the
                        // crossed-out gap.
                        if( mutuallyExcludableBandwidth > 0 && reservedIrtBandwidth > irtBandwidth )
                        {
                           RtBandwidthOffset = reservedIrtBandwidth;
                        }
                        iHelper = GetXCoordinate( baseValue, RtBandwidthOffset );
                        // The width is taken as the difference of two mapped positions, not by
                        // mapping rtBandwidth alone, so rounding matches the bar's start.
                        graphWidth = GetXCoordinate( baseValue, RtBandwidthOffset + rtBandwidth ) - iHelper;
                        Graphic.FillRectangle(Brushes.SteelBlue, DpiAwarenessHelper.GetScaledValue(iHelper + 1), DpiAwarenessHelper.GetScaledValue(m_GraphEnd - m_BarHeight), DpiAwarenessHelper.GetScaledValue( graphWidth - 1 ), DpiAwarenessHelper.GetScaledValue( m_BarHeight ) );

                        //Text innerhalb der Balken
                        if (graphWidth >= m_MinWidthRt)
                        {
                           sHelper = PNFunctions.Heading_Rt;
                           // The header is computed as if the RT bar started at the left border.
                           // Subtracting the border and adding the bar's real start shifts it
                           // under the bar, with a 7 pixel nudge to the left.
                           iHelper += GetXCoordinateHeader( baseValue, rtBandwidth, sHelper, true ) - m_BorderWidth - ( m_SmallPenOffset * 2 + 3 );
                           Graphic.DrawString(sHelper, SchriftArtGross, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper, m_GraphEnd - m_BorderHeight ) ) );
                        }
                     }

                     //Beschriftung Sendetakt
                     sHelper = System.Convert.ToSingle(baseValue / m_NanoToMicroDivisor).ToString( "0.000", CultureInfo.InvariantCulture ) + " " + PNFunctions.Heading_MicroSeconds;
                     // The send clock always maps to x = 430, so its label sits at the right end
                     // of the axis. It is moved 20 more pixels left and drawn at bar height, y =
                     // 80.
                     iHelper = GetXCoordinateLabel( baseValue, baseValue, sHelper );
                     Graphic.DrawString(sHelper, Schriftart, Brushes.Black, DpiAwarenessHelper.GetScaledPoint(new Point(iHelper - m_BorderWidth, m_GraphEnd - m_BorderHeight) ) );
                     }

                  }
                  finally {
                     if(SchriftArtGross != null)
                        ((IDisposable)SchriftArtGross).Dispose();

                  }
               }
               finally {
                  if(Schriftart != null)
                     ((IDisposable)Schriftart).Dispose();

               }
            }
            finally {
               if(Graphic != null)
                  ((IDisposable)Graphic).Dispose();

            }

         }
      }

      /// <summary>
      /// calculates the x Coordinate in Pixel.
      /// </summary>
      /// <param name="baseValue">maximum value</param>
      /// <param name="value">value for wich the pixel should be calculated</param>
      /// <returns>pixel x Coordinate</returns>
      private static int GetXCoordinate( float baseValue, float value )
      {
         // A zero send clock would divide by zero, so every position collapses to 0. That value
         // lies left of the border, not on it.
         if (baseValue==0)
            return 0;
         // Maps value linearly from 0..baseValue onto 20..430 unscaled pixels. Convert.ToInt32
         // rounds to the nearest integer, with halves going to the even number. Example: 300000 of
         // 1000000 gives 123 + 20 = 143.
         return Convert.ToInt32(value * Convert.ToInt64( m_ImageWidth - 2 * m_BorderWidth ) / baseValue) + m_BorderWidth;
      }

      /// <summary>
      /// calulate the x Cordinate of a Label in Pixel.
      /// </summary>
      /// <param name="baseValue">maximum value</param>
      /// <param name="value">value for wich the pixel should be calculated</param>
      /// <param name="text">label text</param>
      private static int GetXCoordinateLabel( float baseValue, float value, string text )
      {
         if (baseValue == 0)
            return 0;
         int iHelper = GetXCoordinate( baseValue, value );
         // Text width is estimated as 2.5 pixels per character, and the label is moved left by
         // that much. Example: x = 225 and an 8-character label give 205. A label that would start
         // at or left of 0 is clamped to 0.
         if( iHelper > text.Length * 2.5)
            return iHelper - Convert.ToInt32(text.Length * 2.5);
         return 0;
      }

      /// <summary>
      /// calculates the x Coordinate of a header text.
      /// </summary>
      /// <param name="baseValue">maximum value</param>
      /// <param name="value">value for wich the pixel should be calculated</param>
      /// <param name="text">text of header</param>
      /// <param name="bigPen">is big pen?</param>
      /// <returns></returns>
      private static int GetXCoordinateHeader( float baseValue, float value, string text, bool bigPen )
      {
         // The default padding of 20, plus the border added in the other overload, makes headers
         // start from x = 40.
         return GetXCoordinateHeader( baseValue, value, text, bigPen, 20 );
      }

      /// <summary>
      ///  calculates the X Coordinate of a header text.
      /// </summary>
      /// <param name="baseValue">maximum value</param>
      /// <param name="value">value for wich the pixel should be calculated</param>
      /// <param name="text">text of header</param>
      /// <param name="bigPen">is big pen?</param>
      /// <param name="paddingLeft">paddingLeft for first element</param>
      /// <returns></returns>
      private static int GetXCoordinateHeader( float baseValue, float value, string text, bool bigPen, float paddingLeft )
      {
         // Returns 0 for a zero send clock, the same as the other helpers, to avoid dividing by
         // zero.
         if( baseValue == 0 )
            return 0;

         int iHelper = GetXCoordinate( baseValue, value );
         int iHelper2 = m_SmallPenOffset;
         if (bigPen)
            iHelper2 = m_BigPenOffset;
         // paddingLeft is added on top of the border. A padding larger than baseValue falls back
         // to the border alone.
         int padding = (int) paddingLeft + m_BorderWidth;
         if (paddingLeft > baseValue)
            padding = m_BorderWidth;
         // Takes the midpoint between the padding and the target x, then shifts left by the
         // character count times the per-character offset. Example: x = 430, padding 40, 10
         // characters with the small offset give 195 - 20 + 40 = 215.
         iHelper2 = ((iHelper - padding) / 2) - (text.Length * iHelper2) + padding;
         // Positions at or below 25 are raised to 25, so a header never starts further left than
         // that.
         if (iHelper2 <= m_MinWidthRt)
            return m_MinWidthRt;
         return iHelper2;
      }


   }
}
