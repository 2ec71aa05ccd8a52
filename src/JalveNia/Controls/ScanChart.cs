/*
 * Base control for the signal charts. It holds the scan controller that subclasses read from,
 * draws the dBm axis from -100 to -20 in 10 dB steps, and returns the plot area that RssiToY maps
 * dBm values into.
 */
using System.Drawing;
using System.Windows.Forms;
using JalveNia.Scanning;

namespace JalveNia.Controls
{
    /// <summary>
    /// TimeGraph和ChannelView的基类：扫描控制和信号(dBm)纵轴
    /// </summary>
    public class ScanChart : UserControl
    {
        protected const int MinRssi = -100;
        protected const int MaxRssi = -20;
        /// <summary>
        /// Stays null until SetScanner is called, and subclasses then draw only the axis.
        /// </summary>
        protected ScanController _sc;

        public ScanChart()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// 为null时画空图
        /// </summary>
        public void SetScanner(ref ScanController scanner)
        {
            _sc = scanner;
        }

        /// <summary>
        /// 画出纵轴刻度，返回绘图区
        /// </summary>
        protected Rectangle DrawRssiAxis(Graphics graphics)
        {
            Rectangle bounds = ClientRectangle;
            // Leaves 40 px on the left for the axis labels and 10 px on each other side.
            Rectangle area = new Rectangle(bounds.X + 40, bounds.Y + 10, bounds.Width - 50, bounds.Height - 20);
            for (int rssi = MinRssi; rssi <= MaxRssi; rssi += 10)
            {
                float y = RssiToY(area, rssi);
                graphics.DrawLine(Pens.LightGray, area.Left, y, area.Right, y);
                graphics.DrawString(rssi.ToString(), Font, Brushes.Black, bounds.X, y - Font.Height / 2);
            }
            graphics.DrawRectangle(Pens.Black, area);
            return area;
        }

        protected static float RssiToY(Rectangle area, int rssi)
        {
            // A linear map: -100 dBm gives the bottom edge, -20 the top and -60 the middle. Values
            // outside that range land outside the area.
            return area.Bottom - (float)(rssi - MinRssi) / (MaxRssi - MinRssi) * area.Height;
        }
    }
}
