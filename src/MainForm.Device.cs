using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ZendeLinLayerController;

namespace HIDSP15
{
    public partial class MainForm
    {
        private const int CP_NOCLOSE_BUTTON = 0x200;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int DM_PELSWIDTH = 0x00080000;
        private const int DM_PELSHEIGHT = 0x00100000;
        private const int DM_DISPLAYFREQUENCY = 0x00400000;
        // Lens coefficients of f32_Undistort_Center_32: PF 1 keeps the radius, the others bend it
        // slightly towards the edge.
        private const float f32_PA = 0.00005f, f32_PB = 0.0002f, f32_PC = 0.001f, f32_PD = 0.005f, f32_PE = 0.02f, f32_PF = 1.0f;
        private const float f32_NORM_LENS = 1.0f / 8192;
        private const float f32_INV_NORM_LENS = 8192.0f;   // 1 / f32_NORM_LENS
        private const int defaultx = 0, defaulty = 0;

        /// <summary>
        /// Set by the start argument -engineer: shows the engineering page.
        /// </summary>
        internal bool displayuiflag;

        private string USBDevicePID, USBUVCDevicePID, PID1, UVCDevicePID1, PID2, UVCDevicePID2, WellaroSP15, WellaroSP12, ModelName;
        private bool EDIGeneric, WellaroOnly, NewDistortion, KitModle, b_IsDeviceOn, OpenModifyPIDUI, RTLactive, InitialUI, Passflag;
        private bool TouchDeviceFlag, DynamaicGain, Trigerflag, UpdateMask, IntoCalibration, MouseorPoint, DoCheckit;
        private int CurtainType, AutoWhiteLevel, SPType, Language, PenMode, Sensitivity, DefaultSensivity, CMOSProjectorMode, CmdTimeout;
        private int PixelsTH, CalibrationAccuracy, imagedelta, imagefilter, ManualMaskPointIndex, RectWmax, RectWmin;
        private int MaskOrCalibration, pointindex, calibrationPencount;
        private int PenModeThresholdSP15, PenModeExposureSP15, PenModeGainSP15, PenModeThresholdSP12, PenModeExposureSP12, PenModeGainSP12;
        private int TouchModeThresholdSP15CT, TouchModeThresholdSP15EDI, TouchModeThresholdSP12CT, TouchModeThresholdSP12EDI;
        private int TouchModeExposureSP15CT, TouchModeExposureSP15EDI, TouchModeExposureSP12CT, TouchModeExposureSP12EDI;
        private int TouchModeGainSP15CT, TouchModeGainSP15EDI, TouchModeGainSP12CT, TouchModeGainSP12EDI;
        private int PenModeThreshold, PenModeExposure, PenModeGain, TouchModeThreshold, TouchModeExposure, TouchModeGain;
        private byte GainMax, GainMin, GainMaxEDI, GainMinEDI, GainMaxCT, GainMinCT;
        private int[] SMModeSP15, SMModeSP12, SMMode, THModeSP15_Pen, THModeSP15_Touch, THMode, deltarecord, checkPointflag;
        private float CircleRadius, calibrationMargin, screenWidth, screenHeight, f32_ADJUST_X, f32_ADJUST_Y;
        private float[] srcX, srcY, dstX, dstY;
        private float[] AutoMaskArrayRatioX, AutoMaskArrayRatioY, AutoMaskArrayRatioXD, AutoMaskArrayRatioYD;
        private float[] AutoMaskArrayRatioXSP12, AutoMaskArrayRatioYSP12, AutoMaskArrayRatioXDSP12, AutoMaskArrayRatioYDSP12;
        private float[] AutoMaskArrayRatioXSP15, AutoMaskArrayRatioYSP15, AutoMaskArrayRatioXDSP15, AutoMaskArrayRatioYDSP15;
        private Point MaskBufferTemp;
        private Point[] MaskBuffer, MaskBufferForNoChange, MaskBufferDraw, GainMaskBuffer, AutoPoints, NewPoint, CheckPointPos;
        private Bitmap ResearchPIC, ResearchPICGain, _UVCnoPointBmp, _UVCPointBmp, _UVCPointBmp2, _UVCPointBmp3, _UVCWhiteBmp, NewFrameTest, bmpUP;
        private Bitmap _UVCPointBmpTemp1, _UVCPointBmpTemp2, _UVCPointBmpTemp3, _UVCPointBmpTemp4, _UVCPointBmpTemp5, _UVCPointBmpTempFinal;
        private byte[,] NewRegionGain;
        private byte[] DataArray;
        private string MyDocumentsfildir, detectlanguage, NoDevice, TouchconnecStr, ClickStr, defaultLangFont, defaultKOLangFont;
        private string Msg_UVCERROR, AutoCaliStr, ManualCaliStr, ESCStr, TouchModeStr, PenModeStr, CloseStr, AreaStr, CaliStr, VeiwerStr;
        private string defaultStr, AboutStr, StartStr, OKStr, CancelStr, BrightnessStr, DarknessStr, LightModeStr, AutoFailStr;
        private string AutoProcessStr, AutoProcess2Str, AutoProcess3Str, AutoFinishStr, NoSupportStr, VerStr, FWStr, AutoRedoFailStr;
        private string USBErrorStr, StartRunStr, ProcessStr, RedoCalibrationStr;
        private AutoMsgForm autoMsgDialg;
        private TroubleViewerForm troubleDialg;
        private TInstallForm installationDialg;
        private CalibrationForm CalibrationForm;
        private CalibrationMapping warper;
        private ONOFFClass PMONOFFObject;
        private HIDDev Globaldev;
        private Win32Api.HidCaps OpenCapabilities;
        private Win32Api.HIDD_ATTRIBUTES CompareDevice;
        private IntPtr OpenHIDHandle;
        private HIDProcDelegate ShowData;
        private Thread Read_Write_Thread;
        private System.Windows.Forms.Timer _TimersTimer;
        private Form resetBox;   // the box UserResetBoxOK shows, while it is open

