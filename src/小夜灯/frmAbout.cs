/*
 * Shows a borderless about box whose clip region and one-pixel grey outline both come from a
 * rounded-rectangle path built once in the constructor. ChangeMultilanguage then fills the
 * captions through LanguageManager, so a language must already be chosen before this form is
 * created. The version label and the publish time are both derived from the assembly version. Blue
 * labels hand their link text to the shell, and a click on the form or any other label, or Esc,
 * closes the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace 小夜灯
{
    /// <summary>
    /// Borderless about box with rounded corners. A click anywhere on it, or pressing Esc, closes
    /// it.
    /// </summary>
    public class FrmAbout : Form
    {
        private Pen mPen;
        // 窗体圆角路径   
        private GraphicsPath FormPath;

        private IContainer components = null;
        private Label lblApplicationName;
        private Label lblDescription;
        private Label lblWeibo;
        private Label lblUpdateKey;
        private Label lblEmail;
        private Label lblWebsiteValue;
        private Label lblPubDatevalue;
        private Label lblVersionValue;
        private Label lblContactKey;
        private Label lblWebsiteKey;
        private Label lblWeiboKey;
        private Label lblPubDateKey;
        private Label lblVersionKey;
        
        /// <summary>
        /// 窗体设置为圆角
        /// </summary>       
        public void SetWindowRegion()
        {
            FormPath = new GraphicsPath();            
            // The radius argument is used as the arc box size. For example, 5 gives a 5x5 box, so
            // each corner curves about 2.5 px.
            FormPath = GetRoundedRectPath(this.ClientRectangle, 5);
            //防止整个窗体背景都会显现
            this.BackColor = Color.White;
            //重画窗体
            this.Invalidate();
            // The clip region follows the client rectangle at this moment, so it must be rebuilt
            // if the form is resized.
            this.Region = new Region(FormPath);
        }
        
        /// <summary>
        /// Adds four quarter arcs clockwise from the top-left. CloseFigure joins them with straight
        /// edges.
        /// </summary>
        private GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
        {
            int diameter = radius;
            Rectangle arcRect = new Rectangle(rect.Location, new Size(diameter, diameter));
            GraphicsPath path = new GraphicsPath();
            path.AddArc(arcRect, 180, 90);
            // Moving the arc box to Right - diameter keeps it inside the rectangle. With width 360
            // and diameter 5, X becomes 355.
            arcRect.X = rect.Right - diameter;
            path.AddArc(arcRect, 270, 90);
            // With a client height of 256 and a diameter of 5, Y becomes 251, so the last two arcs
            // sit in the bottom corners.
            arcRect.Y = rect.Bottom - diameter;
            path.AddArc(arcRect, 0, 90);
            arcRect.X = rect.Left;
            path.AddArc(arcRect, 90, 90);
            path.CloseFigure();
            return path;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00080000; //加入WS_EX_LAYERED 支持透明
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The pen is created and disposed on each paint, so no pen outlives a paint call.
            mPen = new Pen(Color.FromArgb(255, 100, 100, 100), 1);
            // FormPath must already be built before the first paint. The constructor guarantees
            // this by calling SetWindowRegion.
            e.Graphics.DrawPath(mPen, FormPath);
            mPen.Dispose();
        }

        /// <summary>
        /// UseShellExecute lets web addresses and mailto links open in their default handlers.
        /// </summary>
        private void RunProgram(string cmd)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = cmd;
            process.StartInfo.UseShellExecute = true;
            process.Start();
        }
        
        public FrmAbout()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because ClientRectangle is 360x256 only after
            // the designer code has run.
            SetWindowRegion();
            // GetResource reads a static ResourceManager that stays null until SetLanguage_Default
            // or SetLanguageTo has run, so constructing this form earlier throws here.
            ChangeMultilanguage();
        }

        private void ChangeMultilanguage()
        {
            
            // A key missing from the chosen resource set yields null, which leaves that label's
            // text empty.
            this.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_Title");
            lblApplicationName.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblApplicationName");
            lblVersionKey.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblVersionKey");
            lblDescription.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblDescription");
            
            lblContactKey.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblContactKey");
            
            lblWeiboKey.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblWeiboKey");
            lblPubDateKey.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblPubDateKey");
            

            lblUpdateKey.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblUpdateKey");
            lblWebsiteKey.Text = LanguageManager.GetResource("MultiLanguage_FrmAbout_lblWebsiteKey");

            // The version comes from the assembly that defines FrmAbout, not from the entry
            // assembly.
            AssemblyName an = this.GetType().Assembly.GetName();

            lblVersionValue.Text = an.Version.ToString();

            // Publish time is a fixed base day plus Build days plus Revision times two seconds;
            // for example, Build 100 and Revision 1800 give the base day plus 100 days and 3600
            // seconds, one hour past midnight.
            DateTime pubTime=new DateTime(2008,3,16);
            pubTime = pubTime.AddDays(an.Version.Build);
            TimeSpan ts = new TimeSpan(0, 0, 0, an.Version.Revision * 2, 0);
            pubTime = pubTime.Add(ts);

            // Both long formats follow the current thread culture, which can differ from the
            // language chosen in LanguageManager.
            lblPubDatevalue.Text = pubTime.ToLongDateString() + " " + pubTime.ToLongTimeString();
        }

        /// <summary>
        /// The link is built from Application.ProductName, so it changes with the product name in
        /// the assembly attributes.
        /// </summary>
        private void lblUpdateKey_Click(object sender, EventArgs e)
        {
            // There is no scheme prefix, so the shell has to work out how to open this string.
            RunProgram("www.softsite.example/?p=" + Application.ProductName);
        }

        private void lblWebsiteValue_Click(object sender, EventArgs e)
        {
            RunProgram("http://repo.example/nightlight");
        }

        private void lblEmail_Click(object sender, EventArgs e)
        {
            RunProgram("mailto:support@mail.example");
        }

        private void lblWeibo_Click(object sender, EventArgs e)
        {
            RunProgram("http://weibo.com/example_user");
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees Esc before any child control
        /// does.
        /// </summary>
        private void frmAbout_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Shared by the form and every caption label; only the four blue link labels use their own
        /// handlers, so clicking them opens a link instead of closing.
        /// </summary>
        private void frmAbout_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; the labels are released by
            // base.Dispose through the Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout places captions at x 20 and values at x 110 in rows 24 px apart, inside a 360x256
        /// client area that SetWindowRegion later clips.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblApplicationName = new Label();
            this.lblDescription = new Label();
            this.lblWeibo = new Label();
            this.lblUpdateKey = new Label();
            this.lblEmail = new Label();
            this.lblWebsiteValue = new Label();
            this.lblPubDatevalue = new Label();
            this.lblVersionValue = new Label();
            this.lblContactKey = new Label();
            this.lblWebsiteKey = new Label();
            this.lblWeiboKey = new Label();
            this.lblPubDateKey = new Label();
            this.lblVersionKey = new Label();
            this.SuspendLayout();
            // 
            // lblApplicationName
            // 
            this.lblApplicationName.AutoSize = true;
            this.lblApplicationName.Font = new Font("Microsoft YaHei", 12F, FontStyle.Bold);
            this.lblApplicationName.Location = new Point(20, 16);
            this.lblApplicationName.Name = "lblApplicationName";
            this.lblApplicationName.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblVersionKey
            // 
            this.lblVersionKey.AutoSize = true;
            this.lblVersionKey.Location = new Point(20, 52);
            this.lblVersionKey.Name = "lblVersionKey";
            this.lblVersionKey.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblVersionValue
            // 
            this.lblVersionValue.AutoSize = true;
            this.lblVersionValue.Location = new Point(110, 52);
            this.lblVersionValue.Name = "lblVersionValue";
            this.lblVersionValue.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblPubDateKey
            // 
            this.lblPubDateKey.AutoSize = true;
            this.lblPubDateKey.Location = new Point(20, 76);
            this.lblPubDateKey.Name = "lblPubDateKey";
            this.lblPubDateKey.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblPubDatevalue
            // 
            this.lblPubDatevalue.AutoSize = true;
            this.lblPubDatevalue.Location = new Point(110, 76);
            this.lblPubDatevalue.Name = "lblPubDatevalue";
            this.lblPubDatevalue.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new Point(20, 100);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(320, 40);
            this.lblDescription.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblContactKey
            // 
            this.lblContactKey.AutoSize = true;
            this.lblContactKey.Location = new Point(20, 148);
            this.lblContactKey.Name = "lblContactKey";
            this.lblContactKey.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Cursor = Cursors.Hand;
            this.lblEmail.ForeColor = Color.Blue;
            this.lblEmail.Location = new Point(110, 148);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Text = "support@mail.example";
            this.lblEmail.Click += new EventHandler(this.lblEmail_Click);
            // 
            // lblWeiboKey
            // 
            this.lblWeiboKey.AutoSize = true;
            this.lblWeiboKey.Location = new Point(20, 172);
            this.lblWeiboKey.Name = "lblWeiboKey";
            this.lblWeiboKey.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblWeibo
            // 
            this.lblWeibo.AutoSize = true;
            this.lblWeibo.Cursor = Cursors.Hand;
            this.lblWeibo.ForeColor = Color.Blue;
            this.lblWeibo.Location = new Point(110, 172);
            this.lblWeibo.Name = "lblWeibo";
            this.lblWeibo.Text = "weibo.com/example_user";
            this.lblWeibo.Click += new EventHandler(this.lblWeibo_Click);
            // 
            // lblWebsiteKey
            // 
            this.lblWebsiteKey.AutoSize = true;
            this.lblWebsiteKey.Location = new Point(20, 196);
            this.lblWebsiteKey.Name = "lblWebsiteKey";
            this.lblWebsiteKey.Click += new EventHandler(this.frmAbout_Click);
            // 
            // lblWebsiteValue
            // 
            this.lblWebsiteValue.AutoSize = true;
            this.lblWebsiteValue.Cursor = Cursors.Hand;
            this.lblWebsiteValue.ForeColor = Color.Blue;
            this.lblWebsiteValue.Location = new Point(110, 196);
            this.lblWebsiteValue.Name = "lblWebsiteValue";
            this.lblWebsiteValue.Text = "repo.example/nightlight";
            this.lblWebsiteValue.Click += new EventHandler(this.lblWebsiteValue_Click);
            // 
            // lblUpdateKey
            // 
            this.lblUpdateKey.AutoSize = true;
            this.lblUpdateKey.Cursor = Cursors.Hand;
            this.lblUpdateKey.ForeColor = Color.Blue;
            this.lblUpdateKey.Location = new Point(20, 224);
            this.lblUpdateKey.Name = "lblUpdateKey";
            this.lblUpdateKey.Click += new EventHandler(this.lblUpdateKey_Click);
            // 
            // FrmAbout
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(360, 256);
            this.Controls.Add(this.lblApplicationName);
            this.Controls.Add(this.lblVersionKey);
            this.Controls.Add(this.lblVersionValue);
            this.Controls.Add(this.lblPubDateKey);
            this.Controls.Add(this.lblPubDatevalue);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblContactKey);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblWeiboKey);
            this.Controls.Add(this.lblWeibo);
            this.Controls.Add(this.lblWebsiteKey);
            this.Controls.Add(this.lblWebsiteValue);
            this.Controls.Add(this.lblUpdateKey);
            this.FormBorderStyle = FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Click += new EventHandler(this.frmAbout_Click);
            this.KeyUp += new KeyEventHandler(this.frmAbout_KeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
