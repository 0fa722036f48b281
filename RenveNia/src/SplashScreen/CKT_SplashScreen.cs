using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Threading;

namespace RenveNia.SplashScreen
{
	/// <summary>
	/// Form to display the splash screen.
	/// The form updates itself blindly: it is not relient on the main form to progress its updates.
	/// Because the form needs to be threaded, it must not directly update the GUI of the main form
	/// It can invoke the main form to do so, but doing so necessitates that the main form not be frozen
	/// when it waits
	/// </summary>
	public class CKT_SplashScreen : System.Windows.Forms.Form
	{
		public delegate void UpdateTextDelegate(string newString);
		public delegate void StopProcessingDelegate();
		public UpdateTextDelegate m_UpdateTextDelegate;
		public StopProcessingDelegate m_StopProcessingDelegate;
		/// <summary>
		/// Fade-in tick length in milliseconds; with a step of 0.05 the form reaches full opacity
		/// in about 20 ticks, roughly one second.
		/// </summary>
		private const int TIMER_INTERVAL = 50;
		private double m_dblOpacityIncrement = 0.05;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblUpdate;
		private System.Windows.Forms.Timer m_timer1;
		private System.Windows.Forms.Label lblDots;
		/// <summary>
		/// Counts dots shown since the last clear; it never exceeds 6 because it is reset at that
		/// point.
		/// </summary>
		private short m_Counter = 0;
		private System.Windows.Forms.Timer m_Timer2;
		private ManualResetEvent m_EventStop;
		private ManualResetEvent m_EventStopped;
		private CKT_Application m_frmParent;

		/// <summary>
		/// Constructor
		/// </summary>
		public CKT_SplashScreen(ManualResetEvent eventStop, ManualResetEvent eventStopped, CKT_Application frmParent)
		{
			try
			{
				m_UpdateTextDelegate = new UpdateTextDelegate(UpdateText);
				m_StopProcessingDelegate = new StopProcessingDelegate(StopProcessing);

				m_EventStop = eventStop;
				m_EventStopped = eventStopped;
				m_frmParent = frmParent;

				InitializeComponent();
				// The resource stream is null if the name does not match, and the catch below then
				// leaves the form without a background.
				System.IO.Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RenveNia.images.splash.png");
				using ( System.Drawing.Image loaded = System.Drawing.Image.FromStream(imageStream))
				using ( Bitmap bmp = new Bitmap(loaded))
				{
					// Forcing 96 DPI keeps the image drawn at its pixel size so it lines up with
					// the fixed label positions, which AutoScale false also relies on.
					bmp.SetResolution(96.0F, 96.0F);
					// A clone is kept because the using block disposes the bitmap it was copied
					// from.
					this.BackgroundImage = (Bitmap)bmp.Clone();
				}
				imageStream.Close();
				imageStream = null;
			}
			catch (Exception)
			{
				//
				// ignore errors here
				//
			}
		}