        [DllImport("user32.dll", EntryPoint = "ChangeDisplaySettingsW", CharSet = CharSet.Unicode)]
        private static extern int ChangeDisplaySettings(ref DEVMODE lpDevMode, int dwFlags);

        private void writeSettingToINI()
        {
            HIDSP15.Properties.Settings.Default.ActiveLanguage = Language;
            HIDSP15.Properties.Settings.Default.Save();
        }

        private void DisplayEngineerMode(bool flag)
        {
            if (!flag)
            {
                HideTab();
                return;
            }
            ShowSystemInfo();
            GetFWVersionENG();
        }

        private void EnableFunction(bool enable)
        {
            mouseToolStripMenuItem.Enabled = enable;
            toolStripMenuItemMode.Enabled = enable;
        }

        /// <summary>
        /// Reads the mounting and the output mode back from the device into the flags and the menu
        /// check marks.
        /// </summary>
        private void InitialMCUSetting(bool wellaroOnly)
        {
            CMOSProjectorMode = GetCMOSMode();
            DesktopToolStripMenuItem.Checked = CMOSProjectorMode == 0;
            CeilingToolStripMenuItem.Checked = !DesktopToolStripMenuItem.Checked;
            TouchDeviceFlag = GetTouchOrMouseMode() == 2;
            oFFToolStripMenuItem.Checked = TouchDeviceFlag;
            oNToolStripMenuItem.Checked = !TouchDeviceFlag;
        }

