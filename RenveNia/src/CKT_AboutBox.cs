// CKT_AboutBox.cs

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using RenreVio;

namespace RenveNia
{
    /// <summary>
    /// Summary description for CKT_AboutBox.
    /// </summary>
    /// <remarks>About box that is brought up when the help-about 
    /// or splash-screen is activated.
    /// </remarks>
    public class CKT_AboutBox : System.Windows.Forms.Form
    {
        /// <summary>
        /// Application shell supplied through the Application property; it must be set before the
        /// form loads, because the Load handler reads its directory, name, add-in lists and comms
        /// manager without a null check.
        /// </summary>
        private RenreVio.IKT_Application m_appTheApp;

        // Handles to the windows controls on the form.
        private Button btOK;
        private Label lblExecutable;
        private Label lblKINorbevia;
        private Label lblInstalledComponents;
        /// <summary>
        /// Filled by LoadFileInfoBox with three rows per component version entry.
        /// </summary>
        private ListBox lbInstalledComponents;
        private LinkLabel linklblLornelixIxtenex;
        private LinkLabel linkLblNorbevia;
        private Label lblContact;
        private PictureBox piccyBox;
        private ToolTip m_ToolTips;
        private System.ComponentModel.IContainer components;

        #region constructors
        public CKT_AboutBox()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //Stop background drawing - smooth transitions.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // With this style set, the form skips background erasing and does all of its painting
            // in the paint message, which works with the double-buffer styles to avoid flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

        }
        #endregion //constructors

