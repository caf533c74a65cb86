/*
 * Sets up the form and its startup. The constructor fills fixed tuning tables for two device
 * families, SP15 and SP12, and allocates image and point buffers before creating the controls.
 * Form1_Load loads saved settings and localized strings, then matches HID device paths against
 * PID1 and PID2 to set SPType and copy that family's tables into the working fields, and starts
 * the read thread. With a device present it reads the curtain type to choose touch-mode exposure,
 * threshold and gain, then builds the page and the calibration target. Also here are the language
 * loader, the display-mode change, the HDMI3 query and a lens-distortion correction.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using System.Management;
using AForge;
using AForge.Video;
using AForge.Video.DirectShow;
using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Resources;
using ZendeLinLayerController;
namespace HIDSP15
{
    public partial class MainForm : Form
    {
		/// <summary>
		/// Corrects a raw sensor coordinate with a radial polynomial and returns it measured from a
		/// centre of 16384 on both axes. The offsets are added and the point is scaled by
		/// f32_NORM_LENS. Its squared radius r^2 is then multiplied by PF + PE*r^2 + PD*r^4 +
		/// PC*r^6 + PB*r^8 + PA*r^10. That corrected value is split between the axes in the
		/// original proportion, square-rooted, scaled by f32_INV_NORM_LENS and given back the signs
		/// of the shifted point.
		/// </summary>
		private void f32_Undistort_Center_32(int row_x, int row_y, ref int cal_x, ref int cal_y) //20170714
		{
			bool neg_x = false;
			bool neg_y = false;
			double x_s;
			double y_s;
			double x_qd;
			double T_x;
			double T_y;
			double r_s;
			double r_4;
			double r_6;
			double r_8;
			double r_10;
			double f_sum = f32_PF;
			double f32_ADJUST_X_AFF = f32_ADJUST_X ;
			double f32_ADJUST_Y_AFF = f32_ADJUST_Y ;
			double f32_OPT_AXIS_X = 16384.0;
			double f32_OPT_AXIS_Y = 16384.0;
			double PA = f32_PA;
			double PB = f32_PB;
			double PC = f32_PC;
			double PD = f32_PD;
			double PE = f32_PE;

            x_s = row_x;
            y_s = row_y;

			// The offsets are applied before the sign test, so the signs kept are those of the
			// shifted point.
			x_s += f32_ADJUST_X_AFF;
			y_s += f32_ADJUST_Y_AFF;

			if (x_s<0)
				neg_x = true;
			if (y_s<0)
				neg_y = true;

			x_s *= (f32_NORM_LENS);
			y_s *= (f32_NORM_LENS);

			// Squaring drops the sign, which is why neg_x and neg_y were recorded first.
			x_s *= x_s;
			y_s *= y_s;
			
			r_s = x_s + y_s;
			// x_qd is the x share of the squared radius, between 0 and 1. It keeps the point's
			// direction while only the radius is corrected.
			x_qd = x_s / r_s;
			// Each r_n holds the normalised radius r to the power n.
			r_4 = r_s * r_s;
			r_6 = r_4 * r_s;
			r_8 =  r_4 * r_4;
			r_10 =  r_4 * r_6;

			// Worked case: with PA to PE all 0 and PF 1, f_sum ends as r^2, so T_x and T_y are the
			// scaled squares again. If f32_INV_NORM_LENS is the inverse of f32_NORM_LENS, the
			// point maps to 16384 plus its shifted value on each axis.
			f_sum += (PA * r_10) + (PB * r_8) + (PC * r_6) + (PD * r_4) + (PE * r_s);

			f_sum *= r_s;
			T_x = x_qd * f_sum;
			// T_y holds the y share of the corrected squared radius, because the two shares add up
			// to f_sum.
			T_y = f_sum - T_x;

			T_x = Math.Sqrt(T_x);
			T_y = Math.Sqrt(T_y);
			T_x *= f32_INV_NORM_LENS;
			T_y *= f32_INV_NORM_LENS;

			// The recorded sign decides on which side of the centre the corrected distance lands.
			if (neg_x)
				f32_OPT_AXIS_X -= T_x;
			else
				f32_OPT_AXIS_X += T_x;
			if (neg_y)
				f32_OPT_AXIS_Y -= T_y;
			else
				f32_OPT_AXIS_Y += T_y;

			// The casts truncate toward zero.
			cal_x = (int)f32_OPT_AXIS_X;
			cal_y = (int)f32_OPT_AXIS_Y;
		}
		
		//20170711
		public MainForm() {
            // Form1_Load replaces USBDevicePID and USBUVCDevicePID with one of the pairs below
            // when it finds a matching device path.
            USBDevicePID = " ";
            USBUVCDevicePID = " ";
            // Each family has two path fragments. The first is matched against HID device paths.
            // The second has the same vendor and product ids and a different interface number, and
            // is stored in USBUVCDevicePID.
            PID1 = "hid#vid_1c4d&pid_0501&mi_01";
            UVCDevicePID1 = "vid_1c4d&pid_0501&mi_03";
            PID2 = "hid#vid_1c4d&pid_0404&mi_01";
            UVCDevicePID2 = "vid_1c4d&pid_0404&mi_03";
            WellaroSP15 = "";
            WellaroSP12 = "SP12";
            ModelName = "Optical Touch";
            // EDIGeneric picks the colour and image set in initializeUserUI and makes the title
            // ModelName followed by the family text.
            EDIGeneric = true;
            CurtainType = 1;
            WellaroOnly = true;
            NewDistortion = true;
            AutoWhiteLevel = 150;
			KitModle = true;

            // Per-family defaults. Form1_Load copies the matching SP15 or SP12 set into
            // PenModeThreshold, PenModeExposure and PenModeGain. It chooses between the CT and EDI
            // touch-mode sets by the curtain type the device reports.
            PenModeThresholdSP15 = 230;
            PenModeExposureSP15 = 180;
            PenModeGainSP15 = 30;
            PenModeThresholdSP12 = 200;
            PenModeExposureSP12 = 47;
            PenModeGainSP12 = 32;
            TouchModeThresholdSP15CT = 200;
            TouchModeThresholdSP15EDI = 150;
            TouchModeThresholdSP12CT = 42;// Applied new len, TH_ADJ from 50 to 42
            TouchModeThresholdSP12EDI = 42;
            TouchModeExposureSP15CT = 100;
            TouchModeExposureSP15EDI = 200;
            TouchModeExposureSP12CT = 47;
            TouchModeExposureSP12EDI = 150;
            TouchModeGainSP15CT = 150;
            TouchModeGainSP15EDI = 120;
            TouchModeGainSP12CT = 80;
            TouchModeGainSP12EDI = 80;
            // GainMax and GainMin take the CT or EDI limits in Form1_Load by the same curtain-type
            // test.
            GainMaxEDI = 140;
            GainMinEDI = 40;
            GainMaxCT = 180;
            GainMinCT = 40;
            // SMMode keeps all ones unless a device is found, when it is replaced by the SP15 or
            // SP12 array.
            SMModeSP15 = new int[] { 6, 6, 6, 6, 6 };// SP8 and SP12, 6 is the best
            SMModeSP12 = new int[] { 8, 6, 4, 2, 1 };
            SMMode = new int[] { 1, 1, 1, 1, 1 };
            PixelsTH = 4;
            CircleRadius = 20.0f;
            // Number of 1 ms polls each worker-command wait allows before stopping the worker.
            CmdTimeout = 180;
            Globaldev = new HIDDev();
            MaskBuffer = new Point[8];
            MaskBufferForNoChange = new Point[8];
            MaskBufferDraw = new Point[8];
            MaskBufferTemp = new Point();
            GainMaskBuffer = new Point[8];

            srcX = new float[30]; //20170816
            srcY = new float[30];
			// Insets the calibration target by 5 percent of the screen size on each side.
			calibrationMargin = 0.05f;
            autoMsgDialg = new AutoMsgForm();

            dstX = new float[30];//20170816
            dstY = new float[30];
            AutoPoints = new Point[26];

            // The working bitmaps are all 1280 by 512 pixels at 24 bits per pixel and are
            // allocated once here.
            ResearchPIC = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            ResearchPICGain = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCnoPointBmp = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmp = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmpTemp1 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmpTemp2 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmpTemp3 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmpTemp4 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmpTemp5 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmpTempFinal = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmp2 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCPointBmp3 = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            _UVCWhiteBmp = new Bitmap(1280, 512, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            NewRegionGain = new byte[64, 128];  // Createing upgrad for tablet 
            MyDocumentsfildir = "";     //20150520

            // Built from the current culture; LoadMLanguageUI uses a local of the same name
            // instead of this field.
            detectlanguage = "HIDSP15.Res.LangStr." + System.Globalization.CultureInfo.CurrentCulture.Name;

            NoDevice = "No TouchDriver+ devices found.";

            // Primary screen size at construction. Set60HZ refreshes it, and Form1_Load uses it
            // for the calibration target.
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;

            CalibrationAccuracy = 1;


            NewPoint = new Point[10]; //20170208

            // Eight-entry ratio tables. Form1_Load swaps the working arrays for the SP15 or SP12
            // set when a device matches, so these first values stay only when none is found.
            AutoMaskArrayRatioX = new float[] { 0.060f, 0.000f, 0.060f, 0.050f, 0.100f, 0.000f, 0.100f, 0.050f };
            AutoMaskArrayRatioY = new float[] { 0.050f, 0.050f, 0.050f, 0.000f, 0.060f, 0.070f, 0.060f, 0.000f };
            AutoMaskArrayRatioXD = new float[] { 0.070f, 0.000f, 0.070f, 0.100f, 0.100f, 0.000f, 0.100f, 0.100f };
            AutoMaskArrayRatioYD = new float[] { 0.600f, 0.050f, 0.060f, 0.000f, 0.050f, 0.070f, 0.050f, 0.000f };

            AutoMaskArrayRatioXSP12 = new float[] { 0.093f, 0.000f, 0.095f, 0.050f, 0.150f, 0.000f, 0.150f, 0.050f };
            AutoMaskArrayRatioYSP12 = new float[] { 0.040f, 0.050f, 0.040f, 0.000f, 0.085f, 0.070f, 0.085f, 0.000f };
            AutoMaskArrayRatioXDSP12 = new float[] { 0.070f, 0.000f, 0.070f, 0.100f, 0.150f, 0.000f, 0.150f, 0.100f };
            AutoMaskArrayRatioYDSP12 = new float[] { 0.060f, 0.050f, 0.060f, 0.000f, 0.050f, 0.070f, 0.050f, 0.000f };

            AutoMaskArrayRatioXSP15 = new float[] { 0.100f, 0.000f, 0.090f, 0.080f, 0.150f, 0.000f, 0.130f, 0.080f };
            AutoMaskArrayRatioYSP15 = new float[] { 0.050f, 0.050f, 0.050f, 0.000f, 0.120f, 0.150f, 0.120f, 0.000f };
            AutoMaskArrayRatioXDSP15 = new float[] { 0.075f, 0.000f, 0.070f, 0.100f, 0.160f, 0.000f, 0.180f, 0.120f };
            AutoMaskArrayRatioYDSP15 = new float[] { 0.075f, 0.085f, 0.075f, 0.000f, 0.080f, 0.080f, 0.080f, 0.000f };

			imagedelta = 40;
			imagefilter = 4;
            DefaultSensivity = 3;
            // For SP15, Form1_Load sets THMode to the pen or touch table by PenMode; SP12 keeps
            // the all-ones THMode.
            THModeSP15_Pen = new int[] { 220, 200, 150, 95, 80 };
            THModeSP15_Touch = new int[] { 85, 75, 50, 40, 25 };
            THMode = new int[] { 1, 1, 1, 1, 1 };

            warper = new CalibrationMapping();
            troubleDialg = new TroubleViewerForm();
            installationDialg = new TInstallForm();
            installationDialg.pictureBoxdark.Click += new EventHandler(installpictureBoxdark_Click);
            installationDialg.pictureBoxlight.Click += new EventHandler(installpictureBoxlight_Click);

            ManualMaskPointIndex = 1;
            Passflag = true;
            TouchDeviceFlag = true;
            TouchconnecStr = "Light Curtain is ready to use.";
            ClickStr = "The driver software installed successfully.";
            // Set from defaultx and defaulty here, and recomputed at the end of Form1_Load with
            // the X and Y spinner values added.
            f32_ADJUST_X = defaultx;
            f32_ADJUST_Y = defaulty;

            RectWmax = 10;
            RectWmin = 6;
            //031918
            deltarecord = new int[15];
            checkPointflag = new int[15];
            // Fifteen fixed check points in five columns at x 30, 495, 960, 1425 and 1890, which
            // are 465 apart. The three rows are at y 30, 540 and 1050, which are 510 apart. That
            // is a 30-pixel inset on a 1920 by 1080 screen, and the points do not scale with
            // screenWidth or screenHeight.
            CheckPointPos = new Point[15] { new Point(30, 30), new Point(30, 540), new Point(30, 1050),
                                            new Point(495, 30), new Point(495, 540), new Point(495, 1050),
                                            new Point(960, 30), new Point(960, 540), new Point(960, 1050),
                                            new Point(1425, 30), new Point(1425, 540), new Point(1425, 1050),
                                            new Point(1890, 30), new Point(1890, 540), new Point(1890, 1050) };
            PMONOFFObject = new ONOFFClass();

            OpenCapabilities = new Win32Api.HidCaps();
            CompareDevice = new Win32Api.HIDD_ATTRIBUTES();
            NewFrameTest = new Bitmap(640, 480);
            DynamaicGain = true;
            defaultLangFont = "Arial";
            defaultKOLangFont = "新細明體";
            DataArray = new byte[8192];
            // This form's controls are created last, so nothing above touches them.
            InitializeComponent();
        }
        /// <summary>
        /// Calls change once per screen with whatever screenWidth and screenHeight hold at that
        /// moment, so a screen listed before the primary one gets the sizes from the constructor.
        /// ChangeDisplaySettings acts on the default display, so each call applies the primary's
        /// size at 60 Hz there.
        /// </summary>
        public void Set60HZ()
        {
            foreach (Screen _Screen in Screen.AllScreens)
            {
                if (_Screen.Primary)
                {
                    screenWidth = _Screen.Bounds.Width;
                    screenHeight = _Screen.Bounds.Height;
                }
                change((int)screenWidth, (int)screenHeight, 60);

            }
        }

        /// <summary>
        /// Win32 requires dmSize to hold the structure's size. dmFields marks only width, height
        /// and refresh rate as set, so ChangeDisplaySettings uses just those members.
        /// </summary>
        private void change(int intWidth, int intHeight, int intFrequency)
        {
            DEVMODE vDevMode = new DEVMODE();
            vDevMode.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            vDevMode.dmPelsWidth = intWidth;
            vDevMode.dmPelsHeight = intHeight;
            vDevMode.dmDisplayFrequency = intFrequency;
            vDevMode.dmFields = DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFREQUENCY;

            ChangeDisplaySettings(ref vDevMode, 0x40000001);
        } //end change()

        /// <summary>
        /// Maps the two-letter prefix of the current culture to the Language number that
        /// LoadMLanguageUI understands; only Arabic sets RTLactive. Chinese is split by full name:
        /// zh-CN gives 3 and every other Chinese culture gives 2. Both Norwegian codes give 16, and
        /// unknown prefixes fall back to English, 1.
        /// </summary>
        private void adjustCulture()
        {
            string culture = System.Globalization.CultureInfo.CurrentCulture.Name.Substring(0, 2);

            switch (culture)
            {
                case "zh":
                    if (System.Globalization.CultureInfo.CurrentCulture.Name == "zh-CN")
                    {
                        Language = 3; RTLactive = false;
                    }
                    else { Language = 2; RTLactive = false; }
                    break;
                case "en":
                    Language = 1; RTLactive = false;
                    break;
                case "ja":
                    Language = 4; RTLactive = false;
                    break;
                case "fr":
                    Language = 13; RTLactive = false; //French
                    break;
                case "de":
                    Language = 14; RTLactive = false; //German
                    break;
                case "es":
                    Language = 11; RTLactive = false; //Spanish
                    break;
                case "it":
                    Language = 12; RTLactive = false; //Italian
                    break;
                case "ar":
                    Language = 17; RTLactive = true;
                    break;
                case "ko":
                    Language = 5; RTLactive = false;
                    break;
                case "pt":
                    Language = 7; RTLactive = false;
                    break;
                case "ru":
                    Language = 6; RTLactive = false;
                    break;
                case "nl":
                    Language = 8; RTLactive = false;
                    break;
                case "pl":
                    Language = 10; RTLactive = false;
                    break;
                case "tr":
                    Language = 15; RTLactive = false;
                    break;
                case "nn": //Norway
                case "nb": //Norway
                    Language = 16; RTLactive = false;
                    break;
                default:
                    Language = 1; RTLactive = false;
                    break;
            }
        }
        /// <summary>
        /// Saved settings and language come first, then the device search sets SPType and the
        /// family tables. The read thread starts next, and only after that are the page and
        /// calibration target built.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            /*20160104 Grab SP15 Device*/
            label17.Text = CheckAspectRatio();
            label18.Text = Screen.PrimaryScreen.Bounds.Width + "x" + Screen.PrimaryScreen.Bounds.Height;
            this.Text = ModelName;
			MyDocumentsfildir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);			
			
			// With OpenModifyPIDUI set, PID1 and its video fragment come from saved settings
			// instead of the constructor.
			if (OpenModifyPIDUI)
			{
                PID1 = HIDSP15.Properties.Settings.Default.SP15BostonDevicePID;
                UVCDevicePID1 = HIDSP15.Properties.Settings.Default.SP15BostonDeviceUVCPID;
			}  

            Language = HIDSP15.Properties.Settings.Default.ActiveLanguage;

            /*20160301 Enabling "Active Light Source" option into settings app. 20150325 recover original task*/
            PenMode = HIDSP15.Properties.Settings.Default.PenOrTouch;
            /*20160107 Sensitivity option into settings app.*/
            Sensitivity = HIDSP15.Properties.Settings.Default.Sensitivity;

            // A saved Language of 0 means none was chosen. The number is then derived from the
            // culture, the strings are loaded and writeSettingToINI is called; any other value is
            // used as stored.
            if (Language != 0)
            {
                LoadMLanguageUI(Language);
            }
            else
            {
                adjustCulture();
                LoadMLanguageUI(Language);
                writeSettingToINI();
            }
            // The first path containing PID1 or PID2 sets the family and ends the loop, and PID1
            // is tested first on each path. A path matching neither sets SPType 0 and the generic
            // title, but the loop continues. So with paths [other, SP12 device], SPType ends as
            // 12.
            List<HIDInfo> list = HIDBrowse.Browse();
            foreach (HIDInfo hdinfo in list)
            {
                if (hdinfo.Path.Contains(PID1))
                {
                    USBDevicePID = PID1;
                    USBUVCDevicePID = UVCDevicePID1;
                    if (EDIGeneric == false)      //20150623 EDI Generic
                        labelTitle.Text = WellaroSP15;
                    else
                        labelTitle.Text = ModelName + WellaroSP15;     //20150623
                    b_IsDeviceOn = true;
                    SPType = 15;
                    SMMode = SMModeSP15;

                    // Only SP15 picks THMode by PenMode.
                    if (PenMode == 0)
                    {
                        THMode = THModeSP15_Pen;
                    }
                    else
                    {
                        THMode = THModeSP15_Touch;
                    }

                    PenModeThreshold = PenModeThresholdSP15;
                    PenModeExposure = PenModeExposureSP15;
                    PenModeGain = PenModeGainSP15;
                    notifyIcon1.Text = labelTitle.Text;

                    AutoMaskArrayRatioX = AutoMaskArrayRatioXSP15;
                    AutoMaskArrayRatioY = AutoMaskArrayRatioYSP15;
                    AutoMaskArrayRatioXD = AutoMaskArrayRatioXDSP15;
                    AutoMaskArrayRatioYD = AutoMaskArrayRatioYDSP15;
                    break;
                }
                else if (hdinfo.Path.Contains(PID2))
                {
                    USBDevicePID = PID2;
                    USBUVCDevicePID = UVCDevicePID2;
                    if (EDIGeneric == false)      //20150623 EDI Generic
                        labelTitle.Text = WellaroSP12;
                    else
                        labelTitle.Text = ModelName + WellaroSP12;     //20150623 
                    b_IsDeviceOn = true;
                    SPType = 12;
                    // SP12 enables numeric_AGain and disables numericUpGAGC2.
                    numeric_AGain.Enabled = true;
                    numericUpGAGC2.Enabled = false;
                    SMMode = SMModeSP12;

                    PenModeThreshold = PenModeThresholdSP12;
                    PenModeExposure = PenModeExposureSP12;
                    PenModeGain = PenModeGainSP12;
                    notifyIcon1.Text = labelTitle.Text;

                    AutoMaskArrayRatioX = AutoMaskArrayRatioXSP12;
                    AutoMaskArrayRatioY = AutoMaskArrayRatioYSP12;
                    AutoMaskArrayRatioXD = AutoMaskArrayRatioXDSP12;
                    AutoMaskArrayRatioYD = AutoMaskArrayRatioYDSP12;
                    break;
                }
                else
                {
                    notifyIcon1.Text = labelTitle.Text = "Optical Touch";
                    SPType = 0;//20160305

                }
            }
            // The delegate is assigned before the thread starts so ReadDataThread sees it. The
            // thread starts whether or not a device was found and ends at once when no path
            // matches.
            ShowData = new HIDProcDelegate(ShowHIDData);
            Read_Write_Thread = new Thread(new ThreadStart(ReadDataThread));
            Read_Write_Thread.Start();
            if (b_IsDeviceOn)
            {
                ListForHidDevice(CompareDevice,
                   string.Empty, 0, 0x00000003u, false, false, 0);
              
                // The first VID_List entry, if any, is selected after the list is filled.
                if (VID_List.Items.Count > 0) { VID_List.SelectedIndex = 0; }
                // For both families, a curtain type of 0 selects the CT values and any other value
                // the EDI values.
                CurtainType = GetLaserStatus();
               
                if (SPType == 12)
                {
                    if (CurtainType == 0)
                    {
                        GainMax = GainMaxCT; GainMin = GainMinCT;
                        TouchModeExposure = TouchModeExposureSP12CT;
                        TouchModeThreshold = TouchModeThresholdSP12CT;
                        TouchModeGain = TouchModeGainSP12CT;
                    }
                    else
                    {
                        GainMax = GainMaxEDI; GainMin = GainMinEDI;
                        TouchModeExposure = TouchModeExposureSP12EDI;
                        TouchModeThreshold = TouchModeThresholdSP12EDI;
                        TouchModeGain = TouchModeGainSP12EDI;
                    }
                }
                else if(SPType == 15)
                {
                    if (CurtainType == 0)
                    {
                        GainMax = GainMaxCT; GainMin = GainMinCT;
                        TouchModeExposure = TouchModeExposureSP15CT;
                        TouchModeThreshold = TouchModeThresholdSP15CT;
                        TouchModeGain = TouchModeGainSP15CT;
                    }
                    else
                    {
                        GainMax = GainMaxEDI; GainMin = GainMinEDI;
                        TouchModeExposure = TouchModeExposureSP15EDI;
                        TouchModeThreshold = TouchModeThresholdSP15EDI;
                        TouchModeGain = TouchModeGainSP15EDI;
                    }
                }
                // With a device present, the controls are enabled, the startup MCU settings sent
                // and Set60HZ called, in that order.
                EnableFunction(true);
                InitialMCUSetting(WellaroOnly);
                Set60HZ();
            }
            // Without a device the tab control stays disabled, though the page is still laid out.
            tabControl1.Enabled = b_IsDeviceOn;
            initializeUserUI();
            initializeUsertoolStrip();
            DisplayEngineerMode(displayuiflag);

            if (b_IsDeviceOn)
            {
                // ResetDefault is cleared and saved before it is acted on, so the reset runs on
                // one start only. It puts the track bar at the default level and starts
                // timerSTriger.
                if (HIDSP15.Properties.Settings.Default.ResetDefault)
                {
                    HIDSP15.Properties.Settings.Default.ResetDefault = false;
                    HIDSP15.Properties.Settings.Default.Save();
                    ThresholdtrackBar.Value = DefaultSensivity - 1;
                    timerSTriger.Enabled = true;
                    timerSTriger.Start();
                }
            }
            // The calibration target is the screen inset by calibrationMargin, passed as top-left,
            // top-right, bottom-left, bottom-right. On 1920 by 1080 with 0.05, the corners are
            // (96, 54), (1824, 54), (96, 1026) and (1824, 1026).
            warper.setDestination(
                screenWidth * calibrationMargin, screenHeight * calibrationMargin,
                screenWidth * (1 - calibrationMargin), screenHeight * calibrationMargin,
                screenWidth * calibrationMargin, screenHeight * (1 - calibrationMargin),	
                screenWidth * (1 - calibrationMargin), screenHeight * (1 - calibrationMargin));
            // Pure Software 20150122
            f32_ADJUST_X = defaultx + (int)numericUpDownX.Value;
            // Each offset is its fixed default plus the spinner value truncated to int.
            f32_ADJUST_Y = defaulty + (int)numericUpDownY.Value;
        }
        private void initializeUsertoolStrip()
        {
        }
        /// <summary>
        /// Loads every localized string and font. The switch reads the Language field and maps it
        /// to a resource base name under HIDSP15.Res.LangStr; Form1_Load passes Language itself as
        /// langsindex, so the two agree. Only 17 sets RTLactive, and numbers outside 1 to 17 load
        /// English.
        /// </summary>
        private void LoadMLanguageUI(int langsindex)
        {
            // This local hides the field of the same name. The switch sets it in every case,
            // including the default.
            string detectlanguage;
            switch (Language)
            {
                case 1:
                    detectlanguage = "HIDSP15.Res.LangStr." + "en";
                    RTLactive = false;
                    break;
                case 2:
                    detectlanguage = "HIDSP15.Res.LangStr." + "zh-TW";
                    RTLactive = false;
                    break;
                case 3:
                    detectlanguage = "HIDSP15.Res.LangStr." + "zh-CN";
                    RTLactive = false;
                    break;
                case 4:
                    detectlanguage = "HIDSP15.Res.LangStr." + "ja";
                    RTLactive = false;
                    break;
                case 5:
                    detectlanguage = "HIDSP15.Res.LangStr." + "ko";
                    RTLactive = false;
                    break;
                case 6:
                    detectlanguage = "HIDSP15.Res.LangStr." + "ru";
                    RTLactive = false;
                    break;
                case 7:
                    detectlanguage = "HIDSP15.Res.LangStr." + "pt";
                    RTLactive = false;
                    break;
                case 8:
                    detectlanguage = "HIDSP15.Res.LangStr." + "nl";
                    RTLactive = false;
                    break;
                case 9:
                    detectlanguage = "HIDSP15.Res.LangStr." + "sv";
                    RTLactive = false;
                    break;
                case 10:
                    detectlanguage = "HIDSP15.Res.LangStr." + "pl";
                    RTLactive = false;
                    break;
                case 11:
                    detectlanguage = "HIDSP15.Res.LangStr." + "es";
                    RTLactive = false;
                    break;
                case 12:
                    detectlanguage = "HIDSP15.Res.LangStr." + "it";
                    RTLactive = false;
                    break;
                case 13:
                    detectlanguage = "HIDSP15.Res.LangStr." + "fr";
                    RTLactive = false;
                    break;
                case 14:
                    detectlanguage = "HIDSP15.Res.LangStr." + "de";
                    RTLactive = false;
                    break;
                case 15:
                    detectlanguage = "HIDSP15.Res.LangStr." + "tr";
                    RTLactive = false;
                    break;
                case 16:
                    detectlanguage = "HIDSP15.Res.LangStr." + "no";
                    RTLactive = false;
                    break;
                case 17:
                    detectlanguage = "HIDSP15.Res.LangStr." + "ar";
                    RTLactive = true;
                    break;
                default:
                    detectlanguage = "HIDSP15.Res.LangStr." + "en";
                    RTLactive = false;
                    break;
            }
            // The base name is looked up in this form's own assembly.
            ResourceManager resourceMan = new ResourceManager(detectlanguage, typeof(MainForm).Assembly);

            #region MessageBox String
            Msg_UVCERROR = resourceMan.GetString("Msg_New_Replug");
            TouchconnecStr = resourceMan.GetString("SP12LPinuse").ToString();
            ClickStr = resourceMan.GetString("SP12SoftinstallOK").ToString();
            #endregion

            #region Menu Item

            toolStripMenuItemExit.Text = resourceMan.GetString("Menu_Exit").ToString();

            AutoCaliStr = resourceMan.GetString("Msg_New_Auto");
            ManualCaliStr = resourceMan.GetString("Msg_New_Manual");
            ESCStr = resourceMan.GetString("Msg_LaserExit");
            mouseToolStripMenuItem.Text = resourceMan.GetString("Msg_Mouse");
            oFFToolStripMenuItem.Text = resourceMan.GetString("Msg_OFF");
            oNToolStripMenuItem.Text = resourceMan.GetString("Msg_ON");
            // comboBoxS1 is rebuilt with automatic calibration at 0 and manual at 1, then reset to
            // the first entry.
            if (comboBoxS1.Items.Count >= 1) comboBoxS1.Items.Clear();
            comboBoxS1.Items.Insert(0, AutoCaliStr); comboBoxS1.Items.Insert(1, ManualCaliStr);
            comboBoxS1.SelectedIndex = 0;

            TouchModeStr = resourceMan.GetString("SP12TouchMode");
            PenModeStr = resourceMan.GetString("SP12PenMode");
            int preitem = 0;
            bool preflag = false;
            // Clearing comboBoxS2 loses its selection, so a previous index is saved and restored
            // after the two entries are reinserted. On the first call the list is empty, and
            // initializeUserUI sets the selection later.
            if (comboBoxS2.Items.Count >= 1)
            {
                preflag = true;
                preitem = comboBoxS2.SelectedIndex;
                comboBoxS2.Items.Clear();   //20160222
            }
            comboBoxS2.Items.Insert(0, PenModeStr); comboBoxS2.Items.Insert(1, TouchModeStr);//20170126

            labelLaserTouch.Text = TouchModeStr;
            labelLaserPen.Text = PenModeStr;
            if (preflag)
            {
                comboBoxS2.SelectedIndex = preitem;
            }
            CloseStr = resourceMan.GetString("btnExit");

            // Korean gets its own font at size 11; every other language uses defaultLangFont at
            // size 10.
            if (Language != (int)LanguageFont.KOREANA)       //20150622
            {
                labelTouchMode.Font = new Font(defaultLangFont, 10);
                labelLaserTouch.Font = new Font(defaultLangFont, 10);
                labelLaserPen.Font = new Font(defaultLangFont, 10);
                labelTouchArea.Font = new Font(defaultLangFont, 10);
                labelsensitivity.Font = new Font(defaultLangFont, 10);
                labelCalibration.Font = new Font(defaultLangFont, 10);
                labelViewer.Font = new Font(defaultLangFont, 10);
                labelLanguage.Font = new Font(defaultLangFont, 10);
                comboBoxS1.Font = comboBoxS2.Font = new Font(defaultLangFont, 10);
                contextMainMenu.Font = new Font(defaultLangFont, 10);
                radioButtonAuto.Font = new Font(defaultLangFont, 10);
                radioButtonManual.Font = new Font(defaultLangFont, 10);
                buttonStart.Font = new Font(defaultLangFont, 10);
                labelAuto.Font = new Font(defaultLangFont, 10);
                labelManual.Font = new Font(defaultLangFont, 10);
            }
            else
            {
                labelTouchMode.Font = new Font(defaultKOLangFont, 11);
                labelLaserTouch.Font = new Font(defaultKOLangFont, 11);
                labelLaserPen.Font = new Font(defaultKOLangFont, 11);
                labelTouchArea.Font = new Font(defaultKOLangFont, 11);
                labelsensitivity.Font = new Font(defaultKOLangFont, 11);
                labelCalibration.Font = new Font(defaultKOLangFont, 11);
                labelViewer.Font = new Font(defaultKOLangFont, 11);
                labelLanguage.Font = new Font(defaultKOLangFont, 11);
                comboBoxS1.Font = comboBoxS2.Font = new Font(defaultKOLangFont, 11);
                contextMainMenu.Font = new Font(defaultKOLangFont, 11);
                radioButtonAuto.Font = new Font(defaultKOLangFont, 11);
                radioButtonManual.Font = new Font(defaultKOLangFont, 11);
                buttonStart.Font = new Font(defaultKOLangFont, 11);
                labelAuto.Font = new Font(defaultKOLangFont, 11);
                labelManual.Font = new Font(defaultKOLangFont, 11);
            }

            // labelTouchMode shows the pen-mode text, not the touch-mode text.
            labelTouchMode.Text = PenModeStr; // 20160202 Menu_Touch_Method from TouchMode to PenMode

            AreaStr = labelTouchArea.Text = resourceMan.GetString("Msg_New_ActiveArea");
            CaliStr = labelCalibration.Text = resourceMan.GetString("Menu_Calibration");
            labelsensitivity.Text = resourceMan.GetString("Msg_New_Sensitivity");
            VeiwerStr = labelViewer.Text = resourceMan.GetString("SP12TroubleView");
            defaultStr = resourceMan.GetString("Msg_New_Default");
            labelLanguage.Text = resourceMan.GetString("SP12Langs");
            AboutStr = aboutToolStripMenuItem.Text = resourceMan.GetString("Menu_About");

            // StartStr and OKStr both come from btnOK; buttonStart's text is set from SP12Start
            // further down.
            StartStr = resourceMan.GetString("btnOK"); OKStr = resourceMan.GetString("btnOK"); CancelStr = resourceMan.GetString("btnCancel");
            BrightnessStr = resourceMan.GetString("Msg_New_mode_Bright");
            DarknessStr = resourceMan.GetString("Msg_New_mode_Dim");
            LightModeStr = resourceMan.GetString("Msg_New_mode_selection");

            AutoFailStr = resourceMan.GetString("Menu_AutoCalibrationFail");
            AutoProcessStr = resourceMan.GetString("SP12AutoProcess1");
            AutoProcess2Str = resourceMan.GetString("SP12AutoProcess2");
            AutoProcess3Str = resourceMan.GetString("SP12AutoProcess3");
            AutoFinishStr = resourceMan.GetString("SP12AutoComplete");
            NoSupportStr = resourceMan.GetString("SP12800600NoSupport");
            VerStr = resourceMan.GetString("Label_Version");  //20150410
            FWStr = resourceMan.GetString("SP12FW_Version"); // driver_version_strip
			AutoRedoFailStr = resourceMan.GetString("Msg_New_AutoCaliFail");
            USBErrorStr = resourceMan.GetString("Msg_Error").ToString();
            StartRunStr = resourceMan.GetString("SP12Start").ToString(); buttonStart.Text = StartRunStr;
            ProcessStr = resourceMan.GetString("Msg_New_Process").ToString();
            labelAuto.Text = AutoCaliStr; labelManual.Text = ManualCaliStr;
            // The radio buttons carry no text because labelAuto and labelManual show it.
            radioButtonAuto.Text = ""; radioButtonManual.Text = "";
            RedoCalibrationStr = resourceMan.GetString("Menu_ReCalibration").ToString();

            #endregion
            
        }
        /// <summary>
        /// Only stores the chosen accuracy; nothing on the page changes.
        /// </summary>
        private void CalibrationAccuracyUI(int type)
        {
            CalibrationAccuracy = type;
        }

        /// <summary>
        /// Returns 0 without contacting the device when VID_List is empty. Otherwise it selects the
        /// first entry, calls ListForHidDevice with read-write access and sends the request through
        /// a Worker built on OpenHIDHandle. The result is shown in textBoxMSG and returned, and
        /// initializeUserUI hides the source icon when it is 0.
        /// </summary>
        private int GetHDMI3()
        {
            int i = 0;
            if (VID_List.Items.Count > 0)
            {
                VID_List.SelectedIndex = 0;
                ListForHidDevice(CompareDevice, DeviceType_List.Text, Win32Api.GENERIC_WRITE | Win32Api.GENERIC_READ, Win32Api.FILE_SHARE_READ | Win32Api.FILE_SHARE_WRITE, false, false, 1);

                Worker RequestStart = new Worker(OpenHIDHandle);
                Thread thrSentHID = new Thread(new ThreadStart(RequestStart.DoGetHDMI3Work));
                thrSentHID.Start();
                // This waits until the worker thread has been started, not while it runs: a
                // worker that has already finished is no longer alive.
                while (thrSentHID.ThreadState == ThreadState.Unstarted) { }
                byte reply = 0; int counter = 0;
                // 0xFF ends the wait. After CmdTimeout polls the worker is stopped, and its value
                // is read anyway.
                while (reply != 0xFF)
                {
                    reply = RequestStart.RequestWait();
                    Thread.Sleep(1); counter++;
                    if (counter > CmdTimeout) { RequestStart.RequestStop(); break; }
                }
                i = RequestStart.RequestValue();
                textBoxMSG.Text = "HDMI3 >> :" + i.ToString();
                thrSentHID.Abort();
            }
            return i;
        }

    }
}