        /// <summary>
        /// Action 0 lists in VID_List the HID interfaces whose path holds USBDevicePID and
        /// typeFilter, reading their attributes into CompareDevice; append keeps the items already
        /// listed. Action 1 opens the selected interface into OpenHIDHandle; overlapped opens it
        /// for overlapped I/O.
        /// </summary>
        private void ListForHidDevice(Win32Api.HIDD_ATTRIBUTES attributes, string typeFilter, uint access, uint share, bool append, bool overlapped, int action)
        {
            uint flags = overlapped ? Win32Api.FILE_FLAG_OVERLAPPED : 0;
            if (action == 1)
            {
                if (VID_List.SelectedItem != null)
                    OpenHIDHandle = Win32Api.CreateFile((string)VID_List.SelectedItem, access, share, IntPtr.Zero, Win32Api.OPEN_EXISTING, flags, IntPtr.Zero);
                return;
            }
            if (!append)
                VID_List.Items.Clear();
            foreach (HIDInfo info in HIDBrowse.Browse())
            {
                if (!info.Path.Contains(USBDevicePID) || !info.Path.Contains(typeFilter))
                    continue;
                IntPtr handle = Win32Api.CreateFile(info.Path, access, share, IntPtr.Zero, Win32Api.OPEN_EXISTING, flags, IntPtr.Zero);
                if (handle == Win32Api.INVALID_HANDLE_VALUE)
                    continue;
                attributes.Size = Marshal.SizeOf(attributes);
                if (Win32Api.HidD_GetAttributes(handle, ref attributes))
                    CompareDevice = attributes;
                Win32Api.CloseHandle(handle);
                VID_List.Items.Add(info.Path);
            }
        }

        #region Device commands

        /// <summary>
        /// Runs one Worker command on its own thread and polls it as GetFWVersion does; returns the
        /// whole reply, its data from byte 5.
        /// </summary>
        private byte[] RunCommand(Worker obj, Func<Worker, ThreadStart> work)
        {
            Thread thread = new Thread(work(obj));
            thread.Start();
            int tick = 0;
            while (obj.RequestWait() != 255)
            {
                Thread.Sleep(1);
                tick++;
                if (tick > CmdTimeout)
                {
                    obj.RequestStop();
                    break;
                }
            }
            byte[] reply = new byte[65];
            obj.RequestValue(ref reply);
            return reply;
        }

        /// <summary>
        /// The curtain type: 0 CT, any other value EDI.
        /// </summary>
        private int GetLaserStatus()
        {
            int status = RunCommand(new Worker(USBDevicePID), w => w.DoGetLaserStatusWork)[5];
            textBoxMSG.Text = "Laser Status >> " + status;
            return status;
        }

        /// <summary>
        /// The mounting: 0 desktop, 1 ceiling.
        /// </summary>
        private int GetCMOSMode()
        {
            int mode = RunCommand(new Worker(USBDevicePID), w => w.DoGetCMOSModeWork)[5];
            textBoxMSG.Text = "CMOS Mode >> " + mode + "<< 0-Desktop ,1-Ceiling";
            return mode;
        }

        private void radioFrontDesktop_CheckedChanged(object sender, EventArgs e)
        {
            RunCommand(new Worker(USBDevicePID, 0, new byte[] { 0 }), w => w.DoSetCMOSModeWork);
        }

        private void radioFrontCeiling_CheckedChanged(object sender, EventArgs e)
        {
            RunCommand(new Worker(USBDevicePID, 0, new byte[] { 1 }), w => w.DoSetCMOSModeWork);
        }

        /// <summary>
        /// The parameters are threshold, exposure, gain and smoothing, in bytes 5 to 8.
        /// </summary>
        private void GetSmoothMode()
        {
            byte[] reply = RunCommand(new Worker(USBDevicePID), w => w.DoGetParameterWork);
            textBoxMSG.Text = "Smooth Mode >> " + reply[8];
        }

        private void SwitchPenTouchMode(int penMode, bool save)
        {
            int exposure = penMode == 0 ? PenModeExposure : TouchModeExposure;
            int gain = penMode == 0 ? PenModeGain : TouchModeGain;
            byte[] data = { (byte)numeric_TH.Value, (byte)exposure, (byte)gain, (byte)SMMode[ThresholdtrackBar.Value] };
            RunCommand(new Worker(USBDevicePID, 0, data), w => w.DoSetParameterWork);
            if (save)
                buttonSaveparam_Click(null, null);
        }

        private void ImagePhotoMode(bool on)
        {
            RunCommand(new Worker(USBDevicePID, 0, new byte[] { (byte)(on ? 1 : 0) }), w => w.DoSetImageModeWork);
        }

