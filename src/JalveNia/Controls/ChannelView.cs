/*
 * Draws a channel chart in which each cached access point is a hump centred on its channel, with
 * its height set by its latest RSSI. The 2.4 GHz channels take the left two fifths of the plot and
 * the 5 GHz channels take the rest. The dBm axis and the RssiToY mapping come from ScanChart, and
 * only the axis and band labels are drawn when no scanner is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalveNia.Scanning;

namespace JalveNia.Controls
{
    /// <summary>
    /// 信道图：每个AccessPoint在其信道上画出信号强度，左边2.4GHz(1-14)，右边5GHz(36-165)
    /// </summary>
    public class ChannelView : ScanChart
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = DrawRssiAxis(e.Graphics);
            Rectangle band24 = new Rectangle(area.X, area.Y, area.Width * 2 / 5, area.Height);
            Rectangle band5 = new Rectangle(band24.Right, area.Y, area.Width - band24.Width, area.Height);
            e.Graphics.DrawLine(Pens.Gray, band5.X, band5.Top, band5.X, band5.Bottom);
            e.Graphics.DrawString("2.4GHz", Font, Brushes.Gray, band24.X + 2, band24.Y);
            e.Graphics.DrawString("5GHz", Font, Brushes.Gray, band5.X + 2, band5.Y);
            if (_sc == null)
            {
                return;
            }
            foreach (AccessPoint ap in _sc.Cache.GetAccessPoints())
            {
                NetworkData data = ap.LastData;
                // Channels up to 14 go to the 2.4 GHz band, including 0, which comes from an
                // unknown frequency.
                bool is24 = data.Channel <= 14;
                Rectangle band = is24 ? band24 : band5;
                // Each band is padded past its channel range so humps at the edges still fit: 2.4
                // GHz spans -1 to 16 and 5 GHz spans 32 to 169.
                float first = is24 ? -1 : 32, last = is24 ? 16 : 169;
                // For example, channel 6 in a 400 px 2.4 GHz band sits (6+1)/17*400 ≈ 165 px from
                // the band's left edge.
                float x = band.X + (data.Channel - first) / (last - first) * band.Width;
                // Half a hump spans two channels, which is about 47 px in a 400 px 2.4 GHz band.
                float halfWidth = 2 / (last - first) * band.Width;
                float top = RssiToY(area, data.Rssi);
                // A cubic Bezier reaches 3/4 of the way to its control points, so they stand higher to put the peak at top.
                float control = area.Bottom + (top - area.Bottom) / 0.75f;
                using (var pen = new Pen(ap.MyColor, 2))
                {
                    e.Graphics.DrawBezier(pen, x - halfWidth, area.Bottom, x - halfWidth / 2, control, x + halfWidth / 2, control, x + halfWidth, area.Bottom);
                }
                using (var brush = new SolidBrush(ap.MyColor))
                {
                    // The label sits one text line above the peak but is clamped to the top of the
                    // plot area.
                    e.Graphics.DrawString(data.Ssid, Font, brush, x - halfWidth, Math.Max(area.Top, top - Font.Height));
                }
            }
        }
    }
}
