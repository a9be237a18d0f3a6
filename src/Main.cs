/*
 * Draws equalizer response charts from register data. readdata fills regdata from "hex=hex" lines,
 * initSC maps each frequency step to a pixel column in scx, and initChat combines both into one
 * panel's bitmap of grid, summed band curve and markers. initSC has to run before initChat, since
 * every x position comes from scx[regdata[...]].
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public partial class Main
    {
        private const int buffersize = 1024;
        /// <summary>
        /// Register values by register number; registers that were never set read as 0.
        /// </summary>
        private int[] regdata = new int[0x200];
        private float[] scx = new float[256];

        /// <summary>
        /// Each non-empty line is register=value in hex. A repeated register keeps its last value,
        /// and a register above 0x1FF throws.
        /// </summary>
        private void readdata(string data)
        {
            foreach (string line in data.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = line.Split('=');
                regdata[Convert.ToInt32(kv[0], 16)] = Convert.ToInt32(kv[1], 16);
            }
        }

        private void initSC()
        {
            // fredata2 lines are decimal step=Hz, so 36 Hz lands one unitLength right of
            // startpointx.
            foreach (string line in fredata2.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = line.Split('=');
                // one octave is unitLength wide, 18 Hz (step 0) at startpointx
                scx[int.Parse(kv[0])] = startpointx + unitLength * (float)Math.Log(int.Parse(kv[1]) / 18.0, 2);
            }
        }

        /// <summary>
        /// Registers first..last are read as bands of three: frequency step, gain, Q. For example,
        /// 256..270 gives 15 / 3 = 5 bands when n allows. hpf and lpf are registers holding cut
        /// steps, and the cuts are drawn only when they differ from first or last.
        /// </summary>
        private void initChat(Panel p, int n, int first, int last, int hpf, int lpf)
        {
            Image[] pimages = { pimage1, pimage2, pimage3, pimage4, pimage5, pimage6, pimage7, pimage8, pimage9, pimage10,
                pimage11, pimage12, pimage13, pimage14, pimage15, pimage16, pimage17, pimage18, pimage19, pimage20 };
            int bands = Math.Min(n, (last - first + 1) / 3);
            bool cuts = hpf != first || lpf != last;
            float right = scx[255];
            // 0x87 is 6 dB above 0x4B, so its marker sits 3 * margin above zeropointy.
            float dbpx = margin / 2f;
            Bitmap bmp = new Bitmap(p.ClientSize.Width, p.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                for (float x = startpointx; x <= right; x += unitLength)
                {
                    g.DrawLine(Pens.DimGray, x, zeropointy - 6 * margin, x, zeropointy + 6 * margin);
                }
                for (int i = -6; i <= 6; i++)
                {
                    g.DrawLine(i == 0 ? Pens.White : Pens.DimGray, startpointx, zeropointy + i * margin, right, zeropointy + i * margin);
                }
                // a grid row is 2 dB, a gain step 0.1 dB from 0x4B = 0 dB; a band adds gain / (1 + (2 * Q * octaves)^2) with Q = register / 10; cuts roll off 12 dB per octave
                PointF[] curve = new PointF[(int)(right - startpointx) + 1];
                for (int i = 0; i < curve.Length; i++)
                {
                    float x = startpointx + i, db = 0;
                    for (int b = 0; b < bands; b++)
                    {
                        int r = first + b * 3;
                        // A band with Q register 0x1E one octave away gives qoct 6, so its gain
                        // shrinks to 1/37.
                        float qoct = (x - scx[regdata[r]]) / unitLength * regdata[r + 2] / 5f;
                        db += (regdata[r + 1] - 0x4B) / 10f / (1 + qoct * qoct);
                    }
                    if (cuts)
                    {
                        // The cut adds nothing between the hpf and lpf steps; beyond them it falls
                        // 12 dB per octave.
                        db -= 12 * (Math.Max(0, scx[regdata[hpf]] - x) + Math.Max(0, x - scx[regdata[lpf]])) / unitLength;
                    }
                    curve[i] = new PointF(x, zeropointy - (float)Math.Round(db * dbpx));
                }
                for (int b = 0; b < bands; b++)
                {
                    int r = first + b * 3;
                    drawmark(g, pimages[b], scx[regdata[r]], zeropointy - (regdata[r + 1] - 0x4B) / 10f * dbpx);
                }
                if (cuts)
                {
                    drawmark(g, pimageh, scx[regdata[hpf]], zeropointy);
                    drawmark(g, pimagel, scx[regdata[lpf]], zeropointy);
                }
                g.DrawLines(Pens.Yellow, curve);
            }
            p.BackgroundImage = bmp;
        }

        /// <summary>
        /// Centres the image on (x, y), truncated to whole pixels.
        /// </summary>
        private void drawmark(Graphics g, Image image, float x, float y)
        {
            g.DrawImage(image, (int)x - image.Width / 2, (int)y - image.Height / 2, image.Width, image.Height);
        }
    }
}
