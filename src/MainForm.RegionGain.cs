/*
 * Runs the exposure viewer dialog, the touch/mouse and ceiling/desktop menu items, the sensitivity
 * trackbar and several one-shot timers, and builds region gain maps from the mask outline.
 * ImageViewer creates and wires the viewer dialog. Its exposure trackbar is stepped by the light
 * and dark picture boxes and feeds MaskPhotoMode, and its paint handler draws guide lines. Both
 * gain builders pass the MaskBuffer points through DistortionCorrection into GainMaskBuffer, then
 * fill DataArray or NewRegionGain cell by cell, with CMOSProjectorMode choosing the layout;
 * timerLoadRegion_Tick runs that build before buttonRegionGain_Click. Each Tick handler defined
 * here stops or disables its own timer first, so it fires once per start.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Drawing.Drawing2D;
using AForge.Video;
using AForge.Video.DirectShow;
using AForge.Imaging;
using ZendeLinLayerController;
using System.Windows.Forms;


namespace HIDSP15
{
    public partial class MainForm : Form
    {
        #region Image viewer

        /// <summary>
        /// Builds both helper dialogs and shows the viewer. The AutoMsgForm is created and wired
        /// here but not shown. ImagePhotoMode(true) runs before the viewer exists. Every
        /// TroubleViewerForm handler is attached before Show, so the dialog's Load and first Paint
        /// already reach this class. Korean uses defaultKOLangFont at 11 pt; every other language
        /// uses defaultLangFont at 10 pt, for both the cancel button and label1.
        /// </summary>
        private void ImageViewer()
        {
            autoMsgDialg = new AutoMsgForm();
            autoMsgDialg.buttonStart.Click += new EventHandler(buttonStart_Click);
            autoMsgDialg.buttonStart.MouseDown += new MouseEventHandler(buttonStart_MouseDown);
            autoMsgDialg.buttonStart.MouseUp += new MouseEventHandler(buttonStart_MouseUp);
            autoMsgDialg.Load += new EventHandler(autoMsgDialg_Load);
            ImagePhotoMode(true);
            Thread.Sleep(200);

            troubleDialg = new TroubleViewerForm();
            troubleDialg.buttonCancel.Click += new EventHandler(buttonCancel_Click);
            troubleDialg.buttonCancel.MouseDown += new MouseEventHandler(buttonCancel_MouseDown);
            troubleDialg.buttonCancel.MouseUp += new MouseEventHandler(buttonCancel_MouseUp);

            troubleDialg.pictureBoxlight.Click += new EventHandler(pictureBoxlight_Click);
            troubleDialg.pictureBoxdark.Click += new EventHandler(pictureBoxdark_Click);
            // KeyPreview lets the dialog's KeyUp handler see keys released while a child control
            // has focus, not only when the form itself is focused.
            troubleDialg.KeyPreview = true;
            troubleDialg.KeyUp += new KeyEventHandler(troubleDialg_KeyUp);
            troubleDialg.timer1.Tick += new System.EventHandler(Viewtimer1_Tick);
            troubleDialg.Load += new EventHandler(troubleDialg_Load);
            troubleDialg.Paint += new PaintEventHandler(troubleDialg_Paint);
            troubleDialg.ExposuretrackBar.ValueChanged += new EventHandler(troubleExposuretrackBar_ValueChanged);
            troubleDialg.FormClosed += new FormClosedEventHandler(troubleDialg_FormClosed);
            if (Language != (int)LanguageFont.KOREANA)
            {
                troubleDialg.buttonCancel.Font = new System.Drawing.Font(defaultLangFont, 10.0F);
                troubleDialg.label1.Font = new System.Drawing.Font(defaultLangFont, 10.0F);
            }
            else
            {
                troubleDialg.buttonCancel.Font = new System.Drawing.Font(defaultKOLangFont, 11.0F);
                troubleDialg.label1.Font = new System.Drawing.Font(defaultKOLangFont, 11.0F);
            }
            // The dialog's timer is enabled before Show, so Viewtimer1_Tick can start ticking as
            // soon as the message loop runs.
            troubleDialg.timer1.Enabled = true;
            // Show(this) makes the main form the owner, so the viewer stays in front of it and is
            // minimized and closed with it. Setting TopMost afterwards also keeps the viewer above
            // other applications' windows.
            troubleDialg.Show(this);
            troubleDialg.TopMost = true;
        }
        /// <summary>
        /// Steps exposure one unit darker. The bound check keeps Value within Minimum..Maximum,
        /// because the TrackBar setter throws outside that range. The change raises ValueChanged,
        /// which sends the new value to the device through troubleExposuretrackBar_ValueChanged.
        /// </summary>
        private void pictureBoxdark_Click(object sender, EventArgs e)
        {
            if (troubleDialg.ExposuretrackBar.Value > troubleDialg.ExposuretrackBar.Minimum)
            {
                troubleDialg.ExposuretrackBar.Value -= 1;
            }
        }

        /// <summary>
        /// One unit brighter. It stops at Maximum for the same reason as the dark step, and
        /// ValueChanged carries the new value on.
        /// </summary>
        private void pictureBoxlight_Click(object sender, EventArgs e)
        {
            if (troubleDialg.ExposuretrackBar.Value < troubleDialg.ExposuretrackBar.Maximum)
            {
                troubleDialg.ExposuretrackBar.Value += 1;
            }
        }

        private void checkBoxIOA_CheckedChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The same one-step darkening for the installation dialog's exposure trackbar, bounded by
        /// that trackbar's Minimum.
        /// </summary>
        private void installpictureBoxdark_Click(object sender, EventArgs e)
        {
            if (installationDialg.ExposuretrackBar.Value > installationDialg.ExposuretrackBar.Minimum)
            {
                installationDialg.ExposuretrackBar.Value -= 1;
            }
        }

        /// <summary>
        /// The same one-step brightening for the installation dialog, bounded by its Maximum.
        /// </summary>
        private void installpictureBoxlight_Click(object sender, EventArgs e)
        {
            if (installationDialg.ExposuretrackBar.Value < installationDialg.ExposuretrackBar.Maximum)
            {
                installationDialg.ExposuretrackBar.Value += 1;
            }
        }

        /// <summary>
        /// Refresh forces an immediate repaint, so troubleDialg_Paint runs again right away rather
        /// than at the next idle paint.
        /// </summary>
        private void checkBoxGuideline_CheckedChanged(object sender, EventArgs e)
        {
            troubleDialg.Refresh();
        }

        /// <summary>
        /// The cast to byte keeps only the low 8 bits, so the trackbar range has to stay within
        /// 0–255 for the value to reach MaskPhotoMode unchanged.
        /// </summary>
        private void troubleExposuretrackBar_ValueChanged(object sender, EventArgs e)
        {
            MaskPhotoMode((byte)troubleDialg.ExposuretrackBar.Value);
        }

        private void troubleDialg_Paint(object sender, PaintEventArgs e)
        {
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;
            Graphics gp = e.Graphics;

            int lineWidth = 10;
            Pen p = new Pen(Color.White, lineWidth);
            // The pen is centred on the rectangle's edge. Because the rectangle starts at 0,0,
            // only the inner half of the frame lands on a dialog that is the size of the screen.
            Rectangle rect = new Rectangle(0, 0, (int)screenWidth, (int)screenHeight);
            // 보조선 그리기
            gp.DrawRectangle(p, rect);
            int lCounter = 3;
            // Lines start at the third step and stop two steps short of width/40. For a
            // 1920-px-wide screen, lCounter runs from 3 to 45, which places lines at x = 120
            // through 1800, each drawn from y = 30 down to height − 30.
            while (lCounter < (Screen.PrimaryScreen.Bounds.Width / 40 - 2))
            {
                gp.DrawLine(p, new Point(40 * lCounter, 30), new Point(40 * lCounter, Screen.PrimaryScreen.Bounds.Height - 30));
                lCounter += 1;
            }
            // Only the pen is disposed here; e.Graphics belongs to the paint event and is released
            // by it.
            p.Dispose();
        }
        #endregion

        #region settings changed event

        private void mouseToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// With the device on, the OFF item runs the touch-mode button handler and then saves
        /// parameters, and only after that sets TouchDeviceFlag and the ticks. With the device off
        /// nothing changes, menu ticks included. Both handlers are called with null sender and
        /// arguments, so they must work without them.
        /// </summary>
        private void oFFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (b_IsDeviceOn)
            {
                buttonTouchMode_Click(null, null);
                buttonSaveparam_Click(null, null);
                TouchDeviceFlag = true;
                oFFToolStripMenuItem.Checked = true;
                oNToolStripMenuItem.Checked = !oFFToolStripMenuItem.Checked;
            }
        }

        /// <summary>
        /// ON mirrors OFF: it runs mouse mode, saves, and clears TouchDeviceFlag. The ticks stay
        /// mutually exclusive because ON's tick is always set to the inverse of OFF's.
        /// </summary>
        private void oNToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (b_IsDeviceOn)
            {
                buttonMouseMode_Click(null, null);
                buttonSaveparam_Click(null, null);
                TouchDeviceFlag = false;
                oFFToolStripMenuItem.Checked = false;
                oNToolStripMenuItem.Checked = !oFFToolStripMenuItem.Checked;
            }
        }

        /// <summary>
        /// One-shot pulse on checkBoxDriver. The timer stops itself first so it fires once. When
        /// MouseorPoint is true the box goes off, on, off and ends unchecked; when it is false it
        /// goes on, off, on and ends checked. Each actual change raises CheckedChanged. The 50 ms
        /// and 500 ms sleeps run on the UI thread, so about 550 ms pass before the handler returns.
        /// </summary>
        private void click_timer_Tick(object sender, EventArgs e)
        {
            click_timer.Stop();
            if (MouseorPoint == true)
            {
                checkBoxDriver.Checked = false;
                Thread.Sleep(50);
                checkBoxDriver.Checked = true;
                Thread.Sleep(500);
                checkBoxDriver.Checked = false;
            }
            else
            {
                checkBoxDriver.Checked = true;
                Thread.Sleep(50);
                checkBoxDriver.Checked = false;
                Thread.Sleep(500);
                checkBoxDriver.Checked = true;
            }
        }

        /// <summary>
        /// Asks for ceiling mode through the radio handler, then reads the mode back with
        /// GetCMOSMode. The ticks move only if it returns 1; any other value leaves them as they
        /// were, so they never show a mode that GetCMOSMode did not report.
        /// </summary>
        private void CeilingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (b_IsDeviceOn)
            {
                radioFrontCeiling_CheckedChanged(null, null);
                CMOSProjectorMode = GetCMOSMode();
                if (CMOSProjectorMode == 1)
                {
                    DesktopToolStripMenuItem.Checked = false;
                    CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
                }
            }
        }

        /// <summary>
        /// Desktop counterpart: the ticks change only when GetCMOSMode returns 0 after the radio
        /// handler runs.
        /// </summary>
        private void DesktopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (b_IsDeviceOn)
            {
                radioFrontDesktop_CheckedChanged(null, null);
                CMOSProjectorMode = GetCMOSMode();
                if (CMOSProjectorMode == 0)
                {
                    DesktopToolStripMenuItem.Checked = true;
                    CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
                }
            }
        }

        /// <summary>
        /// Syncs both ticks to GetCMOSMode each time the submenu item is clicked. A value of 0
        /// means desktop and any other value means ceiling. Unlike the item handlers, this runs
        /// even when b_IsDeviceOn is false.
        /// </summary>
        private void toolStripMenuItemMode_Click(object sender, EventArgs e)
        {
            CMOSProjectorMode = GetCMOSMode();
            if (CMOSProjectorMode == 0)
            {
                DesktopToolStripMenuItem.Checked = true;
                CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
            }
            else
            {
                DesktopToolStripMenuItem.Checked = false;
                CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
            }
        }

        /// <summary>
        /// Same sync as the click handler, run every time the pointer enters the item, so
        /// GetCMOSMode is called on each hover.
        /// </summary>
        private void toolStripMenuItemMode_MouseEnter(object sender, EventArgs e)
        {
            CMOSProjectorMode = GetCMOSMode();
            if (CMOSProjectorMode == 0)
            {
                DesktopToolStripMenuItem.Checked = true;
                CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
            }
            else
            {
                DesktopToolStripMenuItem.Checked = false;
                CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
            }
        }
        #endregion

        /// <summary>
        /// One-shot follow-up. When UpdateMask is set, it rebuilds the manual gain table (skipped
        /// for K2V0 devices), runs buttonRegionGain_Click, waits five command timeouts, and clears
        /// the flag so a later tick does not rebuild again. The second five-timeout wait runs in
        /// every case, then the pen/touch mode is re-sent and the finish message box is shown.
        /// Thread.Sleep takes CmdTimeout × 5 as milliseconds.
        /// </summary>
        private void timerLoadRegion_Tick(object sender, EventArgs e)
        {
            timerLoadRegion.Enabled = false;
            if (UpdateMask == true)
            {
                //set manual
                if (SPType != (short)DeviceType.K2V0)
                {
                    // The second argument picks the method's branch by comparison with K2V0,
                    // independent of SPType. SPType only decides whether the call is made at all.
                    SetManualGainTable_New(CurtainType, 15);
                }
                buttonRegionGain_Click(null, null);
                Thread.Sleep(CmdTimeout * 5);
                UpdateMask = false;
            }
            Thread.Sleep(CmdTimeout * 5);
            SwitchPenTouchMode(PenMode, false);
            UserResetBoxOK("Info.", AutoFinishStr, OKStr, CancelStr, false, Language);

        }


        /// <summary>
        /// Builds a per-region gain map from the mask outline. When SPModleType is not K2V0, it
        /// corrects the outline points into GainMaskBuffer, walks 8×8 blocks over the outline's
        /// 1/16 scale, and writes one gain per block into DataArray from a 4-row × 6-column
        /// Gaintable. Otherwise it uses raw MaskBuffer rows and writes a 4 × 4 table into
        /// NewRegionGain. LaserType chooses the ST table or the other table, and CMOSProjectorMode
        /// chooses the row split.
        /// </summary>
        private void SetManualGainTable_New(int LaserType, int SPModleType)
        {
            // In the K2V0 branch offset_left and offset_right keep these starting values, so every
            // sampled column, up to 127 × 8 = 1016, passes the horizontal check.
            int offset_top = 0, offset_bot = 0, offset_left = 0, offset_right = 1024;
            double[] div_each_line;
            byte[] Gaintable;
            if (SPModleType != (short)DeviceType.K2V0)
            {
                // Row bounds are measured in quarters of the band height. Mode 0 rows end at 0.75,
                // 1.75, 3.75 and 4 quarters; other modes end at 1.75, 2.75, 3.5 and 4. The last
                // entry, 4, closes the band at its full height.
                if (CMOSProjectorMode == 0)
                {
                    div_each_line = new double[4] { 0.75, 1.75, 3.75, 4 };
                }
                else
                {
                    div_each_line = new double[4] { 1.75, 2.75, 3.5, 4 };
                }
                if (LaserType == (int)LENS_TYPE.ST)
                {
                    // Each table holds four rows of six column gains, stored row-major, so a
                    // cell's index is row × 6 + column.
                    Gaintable = new byte[24] { 140, 64, 40, 40, 64, 140, 110, 96, 40, 40, 96, 110, 160, 110, 64, 64, 110, 160, 190, 128, 96, 96, 128, 185 };
                }
                else
                {
                    Gaintable = new byte[24] { 160, 64, 15, 15, 64, 160, 110, 110, 110, 110, 110, 110, 160, 160, 160, 160, 160, 160, 192, 160, 160, 160, 160, 192 };
                }
                // In mode 0 the table is reversed end to end, which turns the 4 × 6 grid by 180°.
                // Row 0, column 0 then gets the old entry 23, and row 3, column 5 gets the old
                // entry 0.
                if (CMOSProjectorMode == 0)
                {
                    byte[] Gaintable_r = new byte[24];
                    for (int i = 0; i < 24; i++)
                    {
                        Gaintable_r[i] = Gaintable[23 - i];
                    }
                    Gaintable = Gaintable_r;
                }
                // Each GainMaskBuffer point is the corrected outline point: K2V13 corrects in a
                // 10240x7680 space, other types in a 20480x7680 one, as in SetManualGainTable.
                for (int i = 0; i < GainMaskBuffer.Length; i++)
                {
                    float x1 = 0, y1 = 0;
                    //ADD 거리 길어지는 값, Minus 거리 짧아지는 값 (좌우가 기울어지는 정도)
                    short adjustThreshold = 5;
                    if (SPType == (short)DeviceType.K2V13)
                    {
                        // The threshold is passed negated to DistortionCorrection;
                        // SetManualGainTable passes 10 the same way.
                        DistortionCorrection(10240, 7680, 0, 0, MaskBuffer[i].X, MaskBuffer[i].Y, -adjustThreshold, ref x1, ref y1);
                    }
                    else
                    {
                        DistortionCorrection(20480, 7680, 0, 0, MaskBuffer[i].X, MaskBuffer[i].Y, -adjustThreshold, ref x1, ref y1);
                    }
                    // The casts truncate toward zero. The points stay at full scale here, and
                    // every later use divides them by 16.
                    GainMaskBuffer[i].X = (int)x1; GainMaskBuffer[i].Y = (int)y1;
                }
                // Bounding box of the outline at 1/16 scale. Top is the smallest Y of points 0, 1
                // and 2; bottom is the largest Y of 4, 5 and 6; left is the smallest X of 0, 7 and
                // 6; right is the largest X of 2, 3 and 4. Integer division truncates, so a Y of
                // 1000 becomes 62.
                offset_top = Math.Min(GainMaskBuffer[0].Y, GainMaskBuffer[1].Y) < GainMaskBuffer[2].Y ? Math.Min(GainMaskBuffer[0].Y, GainMaskBuffer[1].Y) / 16 : GainMaskBuffer[2].Y / 16;

                offset_bot = System.Math.Max(GainMaskBuffer[4].Y, GainMaskBuffer[5].Y) > GainMaskBuffer[6].Y ? System.Math.Max(GainMaskBuffer[4].Y, GainMaskBuffer[5].Y) / 16 : GainMaskBuffer[6].Y / 16;

                offset_left = Math.Min(GainMaskBuffer[0].X, GainMaskBuffer[7].X) < GainMaskBuffer[6].X ? Math.Min(GainMaskBuffer[0].X, GainMaskBuffer[7].X) / 16 : GainMaskBuffer[6].X / 16;

                offset_right = Math.Max(GainMaskBuffer[2].X, GainMaskBuffer[3].X) > GainMaskBuffer[4].X ? System.Math.Max(GainMaskBuffer[2].X, GainMaskBuffer[3].X) / 16 : GainMaskBuffer[4].X / 16;

                // Only left and top are clamped at zero; bottom and right keep their computed
                // values.
                offset_left = offset_left > 0 ? offset_left : 0;
                offset_top = offset_top > 0 ? offset_top : 0;

                // Top and bottom slopes are rise over run with the sign flipped, and side slopes
                // are run over rise with the sign flipped. The formulas below therefore give y =
                // y0 + dy/dx·(x − x0) and x = x0 + dx/dy·(y − y0). These divisions are in floating
                // point, so two points that share the divisor coordinate give an infinite or NaN
                // slope rather than an exception.
                double slope_0_1 = (float)(GainMaskBuffer[0].Y - GainMaskBuffer[1].Y) / (float)(GainMaskBuffer[1].X - GainMaskBuffer[0].X);
                double slope_1_2 = (float)(GainMaskBuffer[1].Y - GainMaskBuffer[2].Y) / (float)(GainMaskBuffer[2].X - GainMaskBuffer[1].X);
                double slope_0_7 = (float)(GainMaskBuffer[0].X - GainMaskBuffer[7].X) / (float)(GainMaskBuffer[7].Y - GainMaskBuffer[0].Y);
                double slope_6_7 = (float)(GainMaskBuffer[6].X - GainMaskBuffer[7].X) / (float)(GainMaskBuffer[7].Y - GainMaskBuffer[6].Y);
                double slope_2_3 = (float)(GainMaskBuffer[2].X - GainMaskBuffer[3].X) / (float)(GainMaskBuffer[3].Y - GainMaskBuffer[2].Y);
                double slope_3_4 = (float)(GainMaskBuffer[3].X - GainMaskBuffer[4].X) / (float)(GainMaskBuffer[4].Y - GainMaskBuffer[3].Y);
                double slope_6_5 = (float)(GainMaskBuffer[6].Y - GainMaskBuffer[5].Y) / (float)(GainMaskBuffer[5].X - GainMaskBuffer[6].X);
                double slope_5_4 = (float)(GainMaskBuffer[5].Y - GainMaskBuffer[4].Y) / (float)(GainMaskBuffer[4].X - GainMaskBuffer[5].X);


                // This starting size is replaced by the band size after each block's pixel scan,
                // before it is read.
                Point CropPoint = new Point(offset_right - offset_left, offset_bot - offset_top);
                // 8192 blocks = 128 columns × 64 rows of 8 × 8 pixels, covering x 0–1023 and y
                // 0–511 in the 1/16 scale.
                int c_num_size = 8, r_num_size = 8, blockCount = 8192;
                int blockTop = 0, blockLeft = 0, Diff_X = 0, Diff_Y = 0;
                int blockColumn = 0, bandLeft = 0, valid = 0;
                int pixelY = 0, pixelX = 0;
                for (int i = 0; i < blockCount; i++)
                {
                    for (pixelY = 0; pixelY < r_num_size; pixelY++)
                    {
                        for (pixelX = 0; pixelX < c_num_size; pixelX++)
                        {
                            int pointY = blockTop + pixelY;
                            int pointX = blockLeft + pixelX;
                            // For the current pixel, yt and yu are the top edge's Y on segments
                            // 0–1 and 1–2, and yd and yk are the bottom edge's Y on segments 6–5
                            // and 5–4. xl and xd are the left edge's X on segments 0–7 and 7–6,
                            // and xu and xik are the right edge's X on segments 2–3 and 3–4. Each
                            // int cast truncates toward zero.
                            int yt = (int)(GainMaskBuffer[0].Y / 16.0f - slope_0_1 * (pointX - GainMaskBuffer[0].X / 16.0f));
                            int yu = (int)(GainMaskBuffer[1].Y / 16.0f - slope_1_2 * (pointX - GainMaskBuffer[1].X / 16.0f));
                            int xl = (int)(GainMaskBuffer[0].X / 16.0f - slope_0_7 * (pointY - GainMaskBuffer[0].Y / 16.0f));
                            int xu = (int)(GainMaskBuffer[2].X / 16.0f - slope_2_3 * (pointY - GainMaskBuffer[2].Y / 16.0f));
                            int xd = (int)(GainMaskBuffer[7].X / 16.0f - slope_6_7 * (pointY - GainMaskBuffer[7].Y / 16.0f));
                            int yd = (int)(GainMaskBuffer[6].Y / 16.0f - slope_6_5 * (pointX - GainMaskBuffer[6].X / 16.0f));
                            int yk = (int)(GainMaskBuffer[5].Y / 16.0f - slope_5_4 * (pointX - GainMaskBuffer[5].X / 16.0f));
                            int xik = (int)(GainMaskBuffer[3].X / 16.0f - slope_3_4 * (pointY - GainMaskBuffer[3].Y / 16.0f));

                            // Negative edge positions are raised to 0 so they compare within the
                            // non-negative pixel grid.
                            yt = yt < 0 ? 0 : yt;
                            yu = yu < 0 ? 0 : yu;
                            xl = xl < 0 ? 0 : xl;
                            xu = xu < 0 ? 0 : xu;
                            xd = xd < 0 ? 0 : xd;
                            yd = (yd < 0) ? 0 : yd;
                            yk = (yk < 0) ? 0 : yk;
                            xik = (xik < 0) ? 0 : xik;

                            // A block counts as valid if any of its 64 pixels falls inside one of
                            // the four quadrants of the outline. The last matching pixel sets the
                            // band width (Diff_X), the left start (bandLeft) and the height (Diff_Y).
                            if (pointY >= offset_top && pointY <= offset_bot && pointX >= offset_left && pointX <= offset_right)
                            {
                                // The quadrants split horizontally at point 1's X, and vertically
                                // at point 7's Y on the left and point 3's Y on the right. Upper
                                // pixels measure width between xl and xu; lower pixels measure it
                                // between xd and xik. The lower tests accept a pixel below either
                                // side point's Y.
                                if (pointY >= yt && pointX <= GainMaskBuffer[1].X / 16
                                        && pointX >= xl && pointY <= GainMaskBuffer[7].Y / 16)
                                {
                                    valid = 1;
                                    Diff_X = xu - xl;
                                    bandLeft = xl;
                                    Diff_Y = yd - offset_top;
                                }
                                else if (pointY >= yu && pointX >= GainMaskBuffer[1].X / 16
                                        && pointX <= xu && pointY <= GainMaskBuffer[3].Y / 16)
                                {
                                    valid = 1;
                                    Diff_X = xu - xl;
                                    bandLeft = xl;
                                    Diff_Y = yk - offset_top;
                                }
                                else if ((pointY >= GainMaskBuffer[7].Y / 16 || pointY >= GainMaskBuffer[3].Y / 16)
                                       && pointX <= GainMaskBuffer[5].X / 16 && pointX >= xd && pointY <= yd)
                                {
                                    valid = 1;
                                    Diff_X = xik - xd;
                                    bandLeft = xd;
                                    Diff_Y = yd - offset_top;
                                }
                                else if ((pointY >= GainMaskBuffer[7].Y / 16 || pointY >= GainMaskBuffer[3].Y / 16)
                                        && pointX >= GainMaskBuffer[5].X / 16 && pointX <= xik && pointY <= yk)
                                {
                                    valid = 1;
                                    Diff_X = xik - xd;
                                    bandLeft = xd;
                                    Diff_Y = yk - offset_top;
                                }
                            }
                        }
                    }
                    // After both pixel loops, pixelY and pixelX equal 8, so lastY and lastX name
                    // the corner just past the block's bottom-right. Block 130 is row 1, column 2
                    // (blockTop 8, blockLeft 16), so its corner is x 24, y 16. CropPoint takes the
                    // band size left by the last matching pixel.
                    CropPoint = new Point(Diff_X, Diff_Y);
                    int lastY = blockTop + pixelY;
                    int lastX = blockLeft + pixelX;
                    if (valid == 0)
                    {
                        // A block with no pixel inside the outline gets gain 0.
                        DataArray[i] = 0;
                    }
                    else
                    {
                        // Column boundaries, in quarters of the band width. For example, with a
                        // width of 400 (quarter 100), the columns split at 50, 125, 200, 275, 350
                        // and 400 from bandLeft.
                        float[] div_each = new float[6] { 0.5F, 1.25F, 2F, 2.75F, 3.5F, 4 };
                        // Integer quarters of the band. For example, a Diff_Y of 200 gives a
                        // perRating_Y of 50, and a Diff_X of 399 gives a perRating_X of 99.
                        int perRating_X = CropPoint.X / 4;
                        int perRating_Y = CropPoint.Y / 4;

                        // Worked case: offset_top 40, perRating_Y 50, mode 0 gives row bounds
                        // 77.5, 127.5, 227.5 and 240. A lastY of 96 falls in row 1 (entries 6–11).
                        // With bandLeft 100 and perRating_X 100, a lastX of 240 lies between 225
                        // and 300, which is column 2, so the block gets Gaintable[8]. The first
                        // row and first column tests have no lower bound, so points above
                        // offset_top or left of bandLeft land there.
                        if (lastY <= offset_top + perRating_Y * div_each_line[0])
                        {
                            if (lastX <= bandLeft + perRating_X * div_each[0])
                            {
                                DataArray[i] = Gaintable[0];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[0] && lastX <= bandLeft + perRating_X * div_each[1])
                            {
                                DataArray[i] = Gaintable[1];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[1] && lastX <= bandLeft + perRating_X * div_each[2])
                            {
                                DataArray[i] = Gaintable[2];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[2] && lastX <= bandLeft + perRating_X * div_each[3])
                            {
                                DataArray[i] = Gaintable[3];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[3] && lastX <= bandLeft + perRating_X * div_each[4])
                            {
                                DataArray[i] = Gaintable[4];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[4] && lastX <= bandLeft + perRating_X * div_each[5])
                            {
                                DataArray[i] = Gaintable[5];
                            }
                            else
                            {
                                DataArray[i] = 0;
                            }
                        }
                        else if (lastY > offset_top + perRating_Y * div_each_line[0] && lastY <= offset_top + perRating_Y * div_each_line[1])
                        {
                            if (lastX <= bandLeft + perRating_X * div_each[0])
                            {
                                DataArray[i] = Gaintable[6];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[0] && lastX <= bandLeft + perRating_X * div_each[1])
                            {
                                DataArray[i] = Gaintable[7];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[1] && lastX <= bandLeft + perRating_X * div_each[2])
                            {
                                DataArray[i] = Gaintable[8];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[2] && lastX <= bandLeft + perRating_X * div_each[3])
                            {
                                DataArray[i] = Gaintable[9];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[3] && lastX <= bandLeft + perRating_X * div_each[4])
                            {
                                DataArray[i] = Gaintable[10];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[4] && lastX <= bandLeft + perRating_X * div_each[5])
                            {
                                DataArray[i] = Gaintable[11];
                            }
                            else
                            {
                                DataArray[i] = 0;
                            }
                        }
                        else if (lastY > offset_top + perRating_Y * div_each_line[1] && lastY <= offset_top + perRating_Y * div_each_line[2])
                        {
                            if (lastX <= bandLeft + perRating_X * div_each[0])
                            {
                                DataArray[i] = Gaintable[12];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[0] && lastX <= bandLeft + perRating_X * div_each[1])
                            {
                                DataArray[i] = Gaintable[13];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[1] && lastX <= bandLeft + perRating_X * div_each[2])
                            {
                                DataArray[i] = Gaintable[14];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[2] && lastX <= bandLeft + perRating_X * div_each[3])
                            {
                                DataArray[i] = Gaintable[15];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[3] && lastX <= bandLeft + perRating_X * div_each[4])
                            {
                                DataArray[i] = Gaintable[16];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[4] && lastX <= bandLeft + perRating_X * div_each[5])
                            {
                                DataArray[i] = Gaintable[17];
                            }
                            else
                            {
                                DataArray[i] = 0;
                            }
                        }
                        else if (lastY > offset_top + perRating_Y * div_each_line[2] && lastY <= (offset_top + perRating_Y * div_each_line[3]))
                        {
                            if (lastX <= bandLeft + perRating_X * div_each[0])
                            {
                                DataArray[i] = Gaintable[18];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[0] && lastX <= bandLeft + perRating_X * div_each[1])
                            {
                                DataArray[i] = Gaintable[19];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[1] && lastX <= bandLeft + perRating_X * div_each[2])
                            {
                                DataArray[i] = Gaintable[20];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[2] && lastX <= bandLeft + perRating_X * div_each[3])
                            {
                                DataArray[i] = Gaintable[21];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[3] && lastX <= bandLeft + perRating_X * div_each[4])
                            {
                                DataArray[i] = Gaintable[22];
                            }
                            else if (lastX > bandLeft + perRating_X * div_each[4] && lastX <= bandLeft + perRating_X * div_each[5])
                            {
                                DataArray[i] = Gaintable[23];
                            }
                            else
                            {
                                DataArray[i] = 0;
                            }
                        }
                        else
                        {
                            // A lastY past the fourth quarter gets 0, as does any lastX beyond the
                            // sixth column bound above.
                            DataArray[i] = 0;
                        }
                    }

                    // Move one block to the right. After 128 columns, wrap to the left edge and
                    // move 8 rows down. valid is reset so each block is judged only on its own
                    // pixels.
                    blockLeft += c_num_size;
                    valid = 0;
                    blockColumn++;
                    if (blockColumn >= 128)
                    {
                        blockColumn = 0;
                        blockLeft = 0;
                        blockTop += r_num_size;
                    }
                }
            }
            else
            {
                // K2V0 branch. CorrectionRatio widens the first column: 256 × 1.15 = 294.4 for ST,
                // and 256 × 1.5 = 384 otherwise. The later column bounds are fixed at 512, 640 and
                // 1024 on col × 8, so for ST, col 36 (x 288) is column 0 and col 37 (x 296) is
                // column 1. The table is 4 rows × 4 columns, row-major.
                float CorrectionRatio;
                if (LaserType == (int)LENS_TYPE.ST)
                {
                    Gaintable = new byte[16] { 40, 15, 15, 40, 35, 20, 20, 35, 45, 35, 50, 60, 55, 40, 55, 65 };
                    CorrectionRatio = 1.15f;
                }
                else
                {
                    Gaintable = new byte[16] { 20, 15, 20, 25, 25, 20, 30, 35, 50, 45, 50, 70, 95, 75, 80, 100 };
                    CorrectionRatio = 1.5f;
                }
                // Uses the uncorrected MaskBuffer at 1/16 scale. Top is the smaller Y of points 0
                // and 1, and bottom is the larger Y of points 2 and 3. Mode 0 raises the top by 36
                // and clamps it at 0.
                if (CMOSProjectorMode == 0)
                {
                    offset_top = MaskBuffer[0].Y < MaskBuffer[1].Y ? MaskBuffer[0].Y / 16 - 36 : MaskBuffer[1].Y / 16 - 36;
                    offset_bot = MaskBuffer[2].Y > MaskBuffer[3].Y ? MaskBuffer[2].Y / 16 : MaskBuffer[3].Y / 16;
                    if (offset_top <= 0)
                    {
                        offset_top = 0;
                    }
                }
                else
                {
                    offset_top = MaskBuffer[0].Y < MaskBuffer[1].Y ? MaskBuffer[0].Y / 16 : MaskBuffer[1].Y / 16;
                    offset_bot = MaskBuffer[2].Y > MaskBuffer[3].Y ? MaskBuffer[2].Y / 16 : MaskBuffer[3].Y / 16;
                }
                // Abs keeps height non-negative. perRating is an integer quarter: a height of 200
                // gives 50, so rows split at 87.5, 137.5, 187.5 and 200 past offset_top.
                int height = Math.Abs(offset_bot - offset_top);
                int perRating = height / 4;
                int segmentWidth = 256;
                // Fills 64 × 128 cells, each sampled at x = col × 8 and y = row × 8. Cells outside
                // the vertical range are set to 0. Inside the range, rows past offset_top + 4 ×
                // perRating (left over when height is not a multiple of 4) match no band and keep
                // their previous NewRegionGain value.
                for (int row = 0; row < 64; row++)
                {
                    for (int col = 0; col < 128; col++)
                    {
                        if (row * 8 >= offset_top && row * 8 <= offset_bot && col * 8 >= offset_left && col * 8 <= offset_right)
                        {
                            if (row * 8 < offset_top + perRating * 1.75)
                            {
                                if (col * 8 < segmentWidth * CorrectionRatio)
                                {
                                    NewRegionGain[row, col] = Gaintable[0];
                                }
                                else if (col * 8 >= segmentWidth * CorrectionRatio && col * 8 < segmentWidth * 2)
                                {
                                    NewRegionGain[row, col] = Gaintable[1];
                                }
                                else if (col * 8 >= segmentWidth * 2 && col * 8 < segmentWidth * 2.5)
                                {
                                    NewRegionGain[row, col] = Gaintable[2];
                                }
                                else if (col * 8 >= segmentWidth * 2.5 && col * 8 < segmentWidth * 4)
                                {
                                    NewRegionGain[row, col] = Gaintable[3];
                                }
                            }
                            else if (row * 8 >= offset_top + perRating * 1.75 && row * 8 < offset_top + perRating * 2.75)
                            {
                                if (col * 8 < segmentWidth * CorrectionRatio)
                                {
                                    NewRegionGain[row, col] = Gaintable[4];
                                }
                                else if (col * 8 >= segmentWidth * CorrectionRatio && col * 8 < segmentWidth * 2)
                                {
                                    NewRegionGain[row, col] = Gaintable[5];
                                }
                                else if (col * 8 >= segmentWidth * 2 && col * 8 < segmentWidth * 2.5)
                                {
                                    NewRegionGain[row, col] = Gaintable[6];
                                }
                                else if (col * 8 >= segmentWidth * 2.5 && col * 8 < segmentWidth * 4)
                                {
                                    NewRegionGain[row, col] = Gaintable[7];
                                }
                            }
                            else if (row * 8 >= offset_top + perRating * 2.75 && row * 8 < offset_top + perRating * 3.75)
                            {
                                if (col * 8 < segmentWidth * CorrectionRatio)
                                {
                                    NewRegionGain[row, col] = Gaintable[8];
                                }
                                else if (col * 8 >= segmentWidth * CorrectionRatio && col * 8 < segmentWidth * 2)
                                {
                                    NewRegionGain[row, col] = Gaintable[9];
                                }
                                else if (col * 8 >= segmentWidth * 2 && col * 8 < segmentWidth * 2.5)
                                {
                                    NewRegionGain[row, col] = Gaintable[10];
                                }
                                else if (col * 8 >= segmentWidth * 2.5 && col * 8 < segmentWidth * 4)
                                {
                                    NewRegionGain[row, col] = Gaintable[11];
                                }
                            }
                            else if (row * 8 >= offset_top + perRating * 3.75 && row * 8 <= offset_top + perRating * 4)
                            {
                                if (col * 8 < segmentWidth * CorrectionRatio)
                                {
                                    NewRegionGain[row, col] = Gaintable[12];
                                }
                                else if (col * 8 >= segmentWidth * CorrectionRatio && col * 8 < segmentWidth * 2)
                                {
                                    NewRegionGain[row, col] = Gaintable[13];
                                }
                                else if (col * 8 >= segmentWidth * 2 && col * 8 < segmentWidth * 2.5)
                                {
                                    NewRegionGain[row, col] = Gaintable[14];
                                }
                                else if (col * 8 >= segmentWidth * 2.5 && col * 8 < segmentWidth * 4)
                                {
                                    NewRegionGain[row, col] = Gaintable[15];
                                }
                            }
                        }
                        else
                        {
                            NewRegionGain[row, col] = 0;
                        }
                    }
                }
            }
        }
        //set manual gain
        private void SetManualGainTable()
        {
            // Builds a distance-based gain map in NewRegionGain. The outline points are corrected
            // and divided by 16 here, so the polygon and the sample grid share one scale.
            GraphicsPath ControlRegion = new GraphicsPath();
            for (int i = 0; i < GainMaskBuffer.Length; i++)
            {
                float x1 = 0, y1 = 0;
                short adjustThreshold = 10;
                if (SPType == (short)DeviceType.K2V13)
                {
                    DistortionCorrection(10240, 7680, 0, 0, MaskBuffer[i].X, MaskBuffer[i].Y, -adjustThreshold, ref x1, ref y1);
                }
                else
                {
                    DistortionCorrection(20480, 7680, 0, 0, MaskBuffer[i].X, MaskBuffer[i].Y, -adjustThreshold, ref x1, ref y1);
                }
                GainMaskBuffer[i].X = (int)(x1 / 16); GainMaskBuffer[i].Y = (int)(y1 / 16);
            }
            // AddPolygon joins the points in array order and closes the shape, so GainMaskBuffer
            // must list the outline in order around its edge.
            ControlRegion.AddPolygon(GainMaskBuffer);
            // Samples a 60 × 80 grid every 8 units (x 0–632, y 0–472); only those rows and columns
            // of NewRegionGain are written. Inside the polygon, gain depends on the distance from
            // point 5 in mode 0, or from point 1 otherwise. Cells outside the polygon get 0.
            for (int i = 0; i < 60; i++)
            {
                for (int j = 0; j < 80; j++)
                {
                    if (checkPointInArea(ref ControlRegion, j * 8, i * 8))
                    {
                        int Distance;
                        int threshold = 220;
                        if (CMOSProjectorMode == 0)
                        {
                            Distance = (int)(Math.Sqrt(Math.Pow((j * 8 - GainMaskBuffer[5].X), 2) + Math.Pow((i * 8 - GainMaskBuffer[5].Y), 2)));
                        }
                        else
                        {
                            Distance = (int)(Math.Sqrt(Math.Pow((j * 8 - GainMaskBuffer[1].X), 2) + Math.Pow((i * 8 - GainMaskBuffer[1].Y), 2)));
                        }
                        // A distance of 220 or more gives GainMax, 50 or less gives GainMin, and
                        // anything between follows a linear ramp. For example, with GainMin 20,
                        // GainMax 190 and a distance of 135, the result is 170 × 85 / 170 + 20 =
                        // 105.
                        if (Distance >= threshold)
                        {
                            NewRegionGain[i, j] = GainMax;
                        }
                        else if (Distance < threshold && Distance > 50)
                        {
                            NewRegionGain[i, j] = (byte)((float)(GainMax - GainMin) * (float)(Distance - 50) / (float)(threshold - 50) + GainMin);
                        }
                        else
                        {
                            NewRegionGain[i, j] = GainMin;
                        }
                    }
                    else
                    {
                        NewRegionGain[i, j] = 0;
                    }
                }
            }
            // Dispose releases the path's GDI+ resources once the grid is filled.
            ControlRegion.Dispose();
        }

        /// <summary>
        /// Returns whether the point lies inside the path's filled area, using the path's fill
        /// mode. The path is only read here, never reassigned.
        /// </summary>
        public bool checkPointInArea(ref GraphicsPath Mypath, int xpoint, int ypoint)
        {
            Point checkpoint = new Point();
            checkpoint.X = xpoint;
            checkpoint.Y = ypoint;
            if (Mypath.IsVisible(checkpoint))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// On any click on the tab control, reloads the nine calibration points, then repaints the
        /// calibration picture box so it draws them.
        /// </summary>
        private void tabControl2_Click(object sender, EventArgs e)
        {
            Get9Point();
            pictureBoxCalibration.Refresh();
        }
        /// <summary>
        /// Runs the worker's source request on its own thread and polls it from the UI thread.
        /// Nothing happens while the device is off.
        /// </summary>
        private void pictureBoxSource_Click(object sender, EventArgs e)
        {
            if (b_IsDeviceOn)
            {
                Worker workerObject = new Worker(USBDevicePID, (byte)DeviceSubAcCode.PCMD_ADV_MODE_DEBUG);
                Thread workerThread = new Thread(workerObject.DoSetSourceWork);
                workerThread.Start();
                // Loop until worker thread activates.
                while (workerThread.ThreadState == ThreadState.Unstarted) ;
                byte flag = 0;
                int iTimeout = 0;
                // The loop polls until RequestWait returns 255. Each poll sleeps at least 1 ms, so
                // the limit is CmdTimeout polls, not a fixed time; when it is reached, RequestStop
                // is called and the loop exits.
                while (flag != 255)
                {
                    flag = workerObject.RequestWait();
                    Thread.Sleep(1);
                    iTimeout += 1;
                    if (iTimeout > CmdTimeout)
                    {
                        workerObject.RequestStop();
                        break;
                    }
                }
                // RequestValue is read on both the finished path and the timeout path, so the text
                // shows whatever value the worker holds at that point.
                textBoxMSG.Text = "Source >> " + workerObject.RequestValue().ToString();
                workerThread.Abort();
            }
        }
        /// <summary>
        /// One-shot: clears Trigerflag once the delay has passed.
        /// </summary>
        private void timerdelaytriger_Tick(object sender, EventArgs e)
        {
            timerdelaytriger.Stop();
            Trigerflag = false;
        }

        /// <summary>
        /// Applies sensitivity when the mouse is released. THMode maps the trackbar position to a
        /// threshold, so it needs an entry for every position. The label and the saved Sensitivity
        /// are 1-based, so position 0 shows and stores 1. Pen/touch mode is re-sent afterwards.
        /// </summary>
        private void ThresholdtrackBar_MouseUp(object sender, MouseEventArgs e)
        {
            if (b_IsDeviceOn)
            {
                numeric_TH.Value = THMode[ThresholdtrackBar.Value];

                labelSensivity.Text = (ThresholdtrackBar.Value + 1).ToString();

                HIDSP15.Properties.Settings.Default.Sensitivity = ThresholdtrackBar.Value + 1;
                HIDSP15.Properties.Settings.Default.Save();
                SwitchPenTouchMode(PenMode, false);
            }
        }
        /// <summary>
        /// Delayed apply after scrolling, with the same steps as mouse-up. The timer stops itself
        /// first, so it runs once per burst of scroll events.
        /// </summary>
        private void timerSTriger_Tick(object sender, EventArgs e)
        {
            timerSTriger.Stop();
            if (b_IsDeviceOn)
            {
                numeric_TH.Value = THMode[ThresholdtrackBar.Value];

                labelSensivity.Text = (ThresholdtrackBar.Value + 1).ToString();

                HIDSP15.Properties.Settings.Default.Sensitivity = ThresholdtrackBar.Value + 1;
                HIDSP15.Properties.Settings.Default.Save();
                SwitchPenTouchMode(PenMode, false);
            }
        }
        private void ThresholdtrackBar_Scroll(object sender, EventArgs e)
        {
            // The first scroll starts the delayed apply in timerSTriger_Tick. A scroll while that
            // timer is pending starts its interval again, so the apply runs once, after the last.
            if (timerSTriger.Enabled == false)
            {
                timerSTriger.Enabled = true;
                timerSTriger.Start();
            }
            else
            {
                timerSTriger.Stop();
                timerSTriger.Start();
            }
        }
        // delay touch after mouse click
        private void touchdelaytimer_Tick(object sender, EventArgs e)
        {
            // One-shot: starts touchdelaytimer2 and sets DoCheckit only when that timer is not
            // already running, so a repeat tick neither restarts its interval nor sets the flag
            // again.
            touchdelaytimer.Enabled = false;
            if (touchdelaytimer2.Enabled == false)
            {
                touchdelaytimer2.Enabled = true;
                DoCheckit = true;
            }
        }

        /// <summary>
        /// One-shot reset of calibration input, active only when MaskOrCalibration is 0. It zeroes
        /// the pen index and count and clears Trigerflag; during calibration with PenMode 0 it also
        /// shows bmpUP on the target.
        /// </summary>
        private void Filtertimer_Tick(object sender, EventArgs e)
        {
            Filtertimer.Enabled = false;
            try
            {
                if (MaskOrCalibration == 0)
                {
                    pointindex = 0;
                    calibrationPencount = 0;
                    if (IntoCalibration == true && PenMode == 0)
                    {
                        CalibrationForm.target.Image = bmpUP;
                    }
                    Trigerflag = false;
                }
            }
            catch (Exception)
            {
                // Any exception in the block ends in the same reset of the three fields.
                pointindex = 0;
                calibrationPencount = 0;
                Trigerflag = false;
            }
        }
        private void labelTitle_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Creates a new WinForms timer that calls Timer_Tick every mseconds until stopped, and
        /// stores it in _TimersTimer in place of the previous reference. The Interval setter throws
        /// for values below 1. StartKiller and StartKiller2 do the same with 2000 ms and 800 ms.
        /// </summary>
        private void StartKiller3(int mseconds)
        {
            _TimersTimer = new System.Windows.Forms.Timer();
            _TimersTimer.Interval = mseconds;
            _TimersTimer.Tick += new System.EventHandler(Timer_Tick);
            _TimersTimer.Start();
        }
        private void StartKiller()
        {
            _TimersTimer = new System.Windows.Forms.Timer();
            _TimersTimer.Interval = 2000;
            _TimersTimer.Tick += new System.EventHandler(Timer_Tick);
            _TimersTimer.Start();
        }
        private void StartKiller2()
        {
            _TimersTimer = new System.Windows.Forms.Timer();
            _TimersTimer.Interval = 800;
            _TimersTimer.Tick += new System.EventHandler(Timer_Tick);
            _TimersTimer.Start();
        }
        /// <summary>
        /// Stops whichever timer raised the tick, taken from sender, so this handler can serve more
        /// than one timer. It then unchecks checkBoxDriver, which raises CheckedChanged if the box
        /// was checked.
        /// </summary>
        private void RedoTimer_Tick(object sender, System.EventArgs e)
        {
            ((System.Windows.Forms.Timer)sender).Stop();
            checkBoxDriver.Checked = false;
        }

    }
}
