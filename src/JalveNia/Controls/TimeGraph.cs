/*
 * Plots signal history over time. For each cached access point whose Graph flag is set, its
 * readings from the last five minutes form a polyline, with the newest at the right edge and
 * five-minute-old readings at the left.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalveNia.Scanning;

namespace JalveNia.Controls
{
    /// <summary>
    /// 信号随时间变化图，绘制Graph为true的AccessPoint最近5分钟的信号
    /// </summary>
    public class TimeGraph : ScanChart
    {
        private static readonly TimeSpan Span = TimeSpan.FromMinutes(5);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = DrawRssiAxis(e.Graphics);
            if (_sc == null)
            {
                return;
            }
            // One shared "now" keeps all lines on the same time axis.
            DateTime end = DateTime.Now;
            foreach (AccessPoint ap in _sc.Cache.GetAccessPoints().Where(ap => ap.Graph))
            {
                // x is the right edge minus age divided by five minutes times the width; for
                // example, a reading 150 s old in a 600 px area lands 300 px left of the right
                // edge.
                PointF[] points = ap.History.Where(d => end - d.Timestamp <= Span)
                    .Select(d => new PointF(
                        area.Right - (float)((end - d.Timestamp).TotalMilliseconds / Span.TotalMilliseconds) * area.Width,
                        RssiToY(area, d.Rssi)))
                    .ToArray();
                using (var pen = new Pen(ap.MyColor, 2))
                {
                    // DrawLines needs at least two points, so a single reading is drawn as a 4 px
                    // circle and no readings draw nothing.
                    if (points.Length > 1)
                    {
                        e.Graphics.DrawLines(pen, points);
                    }
                    else if (points.Length == 1)
                    {
                        e.Graphics.DrawEllipse(pen, points[0].X - 2, points[0].Y - 2, 4, 4);
                    }
                }
            }
        }
    }
}