        private void MaskPhotoMode(byte exposure)
        {
            RunCommand(new Worker(USBDevicePID, 0, new byte[] { exposure }), w => w.DoSetExposureWork);
        }

        /// <summary>
        /// The device's output: 2 touch, as GetTouchOrMouseMode reads it.
        /// </summary>
        private void buttonTouchMode_Click(object sender, EventArgs e)
        {
            RunCommand(new Worker(USBDevicePID, 0, new byte[] { 2 }), w => w.DoSetTouchorMouseModeWork);
        }

        private void buttonMouseMode_Click(object sender, EventArgs e)
        {
            RunCommand(new Worker(USBDevicePID, 0, new byte[] { 0 }), w => w.DoSetTouchorMouseModeWork);
        }

        /// <summary>
        /// Stores the parameters in the device, so they outlast a replug.
        /// </summary>
        private void buttonSaveparam_Click(object sender, EventArgs e)
        {
            RunCommand(new Worker(USBDevicePID), w => w.DoSaveParameterWork);
        }

        private void buttonRegionGain_Click(object sender, EventArgs e)
        {
            byte[] table = DataArray;
            if (SPType == (int)DeviceType.K2V0)
            {
                SetManualGainTable();
                table = new byte[NewRegionGain.Length];
                Buffer.BlockCopy(NewRegionGain, 0, table, 0, table.Length);
            }
            RunCommand(new Worker(USBDevicePID, 0, table), w => w.DoSetRegionGainWork);
        }

        /// <summary>
        /// Reads the nine calibration points (screen coordinates, two 16-bit values each) and
        /// draws them on pictureBoxCalibration.
        /// </summary>
        private void Get9Point()
        {
            byte[] reply = RunCommand(new Worker(USBDevicePID), w => w.DoGet9PointWork);
            Bitmap view = new Bitmap(Math.Max(1, pictureBoxCalibration.Width), Math.Max(1, pictureBoxCalibration.Height));
            using (Graphics g = Graphics.FromImage(view))
            {
                for (int i = 0; i < 9; i++)
                {
                    NewPoint[i] = new Point(BitConverter.ToInt16(reply, 5 + 4 * i), BitConverter.ToInt16(reply, 7 + 4 * i));
                    g.FillEllipse(Brushes.Red, NewPoint[i].X * view.Width / screenWidth - 3, NewPoint[i].Y * view.Height / screenHeight - 3, 6, 6);
                }
            }
            pictureBoxCalibration.Image = view;
        }

        /// <summary>
        /// Shows the touch point of an input report ([2..3] x, [4..5] y, camera space) and, while
        /// the manual calibration runs, takes it as the touch of the shown target.
        /// </summary>
        private void ShowHIDData(byte[] report)
        {
            int x = report[2] | (report[3] << 8);
            int y = report[4] | (report[5] << 8);
            textBoxMSG.Text = "Touch >> X: " + x + " Y: " + y;
            if (!IntoCalibration || Trigerflag)
                return;
            // One touch gives many reports: the rest of it is ignored until timerdelaytriger ends.
            Trigerflag = true;
            timerdelaytriger.Start();
            Filtertimer.Stop();
            Filtertimer.Start();
            srcX[pointindex] = x;
            srcY[pointindex] = y;
            pointindex++;
            if (pointindex < 4)
            {
                ShowTarget(pointindex);
                return;
            }
            Filtertimer.Stop();
            IntoCalibration = false;
            warper.setSource(srcX[0], srcY[0], srcX[1], srcY[1], srcX[2], srcY[2], srcX[3], srcY[3]);
            float[] warp = warper.computeWarp();
            byte[] data = new byte[warp.Length * 4];
            Buffer.BlockCopy(warp, 0, data, 0, data.Length);
            RunCommand(new Worker(USBDevicePID, 0, data), w => w.DoSetCalibrationWork);
            CalibrationForm.Close();
            UserResetBoxOK("Info.", AutoFinishStr, OKStr, CancelStr, false, Language);
        }

        #endregion

