/*
 * Lays out and colours the main settings page from the device type, pen mode and sensitivity that
 * Form1_Load has already chosen, and gathers operating system, processor, chipset and touch
 * details for display. Several methods share one pattern. A Worker runs a single device command on
 * its own thread while the calling thread polls RequestWait once per millisecond, until it returns
 * 255 or CmdTimeout polls pass. The caller then reads RequestValue, writes the outcome to
 * textBoxMSG and aborts the thread. ReadDataThread passes each 65-byte report to the UI thread
 * through the ShowData delegate until a read fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Management;
using System.Windows.Forms;
using System.Resources;


namespace HIDSP15
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Lays out the page and sets its starting values. Form1_Load calls it after device
		/// detection, so SPType, PenMode, Sensitivity and EDIGeneric are already set. Sizes and
		/// positions are fixed pixel values, and EDIGeneric picks one of two colour and image sets
		/// throughout.
		/// </summary>
		private void initializeUserUI()
		{	
			// GetHDMI3 returns 0 both when VID_List is empty and when the device reports 0, and
			// either case hides the source icon.
			if (GetHDMI3() == 0)
			{
                pictureBoxSource.Visible = false;
			}

			if (!EDIGeneric)
			{
				
				this.groupAccuracy.BackColor = this.comboBoxS1.BackColor = this.labelCalibration.BackColor = this.labelAuto.BackColor = this.labelManual.BackColor = this.radioButtonAuto.BackColor = this.radioButtonManual.BackColor = Color.FromArgb(122, 188, 046);
			}
			else
			{
				this.groupAccuracy.BackColor = this.comboBoxS1.BackColor = this.labelCalibration.BackColor = this.labelAuto.BackColor = this.labelManual.BackColor = this.radioButtonAuto.BackColor = this.radioButtonManual.BackColor = Color.FromArgb(148, 194, 57);
            }
            // PenMode doubles as the list index, since LoadMLanguageUI inserts the pen-mode text
            // at 0 and the touch-mode text at 1. The radio buttons follow the same rule, with any
            // non-zero value treated as touch.
            this.comboBoxS2.SelectedIndex = PenMode;
            this.comboBoxS2.Refresh();
			if(PenMode == 0)
            {
                radioButtonPen.Checked = true;
            }
            else
            {
                radioButtonTouch.Checked = true;
            }

		   // Both lists start on their first entry; for comboBoxS1 that is the automatic
		   // calibration text.
		   this.comboBoxS5.SelectedIndex = 0;
		   this.comboBoxS1.SelectedIndex = 0;
		   // The stored AutoSetting flag decides which calibration radio button starts checked.
		   if(global::HIDSP15.Properties.Settings.Default.AutoSetting)
		   {
				radioButtonAuto.Checked = true;
		   }
		   else
            {
				radioButtonManual.Checked = true;
           }


		   GetSmoothMode();

           // Both the SP15 branch and every other device type map a stored Sensitivity of 1 to 5
           // onto track bar positions 0 to 4. Any other stored value falls back to
           // DefaultSensivity - 1, which is 2 with the constructor's value of 3. For example,
           // Sensitivity 4 gives Value 3, and the label below then shows "4".
           switch (SPType)
           {
			   
			   default:
                  switch (Sensitivity)
				  {	
				  case 1:						
					ThresholdtrackBar.Value  = 0; 				
					break;
				   case 2:						
					ThresholdtrackBar.Value  = 1; 				
					break;
				    case 3:						
					ThresholdtrackBar.Value  = 2; 				
					break;
				    case 4:											
					ThresholdtrackBar.Value  = 3; 				
					break;
				    case 5:
					ThresholdtrackBar.Value  = 4; 					
					break;
				    default:
					ThresholdtrackBar.Value  =  DefaultSensivity-1;
					break;								
				   }
			   break;		  
                   case 15:
				  switch (Sensitivity)
				  {	
				  case 1:
					ThresholdtrackBar.Value  = 0; 
					break;
				  case 2:						
					ThresholdtrackBar.Value  = 1; 
					break;
				  case 3:						
					ThresholdtrackBar.Value  = 2; 
					break;
				  case 4:						
					ThresholdtrackBar.Value  = 3; 
					break;
				  case 5:						
					ThresholdtrackBar.Value  = 4; 
					break;
				  default:
						ThresholdtrackBar.Value  = DefaultSensivity - 1;
					break;								
				  }
               break;
			   
               

		   } 
		    // The label shows the 1-based level, one more than the 0-based track bar position.
		    this.labelSensivity.Text = (ThresholdtrackBar.Value + 1).ToString();
            InitialUI = true;

            this.pictureBoxS1.Size = new System.Drawing.Size(165, 245);
            this.pictureBoxS1.Location = new System.Drawing.Point(7, 30);
            this.comboBoxS1.Location = new System.Drawing.Point(16, 102);

            this.pictureBoxS2.Size = new System.Drawing.Size(302, 97);
            this.pictureBoxS2.Location = new System.Drawing.Point(178, 30);
            this.comboBoxS2.Location = new System.Drawing.Point(250, 80);
            // The two mode labels are placed from comboBoxS2's position so they move with it. With
            // the combo at (250, 80), the touch label goes to (240, 65) and the pen label sits its
            // own height plus 10 pixels below that.
            this.labelLaserTouch.Location = new System.Drawing.Point(comboBoxS2.Location.X - 10, comboBoxS2.Location.Y - 15);            
            this.labelLaserPen.Location = new System.Drawing.Point(labelLaserTouch.Location.X, labelLaserTouch.Location.Y + labelLaserTouch.Height+10);
            this.panel1.Location = new System.Drawing.Point(422, 57);

            this.pictureBoxS3.Size = new System.Drawing.Size(152, 97);
            this.pictureBoxS3.Location = new System.Drawing.Point(488, 30);

            this.pictureBoxS4.Size = new System.Drawing.Size(213, 132);
            this.pictureBoxS4.Location = new System.Drawing.Point(178, 143);
            this.pictureBoxS5.Size = new System.Drawing.Size(242, 132);
            this.pictureBoxS5.Location = new System.Drawing.Point(398, 143);

            this.pictureBoxS6.Size = new System.Drawing.Size(165, 107);
            this.pictureBoxS6.Location = new System.Drawing.Point(7, 169);
            this.labelCalibration.Location = new System.Drawing.Point(10, 155);

            this.labelTouchMode.Location = new System.Drawing.Point(250, 40);
            this.labelLanguage.Location = new System.Drawing.Point(490, 73);

            this.labelViewer.Location = new System.Drawing.Point(10, 226);

            this.labelsensitivity.Location = new System.Drawing.Point(193, 204);
            this.ThresholdtrackBar.Size = new System.Drawing.Size(145, 36);

            this.ThresholdtrackBar.Location = new System.Drawing.Point(196, 230);
            this.labelSensivity.Location = new System.Drawing.Point(354, 230);
            this.labelTouchArea.Location = new System.Drawing.Point(405, 204);

            // This second EDIGeneric split colours the touch-mode, language, area and sensitivity
            // controls; labelViewer gets the same colour in both cases.
            if (!EDIGeneric)
            {
                this.comboBoxS2.BackColor = this.labelTouchMode.BackColor = Color.FromArgb(248, 152, 040);
                this.labelLanguage.BackColor = Color.FromArgb(121, 040, 140);

                this.labelLaserPen.BackColor = labelLaserTouch.BackColor = this.panel1.BackColor = radioButtonPen.BackColor = radioButtonTouch.BackColor = Color.FromArgb(248, 152, 040);

                this.comboBoxS5.BackColor = this.labelTouchArea.BackColor = Color.FromArgb(255, 000, 000);
                this.labelSensivity.BackColor = this.ThresholdtrackBar.BackColor = this.labelsensitivity.BackColor = Color.FromArgb(000, 115, 188);
            }
            else
            {
                this.comboBoxS2.BackColor = this.labelTouchMode.BackColor = Color.FromArgb(235, 100, 056);
                this.labelLanguage.BackColor = Color.FromArgb(198, 117, 236);

                this.comboBoxS5.BackColor = this.labelTouchArea.BackColor = Color.FromArgb(231, 30, 036);
                this.labelSensivity.BackColor = this.ThresholdtrackBar.BackColor = this.labelsensitivity.BackColor = Color.FromArgb(000, 126, 201);

                this.labelLaserPen.BackColor = labelLaserTouch.BackColor = this.panel1.BackColor = radioButtonPen.BackColor = radioButtonTouch.BackColor = Color.FromArgb(235, 100, 56);
            }
            this.labelViewer.BackColor = Color.FromArgb(228, 166, 139);

            pictureBoxmin.Size = new System.Drawing.Size(35, 24);
            pictureBoxclose.Size = new System.Drawing.Size(35, 24);

            // The source, minimise and close icons sit from left to right along the top edge.
            pictureBoxmin.Location = new System.Drawing.Point(563, 3);
            pictureBoxSource.Location = new System.Drawing.Point(526, 3);
            pictureBoxclose.Location = new System.Drawing.Point(598, 3);

            // Ctrl+Q and Ctrl+L are passed to HotKey.RegKey together with the form's window handle
            // and one module id each.
            HotKey.RegKey(this.Handle, (int)MOUDLE_ID.BUNDLE_LAUNCH_PBD, Win32Api.MOD_CONTROL, (int)Keys.Q);
            HotKey.RegKey(this.Handle, (int)MOUDLE_ID.BUNDLE_LAUNCH_PBR, Win32Api.MOD_CONTROL, (int)Keys.L);

            this.labelAuto.Size = new System.Drawing.Size(120, 18);
            this.labelManual.Size = new System.Drawing.Size(120, 18);
            this.labelAuto.Location = new System.Drawing.Point(10, 091);
            this.labelManual.Location = new System.Drawing.Point(10, 121);
            this.radioButtonAuto.Location = new System.Drawing.Point(135, 091);
            this.radioButtonManual.Location = new System.Drawing.Point(135, 121);
            this.buttonStart.Size = new System.Drawing.Size(78, 28);
            this.buttonStart.Location = new System.Drawing.Point(93, 175);

            // Images and the title area follow the same EDIGeneric split; only the generic branch
            // moves labelTitle and puts the About image into pictureBox2.
            if (!EDIGeneric)
            {
                this.pictureBoxS1.Image = global::HIDSP15.Properties.Resources.S1_5;
                this.pictureBoxS2.Image = global::HIDSP15.Properties.Resources.S2_4;
                this.pictureBoxS3.Image = global::HIDSP15.Properties.Resources.S3_4;
                this.pictureBoxS4.Image = global::HIDSP15.Properties.Resources.S4_4;
                this.pictureBoxS5.Image = global::HIDSP15.Properties.Resources.S5_4;
                this.Userpanel.BackColor = Color.FromArgb(166, 166, 166);
                this.pictureBox2.Size = new System.Drawing.Size(86, 27);
                this.pictureBox2.Location = new System.Drawing.Point(34, 001);

            }
            else
            {
                this.pictureBoxS1.Image = global::HIDSP15.Properties.Resources.S1_4;
                this.pictureBoxS2.Image = global::HIDSP15.Properties.Resources.S2_31;
                this.pictureBoxS3.Image = global::HIDSP15.Properties.Resources.S3_3;
                this.pictureBoxS4.Image = global::HIDSP15.Properties.Resources.S4_3;
                this.pictureBoxS5.Image = global::HIDSP15.Properties.Resources.S5_3;
                this.labelTitle.Location = new System.Drawing.Point(31, 05);
                this.Userpanel.BackColor = Color.Gray;
                this.pictureBox2.Image = global::HIDSP15.Properties.Resources.About;
                this.pictureBox2.Size = new System.Drawing.Size(22, 21);
                this.pictureBox2.Location = new System.Drawing.Point(3, 005);
            }
        }
			

		
		/// <summary>
		/// Adds WS_EX_NOACTIVATE to the extended window style, which under Win32 keeps a click on
		/// the window from making it the foreground window, and ORs CP_NOCLOSE_BUTTON into the
		/// class style. The other base parameters are kept; only these bits are added.
		/// </summary>
		protected override System.Windows.Forms.CreateParams CreateParams
		{
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                cp.ClassStyle = cp.ClassStyle | CP_NOCLOSE_BUTTON;
                return cp;
            }
		}
		
		/// <summary>
		/// Fills the system-information labels; label4 reads like "&lt;OS name&gt; &lt;service
		/// pack&gt;_ 64 bits". The WMI queries run on the calling thread, so the form waits for
		/// them.
		/// </summary>
		private void ShowSystemInfo()
		{
            label4.Text = checkOSVersion().ToString() + "_ " + DetectIf64bit().ToString();

            label6.Text = GetCPUName();

            label5.Text = GetChipName();

			GetTouchAbility();
        }


		/// <summary>
		/// Asks the device for its touch or mouse mode using the Worker polling pattern. The wait
		/// allows about CmdTimeout polls, 180 with the constructor's value, each followed by a
		/// sleep of at least 1 ms. RequestValue is read whether the worker finished or was stopped
		/// on timeout.
		/// </summary>
		private int GetTouchOrMouseMode()
		{
			
			Worker obj = new Worker(USBDevicePID);
            Thread thread = new Thread(new ThreadStart(obj.DoGetTouchorMouseModeWork));
            thread.Start();
            while (thread.ThreadState == ThreadState.Unstarted) ;

            byte Res = 0;
            int tick = 0;
            while (Res != 255)
            {
                Res = obj.RequestWait();
                System.Threading.Thread.Sleep(1);
                tick++;
                if (tick > CmdTimeout)
                {
                    obj.RequestStop();
                    break;
                }

            }
            int CmdResult = obj.RequestValue();
            // As the text states, 0 means mouse, 1 stylus and 2 touch.
            textBoxMSG.Text = "TouchorMouse Mode >> " + CmdResult.ToString() + "<<" + " 0-Mouse ,1-Stylus ,2-Touch";
            // The worker thread is aborted whether or not it has already finished.
            thread.Abort();
            return CmdResult;
        }

        /// <summary>
        /// Reads the SM_DIGITIZER flags and reports the first state that applies, in this order:
        /// not ready, multi-input with the SM_MAXIMUMTOUCHES count, then ready. A ready multi-input
        /// digitizer reporting 10 touches shows "10 Points Multitouch". A ready one without
        /// multi-input shows "Integrated touch is Ready". Only the low byte of the flags is tested.
        /// </summary>
        private void GetTouchAbility()
        {
            int MaximumTouches = Win32Api.GetSystemMetrics(Win32Api.SystemMetric.SM_MAXIMUMTOUCHES);
            int DigitizerSetting = Win32Api.GetSystemMetrics(Win32Api.SystemMetric.SM_DIGITIZER);

            if ((((DigitizerSetting & 0xff) & Win32Api.NID_READY) == 0))
            {

                labelTouch.Text = "Touch Device is not Ready";
                return;
            }

            if (((((DigitizerSetting & 0xff) & Win32Api.NID_MULTI_INPUT) > 0)))
            {
                labelTouch.Text = MaximumTouches.ToString() + " Points Multitouch";
                return;
            }

            if (((((DigitizerSetting & 0xff) & Win32Api.NID_READY) > 0)))
                labelTouch.Text = "Integrated touch is Ready";


        }
		        
		
		/// <summary>
		/// Returns the text before the first '-' in the caption of the first PnP entity whose
		/// caption contains "Chipset", or null when none matches. A caption "Abc - Def" yields "Abc
		/// " with its trailing space, and a caption with no '-' is returned whole.
		/// </summary>
		private string GetChipName()
		{
			string chipname = null;			
			string[] tarray; 
			

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT caption FROM win32_pnpentity where caption like '%Chipset%'");
			foreach (ManagementObject entity in searcher.Get())
			{
					tarray = ((string)entity["caption"]).Split('-');					
					chipname = tarray[0];										
						break;		   	
						
			}	
			 return chipname;			
		}		
		
		/// <summary>
		/// Returns the Name of the first Win32_Processor instance and ignores the rest; with no
		/// instances the result stays empty.
		/// </summary>
		public string GetCPUName()
        {
            string cpuInfo = string.Empty;


            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {




                if (cpuInfo == string.Empty)
                {
                    //only return cpuInfo from first CPU
                    cpuInfo = mo["Name"].ToString();
                }
			}
            return cpuInfo;
        }
		
		/// <summary>
		/// Joins the full OS name from the Visual Basic Computer.Info object and Environment's
		/// service pack text, separated by one space.
		/// </summary>
		public static string checkOSVersion()
		{
			
			    

                Microsoft.VisualBasic.Devices.Computer mycomputer = new Microsoft.VisualBasic.Devices.Computer ();
                string OSVersion = string.Format("{0} {1}", mycomputer.Info.OSFullName, System.Environment.OSVersion.ServicePack.ToString());                
				return OSVersion;			
		}
        /// <summary>
        /// Queries each Win32_Processor in the local cimv2 namespace and returns "64 bits" as soon
        /// as one reports an AddressWidth of 64, otherwise "32 bits".
        /// </summary>
        private string DetectIf64bit()
        {
            ConnectionOptions oConn = new ConnectionOptions();
            oConn.Username = "";
            oConn.Password = "";
            oConn.Authentication = AuthenticationLevel.Default;

            ManagementScope oMs = new ManagementScope();
            oMs.Path = new ManagementPath(@"\\.\root\cimv2");
            oMs.Connect();

            ObjectQuery oQuery = new ObjectQuery("SELECT * FROM Win32_Processor");
            ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
            string OsArchitecture = "32 bits";

            foreach (ManagementObject oRes in oSearcher.Get())
            {


                if (oRes.GetPropertyValue("AddressWidth").ToString().Trim() == "64")
                {
                    OsArchitecture = "64 bits";
                    break;
                }
            }

            return OsArchitecture;
        }
        
     	
		/// <summary>
		/// Multiplies width over height by 100, truncates to an integer and matches its text
		/// against four ratios. 1920x1080 gives 177.7, truncated to 177, so "16:9". 1280x1024 gives
		/// 125, "5:4". 1024x768 gives 133, "4:3". 1920x1200 gives 160, "16:10". Any other result,
		/// such as 150 for 1440x960, returns "others".
		/// </summary>
		private string CheckAspectRatio()
		{
			string strRatio, finalratio;
            int p = (int) (((float)Screen.PrimaryScreen.Bounds.Width / Screen.PrimaryScreen.Bounds.Height) * 100);
			strRatio = p.ToString("G");
			
			finalratio=null;
			switch (strRatio)
			{
				case "133":
				 	finalratio ="4:3";
					break;
				case "160":
				    finalratio ="16:10";
					break;
					case "177":
				    finalratio ="16:9";
					break;
				case "125":
				    finalratio ="5:4";
					break;
				default:
					finalratio ="others";
					break;
			}	
			return finalratio;
					
		}
		
		/// <summary>
		/// Clips tabControl1 to tabPage1's rectangle so the tab headers outside it are neither
		/// drawn nor clickable, then paints every page white.
		/// </summary>
		private void HideTab()  
        {    	
    	  	this.tabControl1.Region = new System.Drawing.Region(new System.Drawing.RectangleF(this.tabPage1.Left,                                        this.tabPage1.Top, this.tabPage1.Width, this.tabPage1.Height));
    	  	for (int i = 0; i < this.tabControl1.TabCount; i++)    	    	
    	  	{    	    	
				this.tabControl1.TabPages[i].BackColor=Color.White;
    	    }
        }
        
        
        
        
		
        /// <summary>
        /// Runs on Read_Write_Thread, started from Form1_Load. It opens the first HID device whose
        /// path contains USBDevicePID and keeps reading 65-byte reports into one reused buffer.
        /// </summary>
        private void ReadDataThread()
        {
            byte[] pRead = new byte[65];
            List<HIDInfo> infos = HIDBrowse.Browse();

            // index counts up through the list and steps back once on a match, so it ends as the
            // index of the first path containing USBDevicePID. If nothing matches, found stays
            // false and no device is opened.
            int index = 0;
            bool found = false;
            foreach (HIDInfo info in infos)
            {
                index++;
                if (info.Path.Contains(USBDevicePID))
                {
                    index--;
                    found = true;
                    break;
                }
            }
            // The read loop below ends when a read fails, as when the device is unplugged, and
            // the device is then closed.
            if (infos.Count > 0)
            {
                /* Device found */
                if (found && Globaldev.Open(infos[index]))
                {
                    b_IsDeviceOn = true;

                    while (true)
                    {
                        if (Globaldev.Read(pRead))
                        {

                            if (ShowData != null)
                            {
                                    try
                                    {
                                        // Invoke runs ShowData on the UI thread and waits for it
                                        // to return, so the handler is done with pRead before the
                                        // next read overwrites it. Any exception from Invoke or
                                        // the handler is swallowed and reading continues.
                                        this.Invoke(this.ShowData, pRead);

                                    }
                                    catch
                                    {
                                    }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    Globaldev.Close();
                }
            }
        }

        public string GetFWVersion()
        {
            string strCut = "";
            string strM = "";
            string strF = "";
            string strConfig = "";

            Worker obj = new Worker(USBDevicePID);
            Thread thread = new Thread(new ThreadStart(obj.DoGetFWVersionWork));
            thread.Start();
            while (thread.ThreadState == ThreadState.Unstarted) ;

            byte Res = 0;
            int tick = 0;
            while (Res != 255)
            {
                Res = obj.RequestWait();
                System.Threading.Thread.Sleep(1);
                tick++;
                if (tick > CmdTimeout)
                {
                    obj.RequestStop();
                    break;
                }

            }
            // RequestValue fills this 65-byte buffer; only bytes 5 to 10 are used.
            byte[] CmdResult = new byte[65];
            obj.RequestValue(ref CmdResult);

            strM = CmdResult[8].ToString() + "." + CmdResult[7].ToString() + "." + CmdResult[6].ToString() + "." + CmdResult[5].ToString();  //Build Version

            strF = CmdResult[10].ToString() + "." + String.Format("{0:00}", CmdResult[9]);  //Final Version 


            strConfig = "";

            strCut = FWStr + ":     M :" + strM + "     F :" + strF + "  " + strConfig;   //proper version 

            

            textBoxMSG.Text = "Get FW Version >> " + strCut;
            thread.Abort();
            return strCut;           // return version

        }
        
        /// <summary>
        /// Same command and formatting as GetFWVersion, but with the fixed label "Firmware" instead
        /// of FWStr, so the text does not change with the chosen language.
        /// </summary>
        public string GetFWVersionENG()
        {
            string strCut = "";
            string strM = "";
            string strF = "";
            string strConfig = "";

            Worker obj = new Worker(USBDevicePID);
            Thread thread = new Thread(new ThreadStart(obj.DoGetFWVersionWork));
            thread.Start();
            while (thread.ThreadState == ThreadState.Unstarted) ;

            byte Res = 0;
            int tick = 0;
            while (Res != 255)
            {
                Res = obj.RequestWait();
                System.Threading.Thread.Sleep(1);
                tick++;
                if (tick > CmdTimeout)
                {
                    obj.RequestStop();
                    break;
                }

            }
            byte[] CmdResult = new byte[65];
            obj.RequestValue(ref CmdResult);

            strM = CmdResult[8].ToString() + "." + CmdResult[7].ToString() + "." + CmdResult[6].ToString() + "." + CmdResult[5].ToString();  //Build Version

            strF = CmdResult[10].ToString() + "." + String.Format("{0:00}", CmdResult[9]);  //Final Version 


            strConfig = "";
            strCut = "Firmware:     M :" + strM + "     F :" + strF + "  " + strConfig;   //proper version 


            textBoxMSG.Text = "Get FW Version >> " + strCut;
            thread.Abort();
            return strCut;           // return version

        }
	}
}