		/// <summary>
		/// Stop the splash screen performing processing
		/// </summary>
		public void StopProcessing()
		{
			try
			{
				//
				// stop the form's own updating
				//
				m_timer1.Stop();
				//
				// invoke the main form,
				//
				this.m_frmParent.BeginInvoke(this.m_frmParent.m_SplashThreadFinished);
			}
			catch (Exception)
			{
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Timers are stopped before disposal so that no tick fires against a half-disposed
			// form.
			if( disposing )
			{
				if (m_timer1 != null)
				{
					m_timer1.Stop();
					m_timer1.Dispose();
					m_timer1 = null;
				}
				if (m_Timer2 != null)
				{
					m_Timer2.Stop();
					m_Timer2.Dispose();
					m_Timer2 = null;
				}
				if (this.BackgroundImage != null)
				{
					this.BackgroundImage.Dispose();
					this.BackgroundImage = null;
				}
				m_UpdateTextDelegate = null;
				m_StopProcessingDelegate = null;
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblUpdate = new System.Windows.Forms.Label();
			this.m_timer1 = new System.Windows.Forms.Timer(this.components);
			this.lblDots = new System.Windows.Forms.Label();
			this.m_Timer2 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblUpdate
			// 
			this.lblUpdate.BackColor = System.Drawing.Color.Transparent;
			this.lblUpdate.ForeColor = System.Drawing.Color.White;
			this.lblUpdate.Location = new System.Drawing.Point(2, 208);
			this.lblUpdate.Name = "lblUpdate";
			this.lblUpdate.Size = new System.Drawing.Size(174, 72);
			this.lblUpdate.TabIndex = 0;
			this.lblUpdate.Text = "Initialising";
			this.lblUpdate.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// m_timer1
			// 
			this.m_timer1.Tick += new System.EventHandler(this.m_timer1_Tick);
			// 
			// lblDots
			// 
			this.lblDots.BackColor = System.Drawing.Color.Transparent;
			this.lblDots.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.lblDots.ForeColor = System.Drawing.Color.White;
			this.lblDots.Location = new System.Drawing.Point(176, 248);
			this.lblDots.Name = "lblDots";
			this.lblDots.Size = new System.Drawing.Size(72, 24);
			this.lblDots.TabIndex = 1;
			this.lblDots.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_Timer2
			// 
			this.m_Timer2.Interval = 500;
			this.m_Timer2.Tick += new System.EventHandler(this.m_Timer2_Tick);
			// 
			// CKT_SplashScreen
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(450, 280);
			this.Controls.Add(this.lblDots);
			this.Controls.Add(this.lblUpdate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CKT_SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CKT_SplashScreen";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CKT_SplashScreen_Closing);
			this.Load += new System.EventHandler(this.CKT_SplashScreen_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Update the text.  Called from the main form when it wants to
		/// update the splash screen
		/// </summary>
		/// <param name="NewText">The new description to display</param>
		public void UpdateText(String NewText)
		{
			try
			{
				lblUpdate.Text = NewText;
			}
			catch (Exception)
			{
			}
		}

		private void m_timer1_Tick(object sender, System.EventArgs e)
		{
			try
			{
				//
				// fade in
				//
				if ((m_dblOpacityIncrement > 0) && (this.Opacity < 1))
				{
					this.Opacity += m_dblOpacityIncrement;
				}
			}
			catch (Exception)
			{
			}
		}

		private void CKT_SplashScreen_Load(object sender, System.EventArgs e)
		{
			try
			{
				//
				// ensure the screen is visible while updating
				//
				BringToFront();
				//
				// fade in
				//
				this.Opacity = 0;
				m_timer1.Interval = TIMER_INTERVAL;
				m_timer1.Start();
				m_Timer2.Start();
				BringToFront();
			}
			catch (Exception)
			{
			}
		}

		private void CKT_SplashScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				try
				{
					m_timer1.Stop();
					m_Timer2.Stop();
				}
				catch {}
			}
			finally
			{
				// The main form is notified from finally so that it still hears about the close
				// even if stopping the timers throws.
				this.m_frmParent.BeginInvoke(this.m_frmParent.m_SplashThreadFinished);
			}
		}

		private void m_Timer2_Tick(object sender, System.EventArgs e)
		{
			try
			{
				//check to see if the main form wants this thread to finish
				bool bRunning = true;
				// A zero timeout polls the stop event without blocking this form's message loop.
				if (m_EventStop.WaitOne(0, true))
				{
					if (m_timer1 != null)
					{
						m_timer1.Stop();
					}
					if (m_Timer2 != null)
					{
						m_Timer2.Stop();
					}
					//
					// inform the main thread process that we wish to finish
					//
					if (m_EventStopped != null)
					{
						// Setting the stopped event tells the waiting main thread that both timers
						// have been halted.
						m_EventStopped.Set();
					}
					bRunning = false;
				}
				//
				// otherwise continue updating
				//
				if (bRunning)
				{
					//
					// just silly stuff to show the thread is still running
					//
					lblDots.Text = lblDots.Text + ".";
					//
					// every so often, clear it
					//
					m_Counter += 1;
					// After six dots have been added the text is cleared and counting starts
					// again.
					if (m_Counter > 5)
					{
						m_Counter = 0;
						lblDots.Text = "";
					}
				}
			}
			catch (Exception)
			{
			}
		}

	}
}