        #region Calibration

        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (radioButtonAuto.Checked)
            {
                AutoCalibration();
                return;
            }
            // The same four destination points as Form1_Load's setDestination: top-left,
            // top-right, bottom-left, bottom-right.
            dstX[0] = dstX[2] = screenWidth * calibrationMargin;
            dstX[1] = dstX[3] = screenWidth * (1 - calibrationMargin);
            dstY[0] = dstY[1] = screenHeight * calibrationMargin;
            dstY[2] = dstY[3] = screenHeight * (1 - calibrationMargin);
            if (bmpUP == null)
            {
                bmpUP = new Bitmap(41, 41);
                using (Graphics g = Graphics.FromImage(bmpUP))
                {
                    g.DrawLine(new Pen(Color.Red, 3), 20, 0, 20, 40);
                    g.DrawLine(new Pen(Color.Red, 3), 0, 20, 40, 20);
                }
            }
            CalibrationForm = new CalibrationForm();
            CalibrationForm.target.Image = bmpUP;
            CalibrationForm.FormClosed += (s, a) => IntoCalibration = false;
            MaskOrCalibration = 0;
            pointindex = 0;
            calibrationPencount = 0;
            Trigerflag = false;
            ShowTarget(0);
            IntoCalibration = true;
            CalibrationForm.Show();
        }

        private void ShowTarget(int index)
        {
            CalibrationForm.target.Location = new Point((int)dstX[index] - bmpUP.Width / 2, (int)dstY[index] - bmpUP.Height / 2);
        }

        /// <summary>
        /// The device answers the four screen corners it sees (status in byte 5, then x and y of
        /// each corner as 16-bit values, clockwise from top-left). The outline is the corners at
        /// 0, 2, 4, 6 and the middles of the edges at 1, 3, 5, 7, each pushed outward by its ratio
        /// of the outline's width and height.
        /// </summary>
        private void AutoCalibration()
        {
            byte[] reply = RunCommand(new Worker(USBDevicePID), w => w.DoAutoCalibrationWork);
            if (reply[5] == 0)
            {
                UserResetBoxOK("Info.", AutoFailStr, OKStr, CancelStr, false, Language);
                return;
            }
            for (int i = 0; i < 4; i++)
                MaskBuffer[2 * i] = new Point(BitConverter.ToUInt16(reply, 6 + 4 * i), BitConverter.ToUInt16(reply, 8 + 4 * i));
            for (int i = 0; i < 4; i++)
            {
                Point next = MaskBuffer[(2 * i + 2) % 8];
                MaskBuffer[2 * i + 1] = new Point((MaskBuffer[2 * i].X + next.X) / 2, (MaskBuffer[2 * i].Y + next.Y) / 2);
            }
            int left = int.MaxValue, right = int.MinValue, top = int.MaxValue, bottom = int.MinValue;
            foreach (Point p in MaskBuffer)
            {
                left = Math.Min(left, p.X); right = Math.Max(right, p.X);
                top = Math.Min(top, p.Y); bottom = Math.Max(bottom, p.Y);
            }
            float[] ratioX = CMOSProjectorMode == 0 ? AutoMaskArrayRatioXD : AutoMaskArrayRatioX;
            float[] ratioY = CMOSProjectorMode == 0 ? AutoMaskArrayRatioYD : AutoMaskArrayRatioY;
            for (int i = 0; i < 8; i++)
            {
                MaskBuffer[i].X += (int)(Math.Sign(2 * MaskBuffer[i].X - left - right) * ratioX[i] * (right - left));
                MaskBuffer[i].Y += (int)(Math.Sign(2 * MaskBuffer[i].Y - top - bottom) * ratioY[i] * (bottom - top));
            }
            UpdateMask = true;
            timerLoadRegion.Start();
        }

