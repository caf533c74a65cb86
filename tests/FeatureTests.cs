using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace HIDSP15.Tests
{
    /// <summary>
    /// One test a feature of the program, each through MainForm on the stand-in device.
    /// </summary>
    public class FeatureTests
    {
        /// <summary>
        /// Counts the matches of the pattern, so the number of reports of one kind in the log can
        /// be compared, not just whether one is there.
        /// </summary>
        static int Count(string text, string pattern)
        {
            return Regex.Matches(text, pattern).Count;
        }

        [Fact]
        public void StartUpMatchesTheModelAndReadsTheDevice()
        {
            using (App app = new App("0501"))
            {
                Assert.Equal("Optical Touch", app.Get<Label>("labelTitle").Text);
                // 15 is the SPType of DeviceType.K2V13; the "0404" start below gives 12, K2V0, and
                // its own exposure and gain limits.
                Assert.Equal(15, app.Get<int>("SPType"));
                Assert.Equal(1, app.Get<int>("CurtainType"));                 // SP15 answers EDI
                Assert.Equal(200, app.Get<int>("TouchModeExposure"));
                Assert.Equal((byte)140, app.Get<byte>("GainMax"));
                Assert.True(app.Get<TabControl>("tabControl1").Enabled);
                Assert.True(app.Get<ToolStripMenuItem>("toolStripMenuItemMode").Enabled);
                Assert.Equal("3", app.Get<Label>("labelSensivity").Text);
                Assert.True(app.Get<RadioButton>("radioButtonAuto").Checked);
                Assert.True(app.Get<RadioButton>("radioButtonTouch").Checked);
                Assert.Equal("16:9", app.Get<Label>("label17").Text);
                string log = app.LogText;
                Assert.Contains("command=0x11", log);
                Assert.Contains("1920x1080@60", log);
                // Exactly two hot keys are registered at start, each with either of the two key
                // codes in the pattern.
                Assert.Equal(2, Count(log, @"RegisterHotKey\(.*modifiers=0x2, vk=0x(51|4c)\)"));
            }
            using (App app = new App("0404"))
            {
                Assert.Equal("Optical TouchSP12", app.Get<Label>("labelTitle").Text);
                Assert.Equal(12, app.Get<int>("SPType"));
                Assert.Equal(0, app.Get<int>("CurtainType"));                 // SP12 answers CT
                Assert.Equal(47, app.Get<int>("TouchModeExposure"));
                Assert.Equal((byte)180, app.Get<byte>("GainMax"));
                Assert.False(app.Get<NumericUpDown>("numericUpGAGC2").Enabled);
            }
            // With no device the SPType stays 0 and the device controls stay disabled, so the form
            // must still start without one.
            using (App app = new App("none"))
            {
                Assert.Equal("Optical Touch", app.Get<Label>("labelTitle").Text);
                Assert.Equal(0, app.Get<int>("SPType"));
                Assert.False(app.Get<TabControl>("tabControl1").Enabled);
                Assert.False(app.Get<ToolStripMenuItem>("toolStripMenuItemMode").Enabled);
                Assert.False(app.Get<PictureBox>("pictureBoxSource").Visible);
            }
        }

        [Fact]
        public void LanguageComesFromTheSettingOrElseFromTheCultureAndIsSaved()
        {
            // 5 is the number LanguageFont.KOREANA names, so the texts come in Korean.
            using (App app = new App("none", language: 5))
            {
                Assert.Equal("감도", app.Get<Label>("labelsensitivity").Text);
                Assert.Equal("시작", app.Get<Button>("buttonStart").Text);
            }
            // The culture is changed only for this block and restored in finally, so later tests
            // on this thread see the original culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ar-SA");
            try
            {
                // Language 0 means no saved choice, so the culture decides: ar-SA gives 17 and
                // turns right-to-left on.
                using (App app = new App("none", language: 0))
                {
                    Assert.Equal(17, app.Get<int>("Language"));
                    Assert.True(app.Get<bool>("RTLactive"));
                    Assert.Equal("اللغة", app.Get<Label>("labelLanguage").Text);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // Reloading from the settings file shows the 17 chosen from the culture was saved when
            // the form ran.
            App.Settings.Reload();
            Assert.Equal(17, (int)App.Settings["ActiveLanguage"]);
        }

        [Fact]
        public void SensitivitySliderSendsThresholdAndSmoothingAndIsSaved()
        {
            using (App app = new App())
            {
                // Setting Value fires no MouseUp, so the handler is called directly. The label and
                // the saved setting show the value plus one: 4 gives 5.
                app.Get<TrackBar>("ThresholdtrackBar").Value = 4;
                app.Call("ThresholdtrackBar_MouseUp", null, null);
                Assert.Equal("5", app.Get<Label>("labelSensivity").Text);
                // Touch mode on SP15: threshold THModeSP15_Touch[4], exposure 200, gain 120, smoothing 6.
                Assert.Contains("command=0x24, sub=0, offset=0, data=25 200 120 6", app.LogText);
                App.Settings.Reload();
                Assert.Equal(5, (int)App.Settings["Sensitivity"]);
            }
        }

        [Fact]
        public void AutoCalibrationMasksTheCornersAndSendsTheGainTable()
        {
            // The corners form an 8000 x 6000 rectangle from (1000, 1000) to (9000, 7000).
            using (App app = new App(corners: "1000 1000 9000 1000 9000 7000 1000 7000"))
            {
                Assert.Equal("Info.|Calibration completed.", app.ExpectBox(() => app.Click("buttonStart_Click")));
                // Desktop mounting: the SP15 ...D ratios of the 8000 x 6000 outline push each point out.
                System.Drawing.Point[] mask = app.Get<System.Drawing.Point[]>("MaskBuffer");
                // For example, the first corner (1000, 1000) goes to (400, 550): 600 is 7.5 % of
                // 8000 and 450 is 7.5 % of 6000. The other points use other ratios, such as the
                // right middle pushed 800 (10 %) past 9000.
                int[] expected = { 400, 550, 5000, 490, 9560, 550, 9800, 4000, 10280, 7480, 5000, 7480, -440, 7480, 40, 4000 };
                // Each coordinate may differ by one, to allow for rounding in the mask arithmetic.
                for (int i = 0; i < 8; i++)
                {
                    Assert.InRange(mask[i].X, expected[2 * i] - 1, expected[2 * i] + 1);
                    Assert.InRange(mask[i].Y, expected[2 * i + 1] - 1, expected[2 * i + 1] + 1);
                }
                // 0x33 is SetRegionGain; the gain table goes out as 137 such reports.
                Assert.Equal(137, Count(app.LogText, @"SetFeature\(0x[0-9a-f]+, command=0x33"));

                Environment.SetEnvironmentVariable("HIDSP15_STUB_CORNERS", "none");
                Assert.Equal("Info.|Auto calibration failed. Please try again.", app.ExpectBox(() => app.Click("buttonStart_Click")));
            }
        }

        [Fact]
        public void ManualCalibrationTakesFourTouchesAndSendsTheTransform()
        {
            using (App app = new App())
            {
                app.Get<RadioButton>("radioButtonManual").Checked = true;
                app.Click("buttonStart_Click");
                Form screen = app.Get<Form>("CalibrationForm");
                Assert.True(screen.Visible);
                string box = app.ExpectBox(() =>
                {
                    foreach (string touch in new[] { "1000 1000", "9000 1000", "1000 7000", "9000 7000" })
                    {
                        File.AppendAllText(app.Touch, touch + "\n");
                        DateTime next = DateTime.Now.AddMilliseconds(700);   // one touch, then the finger lifts
                        // Waits about 700 ms so each touch is taken as a separate press, or stops
                        // early once the result box exists.
                        app.Pump(() => DateTime.Now > next || app.Get<System.Windows.Forms.Form>("resetBox") != null);
                    }
                });
                Assert.Equal("Info.|Calibration completed.", box);
                Assert.True(screen.IsDisposed);
                Assert.Contains("command=0x31", app.LogText);
                // The device maps its camera centre (5120, 3840) through the transform it now holds:
                // the touched rectangle goes onto the targets 5 % inside the 1920 x 1080 screen.
                app.Call("Get9Point");
                // NewPoint[4] is the middle of the nine points. Worked: x = 96 + (5120 - 1000) /
                // 8000 × 1728 ≈ 985.9 and y = 54 + (3840 - 1000) / 6000 × 972 ≈ 514.1, with
                // targets from 96 to 1824 and from 54 to 1026.
                System.Drawing.Point centre = app.Get<System.Drawing.Point[]>("NewPoint")[4];
                Assert.InRange(centre.X, 984, 987);
                Assert.InRange(centre.Y, 513, 515);
            }
        }

        [Fact]
        public void TroubleViewerStepsTheExposureAndEscTurnsImageModeOff()
        {
            using (App app = new App())
            {
                app.Click("labelViewer_Click");
                TroubleViewerForm viewer = app.Get<TroubleViewerForm>("troubleDialg");
                Assert.True(viewer.Visible);
                // The viewer starts at 200, the SP15 touch-mode exposure checked at start-up.
                Assert.Equal(200, viewer.ExposuretrackBar.Value);
                // The viewer turns image mode on: 0x27, SetImageMode, with 1 in the first data
                // byte.
                Assert.Contains("command=0x27, sub=0, offset=0, data=1 ", app.LogText);
                app.Click("pictureBoxlight_Click");
                // One step brighter sends SetExposure (0x28) with 201; two steps darker then give
                // 199.
                Assert.Contains("command=0x28, sub=0, offset=0, data=201 ", app.LogText);
                app.Click("pictureBoxdark_Click");
                app.Click("pictureBoxdark_Click");
                Assert.Equal(199, viewer.ExposuretrackBar.Value);
                app.Call("troubleDialg_KeyUp", null, new KeyEventArgs(Keys.Escape));
                Assert.True(viewer.IsDisposed);
                string[] lines = File.ReadAllLines(app.Log);
                // FindLast is needed because the earlier SetImageMode with 1 is also in the log;
                // only the last one must switch image mode off with zeros.
                Assert.Contains("data=0 0 0 0", Array.FindLast(lines, line => line.Contains("SetFeature") && line.Contains("command=0x27")));
            }
        }

        [Fact]
        public void MenuSetsOutputAndMountingFromTheDeviceReadBack()
        {
            using (App app = new App())
            {
                app.Click("oNToolStripMenuItem_Click");
                // Output ON sends 0 with SetTouchorMouseMode (0x22) and then SaveParameter (0x26),
                // so the device keeps the mode.
                Assert.Contains("command=0x22, sub=0, offset=0, data=0 ", app.LogText);
                Assert.Contains("command=0x26", app.LogText);
                Assert.True(app.Get<ToolStripMenuItem>("oNToolStripMenuItem").Checked);
                app.Click("oFFToolStripMenuItem_Click");
                // Output OFF sends 2 with the same command.
                Assert.Contains("command=0x22, sub=0, offset=0, data=2 ", app.LogText);
                Assert.True(app.Get<bool>("TouchDeviceFlag"));

                app.Click("CeilingToolStripMenuItem_Click");
                // Ceiling mounting sends 1 with SetCMOSMode (0x20). Desktop must then move the
                // check mark, leaving one mounting checked.
                Assert.Contains("command=0x20, sub=0, offset=0, data=1 ", app.LogText);
                Assert.True(app.Get<ToolStripMenuItem>("CeilingToolStripMenuItem").Checked);
                app.Click("DesktopToolStripMenuItem_Click");
                Assert.True(app.Get<ToolStripMenuItem>("DesktopToolStripMenuItem").Checked);
                Assert.False(app.Get<ToolStripMenuItem>("CeilingToolStripMenuItem").Checked);

                string about = app.ExpectBox(() => app.Click("aboutToolStripMenuItem_Click"));
                Assert.Equal("About|Version 1.0.0.0\r\nFirmware:     M :1.0.2.3     F :2.05  ", about);
            }
        }

        [Fact]
        public void SourceIconShowsWithHdmi3AndItsClickShowsTheSource()
        {
            using (App app = new App())
            {
                // The "0501" device answers GetHDMI3, so the source icon shows; the unplugged
                // start in the first test hides it.
                Assert.True(app.Get<PictureBox>("pictureBoxSource").Visible);
                app.Click("pictureBoxSource_Click");
                Assert.Equal("Source >> 0", app.Get<TextBox>("textBoxMSG").Text);
                // 0x13 is SetSource; the reply is written to the message box as "Source >> 0".
                Assert.Contains("command=0x13, sub=0", app.LogText);
            }
        }

        [Fact]
        public void EngineeringPageShowsSystemInfoAndFirmware()
        {
            // engineer sets displayuiflag before the form is shown, so the engineering page is
            // built at start.
            using (App app = new App(engineer: true))
            {
                // The bit count comes from Win32_Processor's AddressWidth, 32 or 64.
                Assert.Matches("_ (32|64) bits$", app.Get<Label>("label4").Text);
                Assert.NotEqual("", app.Get<Label>("label6").Text);
                Assert.Equal("10 Points Multitouch", app.Get<Label>("labelTouch").Text);
                Assert.Equal("Get FW Version >> Firmware:     M :1.0.2.3     F :2.05  ", app.Get<TextBox>("textBoxMSG").Text);
                Assert.Null(app.Get<TabControl>("tabControl1").Region);
            }
        }

        [Fact]
        public void TouchReportIsShown()
        {
            using (App app = new App())
            {
                File.AppendAllText(app.Touch, "100 200\n");
                TextBox message = app.Get<TextBox>("textBoxMSG");
                // The touch is read on the reader thread, so the test pumps until the message text
                // matches instead of checking it at once.
                app.Pump(() => message.Text == "Touch >> X: 100 Y: 200");

                // Unplugged: the read fails, and the reader thread closes the device and ends.
                File.AppendAllText(app.Touch, "unplug\n");
                // Join returning true within 5 s proves the reader thread ended after the failed
                // read.
                Assert.True(app.Get<Thread>("Read_Write_Thread").Join(5000));
                // Finds the handle that ReadFile used, so the check below proves that this same
                // handle was closed.
                string handle = Regex.Match(app.LogText, @"ReadFile\((\w+)\) = 1").Groups[1].Value;
                Assert.Contains("CloseHandle(" + handle + ") = 1", app.LogText);
            }
        }
    }
}
