using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace HIDSP15.Tests
{
    /// <summary>
    /// The rules the features rest on, called on a started MainForm.
    /// </summary>
    public class RuleTests
    {
        // A screen outline in camera space: corners at 0, 2, 4, 6, edge middles between them.
        static readonly Point[] Outline =
        {
            new Point(2000, 1600), new Point(5000, 1600), new Point(8000, 1600), new Point(8000, 4000),
            new Point(8000, 6400), new Point(5000, 6400), new Point(2000, 6400), new Point(2000, 4000)
        };

        // The gain block of grid point (x, y), 128 blocks of 8 grid units a row.
        static int Block(int x, int y)
        {
            return y / 8 * 128 + x / 8;
        }

        static byte[] GainTable(App app, int mounting, int laserType)
        {
            app.Set("SPType", 15);
            app.Set("CMOSProjectorMode", mounting);
            app.Set("MaskBuffer", (Point[])Outline.Clone());
            app.Call("SetManualGainTable_New", laserType, 15);
            return (byte[])app.Get<byte[]>("DataArray").Clone();
        }

        [Fact]
        public void GainTableNewFollowsMountingAndLensAndLeavesTheOutsideZero()
        {
            using (App app = new App("none"))
            {
                // Grid point (140, 120) lies just inside the top-left corner (125, 100) of the outline.
                byte[] ceilingST = GainTable(app, 1, 0);
                Assert.Equal(140, ceilingST[Block(140, 120)]);
                Assert.Equal(0, ceilingST[Block(20, 20)]);
                Assert.Equal(0, ceilingST[Block(600, 300)]);
                // Desktop mounting turns the table half round; it also moves the band lines.
                Assert.Equal(185, GainTable(app, 0, 0)[Block(140, 120)]);
                Assert.Equal(160, GainTable(app, 1, 1)[Block(140, 120)]);
                // Lower down, ceiling ST reaches the third band: its first column is 160.
                Assert.Equal(160, ceilingST[Block(140, 340)]);
            }
        }

        [Fact]
        public void GainTableOfSP12RampsFromGainMinNearToGainMaxFar()
        {
            using (App app = new App("none"))
            {
                app.Set("SPType", 12);
                app.Set("CMOSProjectorMode", 1);
                app.Set("GainMin", (byte)40);
                app.Set("GainMax", (byte)180);
                app.Set("MaskBuffer", (Point[])Outline.Clone());
                app.Call("SetManualGainTable");
                byte[,] gain = app.Get<byte[,]>("NewRegionGain");
                Point top = app.Get<Point[]>("GainMaskBuffer")[1];   // ceiling: distances from the top middle
                int row = top.Y / 8 + 1, column = top.X / 8;
                Assert.Equal(40, gain[row, column]);
                Assert.Equal(180, gain[row + 30, column]);
                int distance = (int)Math.Sqrt(Math.Pow(column * 8 - top.X, 2) + Math.Pow((row + 15) * 8 - top.Y, 2));
                Assert.Equal((byte)(140f * (distance - 50) / 170f + 40), gain[row + 15, column]);
                Assert.Equal(0, gain[0, 0]);
            }
        }

        [Fact]
        public void DistortionCorrectionBendsTheEdgeOutwardAndMovesAlongTheRadius()
        {
            using (App app = new App("none"))
            {
                object[] args = { 10240, 7680, 0, 0, 9120, 3840, 0, 0f, 0f };
                app.Call("DistortionCorrection", args);
                // 4000 units right of the centre: the lens polynomial adds 10 at this radius.
                Assert.Equal(9130f, (float)args[7], 0);
                Assert.Equal(3840f, (float)args[8], 0);
                args = new object[] { 10240, 7680, 10, 20, 1120, 3840, -5, 0f, 0f };
                app.Call("DistortionCorrection", args);
                // Left of the centre the corrected 16384 - 4010.1 truncates to 4011 out, then 5 in.
                Assert.Equal(5120f - 4011 + 5 + 10, (float)args[7], 0);
                Assert.Equal(3840f + 20, (float)args[8], 0);
                // Near the centre the correction is below one unit.
                args = new object[] { 10240, 7680, 0, 0, 5120 + 1000, 3840, 0, 0f, 0f };
                app.Call("DistortionCorrection", args);
                Assert.Equal(6120f, (float)args[7], 0);
            }
        }

        [Fact]
        public void CultureGivesTheLanguageNumber()
        {
            using (App app = new App("none"))
            {
                CultureInfo saved = Thread.CurrentThread.CurrentCulture;
                try
                {
                    foreach (string pair in new[] { "zh-CN 3", "zh-TW 2", "zh-HK 2", "nb-NO 16", "nn-NO 16", "ko-KR 5", "ar-SA 17", "fi-FI 1" })
                    {
                        string[] parts = pair.Split(' ');
                        Thread.CurrentThread.CurrentCulture = new CultureInfo(parts[0]);
                        app.Call("adjustCulture");
                        Assert.Equal(int.Parse(parts[1]), app.Get<int>("Language"));
                        Assert.Equal(parts[0] == "ar-SA", app.Get<bool>("RTLactive"));
                    }
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = saved;
                }
            }
        }

        [Fact]
        public void TouchAbilityReadsTheDigitizer()
        {
            using (App app = new App("none"))
            {
                app.Call("GetTouchAbility");
                Assert.Equal("Touch Device is not Ready", app.Get<Label>("labelTouch").Text);
                Environment.SetEnvironmentVariable("HIDSP15_STUB_DEVICE", "0501");
                app.Call("GetTouchAbility");
                Assert.Equal("10 Points Multitouch", app.Get<Label>("labelTouch").Text);
            }
        }
    }
}
