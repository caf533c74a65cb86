using System.Drawing;
using System.Windows.Forms;

namespace HIDSP15
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Panel Userpanel;
        private Label labelTitle;
        private PictureBox pictureBox2, pictureBoxmin, pictureBoxSource, pictureBoxclose;
        private PictureBox pictureBoxS1, pictureBoxS2, pictureBoxS3, pictureBoxS4, pictureBoxS5, pictureBoxS6;
        private Label labelCalibration, labelAuto, labelManual, labelTouchMode, labelLaserTouch, labelLaserPen;
        private Label labelLanguage, labelViewer, labelsensitivity, labelSensivity, labelTouchArea;
        private ComboBox comboBoxS1, comboBoxS2, comboBoxS5;
        private RadioButton radioButtonAuto, radioButtonManual, radioButtonPen, radioButtonTouch;
        private Panel panel1;
        private GroupBox groupAccuracy;
        private Button buttonStart;
        private TrackBar ThresholdtrackBar;
        private Label label4, label5, label6, label17, label18, labelTouch;
        private TextBox textBoxMSG;
        private ListBox VID_List;
        private ComboBox DeviceType_List;
        private NumericUpDown numeric_TH, numeric_AGain, numericUpGAGC2, numericUpDownX, numericUpDownY;
        private CheckBox checkBoxDriver, checkBoxGuideline;
        private TabControl tabControl2;
        private TabPage tabPage3;
        private PictureBox pictureBoxCalibration;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMainMenu;
        private ToolStripMenuItem mouseToolStripMenuItem, oNToolStripMenuItem, oFFToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemMode, DesktopToolStripMenuItem, CeilingToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem, toolStripMenuItemExit;
        private Timer timerSTriger, click_timer, timerLoadRegion, timerdelaytriger, touchdelaytimer, touchdelaytimer2, Filtertimer;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage("User");
            this.tabPage2 = new TabPage("Engineering");
            this.Userpanel = new Panel();
            this.labelTitle = new Label();
            this.pictureBox2 = new PictureBox();
            this.pictureBoxmin = new PictureBox();
            this.pictureBoxSource = new PictureBox();
            this.pictureBoxclose = new PictureBox();
            this.pictureBoxS1 = new PictureBox();
            this.pictureBoxS2 = new PictureBox();
            this.pictureBoxS3 = new PictureBox();
            this.pictureBoxS4 = new PictureBox();
            this.pictureBoxS5 = new PictureBox();
            this.pictureBoxS6 = new PictureBox();
            this.labelCalibration = new Label();
            this.labelAuto = new Label();
            this.labelManual = new Label();
            this.labelTouchMode = new Label();
            this.labelLaserTouch = new Label();
            this.labelLaserPen = new Label();
            this.labelLanguage = new Label();
            this.labelViewer = new Label();
            this.labelsensitivity = new Label();
            this.labelSensivity = new Label();
            this.labelTouchArea = new Label();
            this.comboBoxS1 = new ComboBox();
            this.comboBoxS2 = new ComboBox();
            this.comboBoxS5 = new ComboBox();
            this.radioButtonAuto = new RadioButton();
            this.radioButtonManual = new RadioButton();
            this.radioButtonPen = new RadioButton();
            this.radioButtonTouch = new RadioButton();
            this.panel1 = new Panel();
            this.groupAccuracy = new GroupBox();
            this.buttonStart = new Button();
            this.ThresholdtrackBar = new TrackBar();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.label17 = new Label();
            this.label18 = new Label();
            this.labelTouch = new Label();
            this.textBoxMSG = new TextBox();
            this.VID_List = new ListBox();
            this.DeviceType_List = new ComboBox();
            this.numeric_TH = new NumericUpDown();
            this.numeric_AGain = new NumericUpDown();
            this.numericUpGAGC2 = new NumericUpDown();
            this.numericUpDownX = new NumericUpDown();
            this.numericUpDownY = new NumericUpDown();
            this.checkBoxDriver = new CheckBox();
            this.checkBoxGuideline = new CheckBox();
            this.tabControl2 = new TabControl();
            this.tabPage3 = new TabPage("9 Points");
            this.pictureBoxCalibration = new PictureBox();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.contextMainMenu = new ContextMenuStrip(this.components);
            this.mouseToolStripMenuItem = new ToolStripMenuItem("Mouse");
            this.oNToolStripMenuItem = new ToolStripMenuItem("ON");
            this.oFFToolStripMenuItem = new ToolStripMenuItem("OFF");
            this.toolStripMenuItemMode = new ToolStripMenuItem("Mode");
            this.DesktopToolStripMenuItem = new ToolStripMenuItem("Desktop");
            this.CeilingToolStripMenuItem = new ToolStripMenuItem("Ceiling");
            this.aboutToolStripMenuItem = new ToolStripMenuItem("About");
            this.toolStripMenuItemExit = new ToolStripMenuItem("Exit");
            this.timerSTriger = new Timer(this.components);
            this.click_timer = new Timer(this.components);
            this.timerLoadRegion = new Timer(this.components);
            this.timerdelaytriger = new Timer(this.components);
            this.touchdelaytimer = new Timer(this.components);
            this.touchdelaytimer2 = new Timer(this.components);
            this.Filtertimer = new Timer(this.components);
            this.SuspendLayout();
            //
            // Userpanel: the title bar of the borderless window
            //
            this.Userpanel.SetBounds(0, 0, 645, 28);
            this.labelTitle.SetBounds(125, 5, 300, 20);
            this.labelTitle.ForeColor = Color.White;
            this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBoxmin.BackColor = Color.DarkGray;
            this.pictureBoxSource.BackColor = Color.SteelBlue;
            this.pictureBoxSource.Size = new Size(35, 24);
            this.pictureBoxclose.BackColor = Color.IndianRed;
            this.pictureBox2.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            this.pictureBoxmin.Click += new System.EventHandler(this.pictureBoxmin_Click);
            this.pictureBoxSource.Click += new System.EventHandler(this.pictureBoxSource_Click);
            this.pictureBoxclose.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            this.Userpanel.Controls.AddRange(new Control[] { this.labelTitle, this.pictureBox2, this.pictureBoxmin, this.pictureBoxSource, this.pictureBoxclose });
            //
            // tabPage1: the user page. initializeUserUI places and colours its controls.
            //
            foreach (Label label in new Label[] { this.labelCalibration, this.labelAuto, this.labelManual, this.labelTouchMode, this.labelLaserTouch,
                this.labelLaserPen, this.labelLanguage, this.labelViewer, this.labelsensitivity, this.labelTouchArea })
            {
                label.Size = new Size(150, 23);
                label.ForeColor = Color.White;
            }
            this.labelSensivity.Size = new Size(30, 23);
            this.labelSensivity.ForeColor = Color.White;
            this.comboBoxS1.DropDownStyle = this.comboBoxS2.DropDownStyle = this.comboBoxS5.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxS1.Visible = false;
            this.comboBoxS2.Visible = false;
            this.comboBoxS5.SetBounds(410, 230, 150, 23);
            this.comboBoxS5.Items.Add("Default");
            this.radioButtonAuto.Size = this.radioButtonManual.Size = new Size(20, 18);
            this.radioButtonTouch.SetBounds(2, 8, 20, 18);
            this.radioButtonPen.SetBounds(2, 41, 20, 18);
            this.panel1.Size = new Size(24, 62);
            this.panel1.Controls.AddRange(new Control[] { this.radioButtonTouch, this.radioButtonPen });
            this.groupAccuracy.Visible = false;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            this.buttonStart.MouseDown += new MouseEventHandler(this.buttonStart_MouseDown);
            this.buttonStart.MouseUp += new MouseEventHandler(this.buttonStart_MouseUp);
            this.ThresholdtrackBar.Maximum = 4;
            this.ThresholdtrackBar.TickStyle = TickStyle.None;
            this.ThresholdtrackBar.Scroll += new System.EventHandler(this.ThresholdtrackBar_Scroll);
            this.ThresholdtrackBar.MouseUp += new MouseEventHandler(this.ThresholdtrackBar_MouseUp);
            this.labelViewer.Click += new System.EventHandler(this.labelViewer_Click);
            this.pictureBoxS6.Click += new System.EventHandler(this.labelViewer_Click);
            this.tabPage1.Controls.AddRange(new Control[] { this.Userpanel, this.labelCalibration, this.labelAuto, this.labelManual,
                this.radioButtonAuto, this.radioButtonManual, this.comboBoxS1, this.buttonStart, this.labelViewer, this.labelTouchMode,
                this.comboBoxS2, this.labelLaserTouch, this.labelLaserPen, this.panel1, this.labelLanguage, this.labelsensitivity,
                this.ThresholdtrackBar, this.labelSensivity, this.labelTouchArea, this.comboBoxS5, this.groupAccuracy,
                this.pictureBoxS6, this.pictureBoxS1, this.pictureBoxS2, this.pictureBoxS3, this.pictureBoxS4, this.pictureBoxS5 });
            //
            // tabPage2: the engineering page
            //
            this.label4.SetBounds(10, 10, 420, 20);
            this.label6.SetBounds(10, 32, 420, 20);
            this.label5.SetBounds(10, 54, 420, 20);
            this.label17.SetBounds(10, 76, 80, 20);
            this.label18.SetBounds(100, 76, 120, 20);
            this.labelTouch.SetBounds(230, 76, 200, 20);
            this.textBoxMSG.Multiline = true;
            this.textBoxMSG.SetBounds(10, 100, 420, 50);
            this.VID_List.SetBounds(10, 155, 420, 45);
            this.DeviceType_List.SetBounds(10, 205, 120, 23);
            this.numeric_TH.Maximum = this.numeric_AGain.Maximum = this.numericUpGAGC2.Maximum = 255;
            this.numericUpDownX.Minimum = this.numericUpDownY.Minimum = -1000;
            this.numericUpDownX.Maximum = this.numericUpDownY.Maximum = 1000;
            this.numeric_TH.SetBounds(140, 205, 55, 23);
            this.numeric_AGain.SetBounds(200, 205, 55, 23);
            this.numericUpGAGC2.SetBounds(260, 205, 55, 23);
            this.numericUpDownX.SetBounds(320, 205, 55, 23);
            this.numericUpDownY.SetBounds(380, 205, 55, 23);
            this.checkBoxDriver.SetBounds(10, 235, 100, 23);
            this.checkBoxDriver.Text = "Driver";
            this.checkBoxGuideline.SetBounds(120, 235, 100, 23);
            this.checkBoxGuideline.Text = "Guideline";
            this.checkBoxGuideline.CheckedChanged += new System.EventHandler(this.checkBoxGuideline_CheckedChanged);
            this.pictureBoxCalibration.Dock = DockStyle.Fill;
            this.pictureBoxCalibration.BackColor = Color.Black;
            this.tabPage3.Controls.Add(this.pictureBoxCalibration);
            this.tabControl2.TabPages.Add(this.tabPage3);
            this.tabControl2.SetBounds(440, 10, 195, 250);
            this.tabControl2.Click += new System.EventHandler(this.tabControl2_Click);
            this.tabPage2.Controls.AddRange(new Control[] { this.label4, this.label5, this.label6, this.label17, this.label18, this.labelTouch,
                this.textBoxMSG, this.VID_List, this.DeviceType_List, this.numeric_TH, this.numeric_AGain, this.numericUpGAGC2,
                this.numericUpDownX, this.numericUpDownY, this.checkBoxDriver, this.checkBoxGuideline, this.tabControl2 });
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.tabPage1, this.tabPage2 });
            this.tabControl1.Dock = DockStyle.Fill;
            //
            // The menu of the tray icon, also the window's own right-click menu
            //
            this.mouseToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.oNToolStripMenuItem, this.oFFToolStripMenuItem });
            this.toolStripMenuItemMode.DropDownItems.AddRange(new ToolStripItem[] { this.DesktopToolStripMenuItem, this.CeilingToolStripMenuItem });
            this.contextMainMenu.Items.AddRange(new ToolStripItem[] { this.mouseToolStripMenuItem, this.toolStripMenuItemMode, this.aboutToolStripMenuItem, this.toolStripMenuItemExit });
            this.oNToolStripMenuItem.Click += new System.EventHandler(this.oNToolStripMenuItem_Click);
            this.oFFToolStripMenuItem.Click += new System.EventHandler(this.oFFToolStripMenuItem_Click);
            this.toolStripMenuItemMode.Click += new System.EventHandler(this.toolStripMenuItemMode_Click);
            this.toolStripMenuItemMode.MouseEnter += new System.EventHandler(this.toolStripMenuItemMode_MouseEnter);
            this.DesktopToolStripMenuItem.Click += new System.EventHandler(this.DesktopToolStripMenuItem_Click);
            this.CeilingToolStripMenuItem.Click += new System.EventHandler(this.CeilingToolStripMenuItem_Click);
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            // EnableFunction enables the device menus once a device is found.
            this.mouseToolStripMenuItem.Enabled = this.toolStripMenuItemMode.Enabled = false;
            this.notifyIcon1.ContextMenuStrip = this.contextMainMenu;
            this.notifyIcon1.Icon = SystemIcons.Application;
            this.notifyIcon1.Visible = true;
            //
            // Timers
            //
            this.timerSTriger.Interval = 500;
            this.timerSTriger.Tick += new System.EventHandler(this.timerSTriger_Tick);
            this.click_timer.Interval = 100;
            this.click_timer.Tick += new System.EventHandler(this.click_timer_Tick);
            this.timerLoadRegion.Interval = 100;
            this.timerLoadRegion.Tick += new System.EventHandler(this.timerLoadRegion_Tick);
            this.timerdelaytriger.Interval = 500;
            this.timerdelaytriger.Tick += new System.EventHandler(this.timerdelaytriger_Tick);
            this.touchdelaytimer.Interval = 300;
            this.touchdelaytimer.Tick += new System.EventHandler(this.touchdelaytimer_Tick);
            this.touchdelaytimer2.Interval = 300;
            this.Filtertimer.Interval = 5000;
            this.Filtertimer.Tick += new System.EventHandler(this.Filtertimer_Tick);
            //
            // MainForm
            //
            this.ClientSize = new Size(655, 312);
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ContextMenuStrip = this.contextMainMenu;
            this.Controls.Add(this.tabControl1);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }
    }
}
