/*
 * xUnit tests that build Main and read its chart bitmaps pixel by pixel, using reflection to reach
 * the private scx, readdata and initChat. column turns a frequency step into a pixel column and
 * curveRow finds the curve's row there, so assertions compare rows, where a larger row means lower
 * on the chart.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsFormsApplication1;
using Xunit;

public class MainTests
{
    private static readonly BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;

    private static Panel chart(Main main, int i)
    {
        return (Panel)main.Controls["chatp" + i];
    }

    private static int column(Main main, int step)
    {
        return (int)((float[])typeof(Main).GetField("scx", own).GetValue(main))[step];
    }

    private static int curveRow(Panel p, int x)
    {
        Bitmap bmp = (Bitmap)p.BackgroundImage;
        // Takes the topmost yellow pixel in the column; First throws if the curve has none there.
        return Enumerable.Range(0, bmp.Height).First(y => bmp.GetPixel(x, y).ToArgb() == Color.Yellow.ToArgb());
    }

    [Fact]
    public void startShowsTenChartPanels()
    {
        using (Main main = new Main())
        {
            main.Show();
            Application.DoEvents();
            for (int i = 1; i <= 10; i++)
            {
                Assert.True(chart(main, i).Visible);
                Assert.NotNull(chart(main, i).BackgroundImage);
            }
        }
    }

    [Fact]
    public void openingPresetDipsChart10At50HzAndLeavesChart8Flat()
    {
        using (Main main = new Main())
        {
            // Chart 8 must be one flat row from step 0 to 255; chart 10 must lie over 2 px below
            // it at step 25 and on it at step 150.
            int flat = curveRow(chart(main, 8), column(main, 0));
            Assert.All(Enumerable.Range(column(main, 0), column(main, 255) - column(main, 0)), x => Assert.Equal(flat, curveRow(chart(main, 8), x)));
            Assert.True(curveRow(chart(main, 10), column(main, 25)) > flat + 2);
            Assert.Equal(flat, curveRow(chart(main, 10), column(main, 150)));
        }
    }

    [Fact]
    public void ownPresetMovesPeakToItsFrequencyAndCutsAtHpfAndLpf()
    {
        using (Main main = new Main())
        {
            int flat = curveRow(chart(main, 9), column(main, 100));
            // Blank lines are skipped and 101 appears twice, so gain 0x87 (6 dB) wins over 0x4B;
            // 0x130 and 0x131 set the cuts at steps 0x32 and 0xE0.
            typeof(Main).GetMethod("readdata", own).Invoke(main, new object[] { "131=E0\r\n101=4B\r\n\r\n100=64\r\n102=1E\r\n101=87\r\n130=32\r\n\r\n\r\n" });
            Panel p = chart(main, 8);
            // Registers 256 to 270 give five bands; hpf 304 and lpf 305 differ from first and
            // last, so the cuts are drawn.
            typeof(Main).GetMethod("initChat", own).Invoke(main, new object[] { p, 5, 256, 270, 304, 305 });
            int[] xs = Enumerable.Range(column(main, 0x32), column(main, 0xE0) - column(main, 0x32)).ToArray();
            int top = xs.Min(x => curveRow(p, x));
            int[] peak = xs.Where(x => curveRow(p, x) == top).ToArray();
            Assert.True(top < flat - 30);
            Assert.InRange((peak.First() + peak.Last()) / 2, column(main, 0x64) - 1, column(main, 0x64) + 1);
            Assert.InRange(curveRow(p, column(main, 0x32)), flat - 1, flat + 1);
            Assert.InRange(curveRow(p, column(main, 0xE0)), flat - 1, flat + 1);
            // Ten steps beyond each cut, the 12 dB per octave slope must drop the curve more than
            // 10 px.
            Assert.True(curveRow(p, column(main, 0x32 - 10)) > flat + 10);
            Assert.True(curveRow(p, column(main, 0xE0 + 10)) > flat + 10);
        }
    }

    [Fact]
    public void chart7DrawsTheFiveBandsOfItsWindow()
    {
        using (Main main = new Main())
        {
            Bitmap bmp = (Bitmap)chart(main, 7).BackgroundImage;
            // Marks each column that holds the orange colour; counting where each run of marked
            // columns starts gives one count per separate marker.
            bool[] marked = Enumerable.Range(0, bmp.Width).Select(x => Enumerable.Range(0, bmp.Height).Any(y => bmp.GetPixel(x, y).ToArgb() == Color.FromArgb(255, 128, 0).ToArgb())).ToArray();
            Assert.Equal(5, Enumerable.Range(1, bmp.Width - 1).Count(x => marked[x] && !marked[x - 1]));
        }
    }
}
