// Stand-in for the native preview line renderer, written for this program; not the original engine.
// It draws with GDI+ into a back buffer and shows the finished frame as the PictureBox's Image.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VSDSupport.ParticleEngine
{
    public class Renderer
    {
        private PictureBox box;
        // Two buffers are used in turn, so the one on the box is never drawn into.
        private Bitmap[] buffers = new Bitmap[2];
        private Graphics[] surfaces = new Graphics[2];
        private int current;
        private Graphics graphics;

        internal int Width { get { return box.Width; } }
        internal int Height { get { return box.Height; } }

        public unsafe void InitRender(void* hwnd)
        {
            box = (PictureBox)Control.FromHandle(new IntPtr(hwnd));
            ResizeScreen();
        }

        public void ResizeScreen()
        {
            for (int i = 0; i < 2; i++)
            {
                if (surfaces[i] != null)
                    surfaces[i].Dispose();
                buffers[i] = new Bitmap(Math.Max(1, box.Width), Math.Max(1, box.Height));
                surfaces[i] = Graphics.FromImage(buffers[i]);
            }
            current = 0;
            graphics = surfaces[0];
        }

        public void ClearScreen()
        {
            graphics.Clear(Color.Black);
        }

        public void DrawLine(int x1, int y1, int x2, int y2, uint color)
        {
            using (Pen pen = new Pen(ToColor(color)))
                graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        public void DrawBar(int x1, int y1, int x2, int y2, uint color)
        {
            using (SolidBrush brush = new SolidBrush(ToColor(color)))
                graphics.FillRectangle(brush, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1) + 1, Math.Abs(y2 - y1) + 1);
        }

        public void ShowScreen()
        {
            box.Image = buffers[current];
            current = 1 - current;
            graphics = surfaces[current];
        }

        private static Color ToColor(uint color)
        {
            return Color.FromArgb((int)(color | 0xFF000000));
        }
    }
}
