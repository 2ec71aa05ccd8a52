using System.Drawing;

namespace JalveNia.Controls
{
    /// <summary>
    /// TimeGraph和ChannelView共用的信号(dBm)纵轴
    /// </summary>
    static class ChartPainter
    {
        /// <summary>
        /// 画出纵轴刻度，返回绘图区
        /// </summary>
        public static Rectangle DrawRssiAxis(Graphics graphics, Rectangle bounds, Font font, int minRssi, int maxRssi)
        {
            Rectangle area = new Rectangle(bounds.X + 40, bounds.Y + 10, bounds.Width - 50, bounds.Height - 20);
            for (int rssi = minRssi; rssi <= maxRssi; rssi += 10)
            {
                float y = RssiToY(area, rssi, minRssi, maxRssi);
                graphics.DrawLine(Pens.LightGray, area.Left, y, area.Right, y);
                graphics.DrawString(rssi.ToString(), font, Brushes.Black, bounds.X, y - font.Height / 2);
            }
            graphics.DrawRectangle(Pens.Black, area);
            return area;
        }

        public static float RssiToY(Rectangle area, int rssi, int minRssi, int maxRssi)
        {
            return area.Bottom - (float)(rssi - minRssi) / (maxRssi - minRssi) * area.Height;
        }
    }
}