        /// <summary>
        /// Lens-corrects (x, y) around the centre of a w x h space, moves it adjust units along the
        /// line from that centre (negative: inward) and adds the offsets.
        /// </summary>
        private void DistortionCorrection(int w, int h, int offX, int offY, int x, int y, int adjust, ref float x1, ref float y1)
        {
            int calX = 0, calY = 0;
            f32_Undistort_Center_32(x - w / 2, y - h / 2, ref calX, ref calY);
            // The corrected point comes back around the optical axis at 16384.
            double dx = calX - 16384.0, dy = calY - 16384.0;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length > 0)
            {
                dx += adjust * dx / length;
                dy += adjust * dy / length;
            }
            x1 = (float)(w / 2 + dx + offX);
            y1 = (float)(h / 2 + dy + offY);
        }

        #endregion

        #region Window and dialogs

        private void labelViewer_Click(object sender, EventArgs e)
        {
            ImageViewer();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UserResetBoxOK(AboutStr, VerStr + " " + GetType().Assembly.GetName().Version + "\r\n" + GetFWVersion(), OKStr, CancelStr, false, Language);
        }

        private void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            // The reader thread waits on the device, so Main ends the process once the loop is left.
            Application.Exit();
        }

        private void pictureBoxmin_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void troubleDialg_Load(object sender, EventArgs e)
        {
            troubleDialg.Text = VeiwerStr;
            troubleDialg.label1.Text = LightModeStr + "   " + ESCStr;
            troubleDialg.buttonCancel.Text = CloseStr;
            troubleDialg.ExposuretrackBar.Value = PenMode == 0 ? PenModeExposure : TouchModeExposure;
        }

        private void troubleDialg_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                troubleDialg.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            troubleDialg.Close();
        }

        private void buttonCancel_MouseDown(object sender, MouseEventArgs e)
        {
            ((Button)sender).FlatStyle = FlatStyle.Flat;
        }

        private void buttonCancel_MouseUp(object sender, MouseEventArgs e)
        {
            ((Button)sender).FlatStyle = FlatStyle.Standard;
        }

        private void buttonStart_MouseDown(object sender, MouseEventArgs e)
        {
            ((Button)sender).FlatStyle = FlatStyle.Flat;
        }

        private void buttonStart_MouseUp(object sender, MouseEventArgs e)
        {
            ((Button)sender).FlatStyle = FlatStyle.Standard;
        }

        private void Viewtimer1_Tick(object sender, EventArgs e)
        {
            troubleDialg.Invalidate();
        }

        private void troubleDialg_FormClosed(object sender, FormClosedEventArgs e)
        {
            troubleDialg.timer1.Stop();
            ImagePhotoMode(false);
        }

        private void autoMsgDialg_Load(object sender, EventArgs e)
        {
            autoMsgDialg.Text = AutoCaliStr;
            autoMsgDialg.buttonStart.Text = StartRunStr;
        }

        /// <summary>
        /// A small modal box with the texts, in the language's font.
        /// </summary>
        private DialogResult UserResetBoxOK(string title, string text, string ok, string cancel, bool withCancel, int language)
        {
            using (Form box = new Form())
            {
                box.Text = title;
                box.Font = language == (int)LanguageFont.KOREANA ? new Font(defaultKOLangFont, 11) : new Font(defaultLangFont, 10);
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.MinimizeBox = box.MaximizeBox = false;
                box.TopMost = true;
                box.ClientSize = new Size(380, 130);
                box.Controls.Add(new Label { Text = text, Bounds = new Rectangle(10, 10, 360, 75) });
                Button okButton = new Button { Text = ok, DialogResult = DialogResult.OK, Bounds = new Rectangle(withCancel ? 200 : 290, 92, 80, 28) };
                box.Controls.Add(okButton);
                box.AcceptButton = okButton;
                if (withCancel)
                {
                    Button cancelButton = new Button { Text = cancel, DialogResult = DialogResult.Cancel, Bounds = new Rectangle(290, 92, 80, 28) };
                    box.Controls.Add(cancelButton);
                    box.CancelButton = cancelButton;
                }
                resetBox = box;
                DialogResult result = box.ShowDialog(this);
                resetBox = null;
                return result;
            }
        }

        /// <summary>
        /// The StartKiller timers: each stops itself and closes the box that is open.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            ((System.Windows.Forms.Timer)sender).Stop();
            if (resetBox != null)
                resetBox.Close();
        }

        #endregion
    }
}
