using System.Drawing;
using System.Windows.Forms;

namespace WELVOZO.Utils
{
    public class Utils
    {
        /// <summary>
        /// Draw a bar graph on the graphic with the set foreground and background colors
        /// </summary>
        /// <param name="percent"></param>
        /// <param name="p"></param>
        /// <param name="fg"></param>
        /// <param name="bg"></param>
        public void drawBarGraph(int percent, PictureBox p, Color fg, Color bg)
        {
            // Example: a 200-pixel box at 37 percent fills 74 pixels.
            int FillWidth = (int)((float)p.Width * percent / 100);
            int bh = p.Height - 1;
            int bw = p.Width;
            int f2h = p.Height - 1;

            SolidBrush BarColor = new SolidBrush(fg);
            SolidBrush BGr = new SolidBrush(bg);
            // Drawing through CreateGraphics is not kept, so the next repaint of the box erases
            // the bar.
            Graphics g = p.CreateGraphics();
            // The background is painted from FillWidth to the right first, then the bar from the
            // left edge.
            g.FillRectangle(BGr, FillWidth, 0, bw, f2h);
            g.FillRectangle(BarColor, 0, 0, FillWidth, bh);
            g.Dispose();
            BarColor.Dispose();
            BGr.Dispose();
        }

    }
}
