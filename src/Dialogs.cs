using System.Drawing;
using System.Windows.Forms;

namespace HIDSP15
{
    /// <summary>
    /// The full-screen, dark camera viewer. MainForm wires its events and fills its texts.
    /// </summary>
    public class TroubleViewerForm : Form
    {
        public Button buttonCancel = new Button();
        public PictureBox pictureBoxlight = new PictureBox();
        public PictureBox pictureBoxdark = new PictureBox();
        public TrackBar ExposuretrackBar = new TrackBar();
        public Label label1 = new Label();
        public Timer timer1 = new Timer();

        public TroubleViewerForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.Bounds;
            BackColor = Color.Black;
            ForeColor = Color.White;
            ShowInTaskbar = false;
            label1.SetBounds(40, 40, 400, 24);
            pictureBoxdark.SetBounds(40, 80, 40, 40);
            pictureBoxdark.BackColor = Color.DimGray;
            ExposuretrackBar.SetBounds(90, 80, 300, 40);
            ExposuretrackBar.Maximum = 255;
            ExposuretrackBar.TickStyle = TickStyle.None;
            pictureBoxlight.SetBounds(400, 80, 40, 40);
            pictureBoxlight.BackColor = Color.White;
            buttonCancel.SetBounds(40, 140, 100, 30);
            buttonCancel.BackColor = Color.Gray;
            timer1.Interval = 500;
            Controls.AddRange(new Control[] { label1, pictureBoxdark, ExposuretrackBar, pictureBoxlight, buttonCancel });
        }
    }

    public class AutoMsgForm : Form
    {
        public Button buttonStart = new Button();

        public AutoMsgForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 100);
            buttonStart.SetBounds(110, 35, 80, 30);
            Controls.Add(buttonStart);
        }
    }

    public class TInstallForm : Form
    {
        public TrackBar ExposuretrackBar = new TrackBar();
        public PictureBox pictureBoxdark = new PictureBox();
        public PictureBox pictureBoxlight = new PictureBox();

        public TInstallForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 60);
            pictureBoxdark.SetBounds(10, 10, 40, 40);
            pictureBoxdark.BackColor = Color.DimGray;
            ExposuretrackBar.SetBounds(60, 10, 280, 40);
            ExposuretrackBar.Maximum = 255;
            pictureBoxlight.SetBounds(350, 10, 40, 40);
            pictureBoxlight.BackColor = Color.White;
            Controls.AddRange(new Control[] { pictureBoxdark, ExposuretrackBar, pictureBoxlight });
        }
    }

    /// <summary>
    /// The full-screen manual calibration screen: target shows the cross at the point to touch.
    /// </summary>
    public class CalibrationForm : Form
    {
        public PictureBox target = new PictureBox();

        public CalibrationForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Bounds = Screen.PrimaryScreen.Bounds;
            BackColor = Color.White;
            TopMost = true;
            target.SizeMode = PictureBoxSizeMode.AutoSize;
            Controls.Add(target);
            // The screen covers everything, so Esc is the way out of an unfinished calibration.
            KeyUp += (sender, e) => { if (e.KeyCode == Keys.Escape) Close(); };
        }
    }

    public class ONOFFClass
    {
    }
}