        #region destructors
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed members are released only when Dispose is called explicitly; a finalizer
            // call with disposing false goes straight to the base class.
            if (disposing)
            {
                if (null != m_appTheApp) m_appTheApp = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }
        #endregion //destructor
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CKT_AboutBox));
            this.btOK = new System.Windows.Forms.Button();
            this.lblExecutable = new System.Windows.Forms.Label();
            this.lblKINorbevia = new System.Windows.Forms.Label();
            this.lbInstalledComponents = new System.Windows.Forms.ListBox();
            this.lblInstalledComponents = new System.Windows.Forms.Label();
            this.linklblLornelixIxtenex = new System.Windows.Forms.LinkLabel();
            this.linkLblNorbevia = new System.Windows.Forms.LinkLabel();
            this.lblContact = new System.Windows.Forms.Label();
            this.piccyBox = new System.Windows.Forms.PictureBox();
            this.m_ToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.ForeColor = System.Drawing.Color.Black;
            this.btOK.Location = new System.Drawing.Point(560, 408);
            this.btOK.Name = "btOK";
            this.btOK.TabIndex = 0;
            this.btOK.Text = "OK";
            this.m_ToolTips.SetToolTip(this.btOK, "Exit this screen.");
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // lblExecutable
            // 
            this.lblExecutable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblExecutable.ForeColor = System.Drawing.Color.Black;
            this.lblExecutable.Location = new System.Drawing.Point(112, 8);
            this.lblExecutable.Name = "lblExecutable";
            this.lblExecutable.Size = new System.Drawing.Size(520, 40);
            this.lblExecutable.TabIndex = 1;
            // 
            // lblKINorbevia
            // 
            this.lblKINorbevia.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblKINorbevia.ForeColor = System.Drawing.Color.Black;
            this.lblKINorbevia.Location = new System.Drawing.Point(112, 56);
            this.lblKINorbevia.Name = "lblKINorbevia";
            this.lblKINorbevia.Size = new System.Drawing.Size(520, 40);
            this.lblKINorbevia.TabIndex = 2;
            // 
            // lbInstalledComponents
            // 
            this.lbInstalledComponents.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lbInstalledComponents.ItemHeight = 16;
            this.lbInstalledComponents.Location = new System.Drawing.Point(112, 128);
            this.lbInstalledComponents.Name = "lbInstalledComponents";
            this.lbInstalledComponents.Size = new System.Drawing.Size(520, 244);
            this.lbInstalledComponents.TabIndex = 3;
            this.m_ToolTips.SetToolTip(this.lbInstalledComponents, "Lists the installed Add-Ins on your system.");
            // 
            // lblInstalledComponents
            // 
            this.lblInstalledComponents.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblInstalledComponents.ForeColor = System.Drawing.Color.Black;
            this.lblInstalledComponents.Location = new System.Drawing.Point(112, 104);
            this.lblInstalledComponents.Name = "lblInstalledComponents";
            this.lblInstalledComponents.Size = new System.Drawing.Size(368, 23);
            this.lblInstalledComponents.TabIndex = 4;
            this.lblInstalledComponents.Text = "Installed Components:";
            // 
            // linklblLornelixIxtenex
            // 
            this.linklblLornelixIxtenex.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linklblLornelixIxtenex.Location = new System.Drawing.Point(176, 408);
            this.linklblLornelixIxtenex.Name = "linklblLornelixIxtenex";
            this.linklblLornelixIxtenex.Size = new System.Drawing.Size(240, 23);
            this.linklblLornelixIxtenex.TabIndex = 5;
            this.linklblLornelixIxtenex.TabStop = true;
            this.linklblLornelixIxtenex.Text = "http://www.audio-maker.example";
            this.m_ToolTips.SetToolTip(this.linklblLornelixIxtenex, "Click on this link to go to the Lornelix Ixtenex Website.");
            this.linklblLornelixIxtenex.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linklblLornelixIxtenex_LinkClicked);
            // 
            // linkLblNorbevia
            // 
            this.linkLblNorbevia.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.linkLblNorbevia.Location = new System.Drawing.Point(176, 384);
            this.linkLblNorbevia.Name = "linkLblNorbevia";
            this.linkLblNorbevia.Size = new System.Drawing.Size(264, 23);
            this.linkLblNorbevia.TabIndex = 6;
            this.linkLblNorbevia.TabStop = true;
            this.linkLblNorbevia.Text = "http://www.console-maker.example";
            this.m_ToolTips.SetToolTip(this.linkLblNorbevia, "Click on this link to go to the Norbevia Consoles Website.");
            this.linkLblNorbevia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblNorbevia_LinkClicked);
            // 
            // lblContact
            // 
            this.lblContact.Location = new System.Drawing.Point(96, 384);
            this.lblContact.Name = "lblContact";
            this.lblContact.Size = new System.Drawing.Size(72, 23);
            this.lblContact.TabIndex = 7;
            this.lblContact.Text = "Contact:";
            this.lblContact.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // piccyBox
            // 
            this.piccyBox.Location = new System.Drawing.Point(8, 8);
            this.piccyBox.Name = "piccyBox";
            this.piccyBox.Size = new System.Drawing.Size(88, 424);
            this.piccyBox.TabIndex = 8;
            this.piccyBox.TabStop = false;
            // 
            // CKT_AboutBox
            // 
            this.AcceptButton = this.btOK;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(642, 439);
            this.Controls.Add(this.piccyBox);
            this.Controls.Add(this.lblContact);
            this.Controls.Add(this.linkLblNorbevia);
            this.Controls.Add(this.linklblLornelixIxtenex);
            this.Controls.Add(this.lblInstalledComponents);
            this.Controls.Add(this.lbInstalledComponents);
            this.Controls.Add(this.lblKINorbevia);
            this.Controls.Add(this.lblExecutable);
            this.Controls.Add(this.btOK);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CKT_AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Box";
            this.Load += new System.EventHandler(this.CKT_AboutBox_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region control event handlers
        /// <summary>
        /// Called when OK button clicked.  Closes the dialog. 
        /// </summary>
        /// <param name="sender">Methodology required by event handlers.</param>
        /// <param name="e">Methodology required by event handlers.</param>
        private void btOK_Click(object sender, EventArgs e)
        {
            // AcceptButton is this button, so pressing Enter also reaches this handler and closes
            // the dialog.
            Close();
        }//btOK_Click

        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets the instance of IKT_Applications;
        /// </summary>
        public IKT_Application Application
        {
            // Plain storage with no side effects; changing the value after the form has loaded
            // does not refresh the text already shown.
            get
            {
                return m_appTheApp;
            }
            set
            {
                m_appTheApp = value;
            }
        }

        #endregion //Properties

        #region Form Control Handlers
        /// <summary>
        ///  Called when the form's load event occurs. The version 
        ///  information is displayed.
        /// </summary>
        /// <param name="sender">Methodology required by event handlers.</param>
        /// <param name="e">Methodology required by event handlers.</param>
        private void CKT_AboutBox_Load(object sender, System.EventArgs e)
        {
            //Construct the  path and file name for Norbevia
            StringBuilder sb = new StringBuilder(m_appTheApp.ApplicationDirectory);
            // No separator is inserted here, so the path resolves only when ApplicationDirectory
            // already ends with one.
            sb.Append(m_appTheApp.ApplicationName);
            sb.Append(".exe");

            //Get the version information.
            FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(sb.ToString());

            // Create a sensible application voice to display in the about box.
            StringBuilder sbFullFileInfo = new StringBuilder(myFileVersionInfo.InternalName);
            sbFullFileInfo.Append("     Version number:");
            sbFullFileInfo.Append(myFileVersionInfo.FileVersion);
            sbFullFileInfo.Append('\n');
            sbFullFileInfo.Append(myFileVersionInfo.LegalCopyright);

            //Display the application voice.
            lblExecutable.Text = sbFullFileInfo.ToString();

            //Create a neat title for this dialog.
            StringBuilder sbABoutBoxTitle = new StringBuilder("About ");
            sbABoutBoxTitle.Append("Elgar ");
            // If reading a version part throws, the title keeps whatever was appended before the
            // failure, and the finally block still assigns it.
            try
            {
                //Construct the version number.
                sbABoutBoxTitle.Append("Version: ");
                sbABoutBoxTitle.Append((myFileVersionInfo.FileMajorPart.ToString()));
                sbABoutBoxTitle.Append(".");
                // Minor parts below 10 get a leading zero, so major 2 and minor 5 give "2.05",
                // while minor 12 gives "2.12". The full title then reads "About Elgar Version:
                // 2.05 ".
                if (10 > myFileVersionInfo.FileMinorPart)
                {
                    sbABoutBoxTitle.Append("0");
                }
                sbABoutBoxTitle.Append(myFileVersionInfo.FileMinorPart.ToString());
                sbABoutBoxTitle.Append(" ");
            }
            catch (System.Exception)
            {
                //An invalid version number is ignored.
            }
            finally
            {
                //Regardless of disaster with the version no. set the Title.
                this.Text = sbABoutBoxTitle.ToString();
            }

            //Construct the  path and file name for the RenreVio icompliant Dll.
            StringBuilder sbKITS = new StringBuilder(m_appTheApp.ApplicationDirectory);
            // RenreVio.dll is looked up in the same directory as the executable, using the same
            // separator assumption as the executable path.
            sbKITS.Append("RenreVio.dll");

            //Get the Version information for the KIT blah.
            FileVersionInfo myColutionX = FileVersionInfo.GetVersionInfo(sbKITS.ToString());

            //Create a string to equip this dialog.
            StringBuilder sbColutionX = new StringBuilder(myColutionX.InternalName);
            sbColutionX.Append("     Version number:");
            sbColutionX.Append(myColutionX.FileVersion);
            sbColutionX.Append('\n');
            sbColutionX.Append(myColutionX.LegalCopyright);
            lblKINorbevia.Text = sbColutionX.ToString();

            // Display the Add-Ins.
            LoadFileInfoBox(m_appTheApp.InstalledFileVersionInfos);
            // The shell's add-in entries are listed first, then the comms manager's entries, in a
            // single list box.
            LoadFileInfoBox(m_appTheApp.CommsManager.InstalledFileVersionInfos);

            //Map the background image to the bitmap from Norbevia resource.
            Stream	stmTitleImage = Assembly.GetExecutingAssembly().GetManifestResourceStream("RenveNia.images.RenreVioStrip.png");
            // Any earlier background image is disposed before it is replaced, so a repeated load
            // does not hold two images.
            if(null != piccyBox.BackgroundImage ) 
            {
                piccyBox.BackgroundImage.Dispose();
                piccyBox.BackgroundImage = null;
            }
            // Image.FromStream needs its stream to stay open for the image's lifetime. Copying
            // into a new Bitmap frees the picture box from that stream, so both the stream-backed
            // image and the stream can be released here.
            using (Image imgTitle = Image.FromStream(stmTitleImage))
            {
                piccyBox.BackgroundImage = new Bitmap(imgTitle);
            }
            stmTitleImage.Close();
            stmTitleImage = null; //remove the reference to the stream as it takes a lot of memory to keep it open.
        }//CKT_AboutBox_Load
        #endregion /* Form Control Handlers */

        #region utility methods
        /// <summary>
        /// Internal procedure to load the Add-Ins into the list box.
        /// </summary>
        private void LoadFileInfoBox(ArrayList arrAddIns)
        {
            // A null list adds nothing. An empty list also adds no rows.
            if(null != arrAddIns) 
            {
                string strSeperator = " ";
                foreach (FileVersionInfo fviFileInfo in arrAddIns)
                {
                    StringBuilder sbFileInfo = new StringBuilder(fviFileInfo.InternalName);
                    sbFileInfo.Append("     Version number: ");
                    sbFileInfo.Append(fviFileInfo.FileVersion);

                    StringBuilder sbLegal = new StringBuilder(fviFileInfo.LegalCopyright);

                    //Display this value in the text box.
                    lbInstalledComponents.Items.Add(sbFileInfo.ToString());
                    lbInstalledComponents.Items.Add(sbLegal.ToString());
                    // The spacer row keeps one component's rows visually apart from the next
                    // component's rows.
                    lbInstalledComponents.Items.Add(strSeperator);
                }
            }
        }//LoadFileInfoBox
        #endregion //utility methods

        private void linkLblNorbevia_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // LinkVisited is set before opening, so the link shows its visited colour even if
            // starting the process fails.
            linkLblNorbevia.LinkVisited = true;
            // The label's own text is passed to Process.Start, so the address shown is the one
            // that is opened through the shell's default handler.
            Process.Start(linkLblNorbevia.Text);
        }

        private void linklblLornelixIxtenex_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            linklblLornelixIxtenex.LinkVisited = true;
            // This handler works the same way as the other link handler, but uses this label's
            // text.
            Process.Start(linklblLornelixIxtenex.Text);
        }
    }//class CKT_AboutBox

}//namespace RenveNia
