/*
 * A custom-painted slider control that holds an integer ClickValue between 0 and
 * MaxNumberofClicks-1 and draws a thumb bitmap over a background bitmap. It lays out either
 * vertically, with value 0 at the bottom, or horizontally, with value 0 at the left. The value
 * maps to pixels through m_MaxPixels, the track length left after the thumb's size is taken off,
 * and through CalculatePercentage, whose m_Percentage result both painting and MouseUp use to
 * place the thumb. Keyboard steps and the reset handler change the value and raise the three
 * value-changed events, while setting ClickValue directly only repaints. The mouse-move handler
 * that is attached depends on SliderDirection, so it is swapped whenever the direction changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using RenreVio.UtilityClasses;
using KTAPIWrapper;

namespace RenreVio.Controls.Sliders
{
	public delegate void SliderValueChanged(int a_ClickValue);
	/// <summary>
	/// The argument order differs between these shapes: the value comes first in
	/// ChannelSliderValueChanged but last in ChannelIndexedSliderValueChanged.
	/// </summary>
	public delegate void ChannelSliderValueChanged(int a_ClickValue, int a_iChannelNumber);
	public delegate void ChannelIndexedSliderValueChanged(int a_iChannelNumber, int a_iIndexNumber, int a_ClickValue);

	public partial class CKT_Slider : System.Windows.Forms.Control
	{
		/// <summary>
		/// Initialise runs after the designer setup and adds the paint styles, the focus handlers
		/// and the mouse-move handler for the default up/down direction.
		/// </summary>
		public CKT_Slider ()
		{
			//This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
			Initialise ();
		}

		/// <summary>
		/// All three are raised together, in this order, by FireValueChangedEvent and
		/// ResetAll_Click, each carrying the current m_ClickValue.
		/// </summary>
		public event SliderValueChanged OnSliderValueChanged;
		public event ChannelSliderValueChanged OnChannelSliderValueChanged;
		public event ChannelIndexedSliderValueChanged OnChannelIndexedSliderValueChanged;		
		/// <summary>
		/// Detaches the focus and mouse-move handlers and disposes the bitmaps and menu the control
		/// holds; UnsubscribeFromMouseMove relies on m_SliderDirection still matching the handler
		/// that was attached.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Remove all event handlers
				this.GotFocus -= new System.EventHandler(this.CKT_Slider_GotLostFocus);
				this.LostFocus -= new System.EventHandler(this.CKT_Slider_GotLostFocus);
				UnsubscribeFromMouseMove();
				if (m_Background != null)
				{
					m_Background.Dispose ();
					m_Background = null;
				}
				if (m_ThumbImage != null)
				{
					m_ThumbImage.Dispose ();
					m_ThumbImage = null;
				}
				if (m_PopUpMenu != null)
				{
					m_PopUpMenu.MenuItems.Clear();
					m_PopUpMenu.Dispose();
					m_PopUpMenu = null;
				}
				if (m_miReset != null)
				{
					m_miReset.Dispose();
					m_miReset = null;
				}
				m_FreezePainting = null;
			}
			base.Dispose (disposing);
			GC.SuppressFinalize(this);
		}
		private void InitializeComponent()
		{
			this.m_PopUpMenu = new System.Windows.Forms.ContextMenu();
			this.Size = new System.Drawing.Size(52, 53);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CKT_Slider_MouseUp);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CKT_Slider_KeyDown);
			this.ChangeUICues += new System.Windows.Forms.UICuesEventHandler(this.CKT_Slider_ChangeUICues);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CKT_Slider_MouseDown);
		}

		/// <summary>
		/// Stored without a range check and only tested when the reset runs, so the default of 3 is
		/// ignored while MaxNumberofClicks is still 2.
		/// </summary>
		public int ResetClickValue	
		{  
			get {return m_ResetClickValue; }
			set
			{
				if (value != m_ResetClickValue)
				{
					this.m_ResetClickValue = value;
				}
			}
		}

		public Color FocusBoxColour
		{
			get { return m_FocusColour; }
			set
			{
				m_FocusColour = value;
				this.Invalidate();
			}
		}

		private void ResetAll_Click(object sender, System.EventArgs e)
		{
			// Accepts 0 through MaxNumberofClicks-1; out-of-range reset values are ignored and
			// nothing fires.
			if ((0 <= m_ResetClickValue) && (m_MaxNumberofClicks > m_ResetClickValue))
			{
				// Setting ClickValue repaints but raises nothing, so the events are fired here
				// explicitly once the value and thumb offset are updated.
				this.ClickValue = m_ResetClickValue;
				if (OnSliderValueChanged != null) OnSliderValueChanged(m_ClickValue);
				if (OnChannelSliderValueChanged != null) OnChannelSliderValueChanged(m_ClickValue,m_ChannelNumber);
				if (OnChannelIndexedSliderValueChanged != null) OnChannelIndexedSliderValueChanged(m_ChannelNumber,m_Index, m_ClickValue);
			}
		}

		public bool FreezePainting
		{
			set { this.m_FreezePainting.FreezePainting = value; }
		}

		/// <summary>
		/// The helper is created only if absent. UserPaint, AllPaintingInWmPaint and DoubleBuffer
		/// together send all drawing through OnPaint into a buffer, which the empty
		/// OnPaintBackground depends on.
		/// </summary>
		private void Initialise ()
		{
			if (m_FreezePainting == null)
			{
				m_FreezePainting = new CKT_FreezePaintingHelper (this);
			}
			this.SetStyle (ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.GotFocus += new System.EventHandler(this.CKT_Slider_GotLostFocus);
			this.LostFocus += new System.EventHandler(this.CKT_Slider_GotLostFocus);
			SubscribeToMouseMove();
		}

		public short ChannelNumber	
		{  
			get {return m_ChannelNumber; }
			set
			{
				this.m_ChannelNumber = value;
			}
		}

		public short IndexNumber
		{
			get {return m_Index; }
			set{ this.m_Index = value; }
		}

		/// <summary>
		/// The control takes ownership of the bitmap: any previous one is disposed, and this one is
		/// disposed on the next assignment or in Dispose. A null value clears the image but leaves
		/// the stored size and m_MaxPixels as they were.
		/// </summary>
		public Bitmap Background
		{  
			set
			{
				if (m_Background != null)
				{
					m_Background.Dispose();
					m_Background = null;
				}
				m_Background = value;
				if (m_Background != null)
				{
					this.m_BackgroundWidth = m_Background.Width;
					this.m_BackgroundHeight = m_Background.Height;
					RecalculateMaxPixels();
				}
			}
		}

		/// <summary>
		/// Same ownership rule as Background; the thumb's size decides how much of the track it
		/// covers.
		/// </summary>
		public Bitmap ThumbImage
		{  
			get {return m_ThumbImage; }
			set
			{
				if (m_ThumbImage != null)
				{
					m_ThumbImage.Dispose();
					this.m_ThumbImage = null;
				} 
				m_ThumbImage = value;
				if (m_ThumbImage != null)
				{
					this.m_thumbWidth = m_ThumbImage.Width ;
					this.m_thumbHeight = m_ThumbImage.Height;
					RecalculateMaxPixels();
				}
			}
		}

		/// <summary>
		/// Track length the thumb's top-left corner can travel; for example, a 200-pixel-high
		/// vertical slider with a 40-pixel thumb gives 160. It uses the control's size at the
		/// moment an image or direction is set. CalculatePercentage runs afterwards because
		/// m_Percentage scales with this value.
		/// </summary>
		private void RecalculateMaxPixels()
		{
			if (SLIDER_DIRECTION_ID.UPDOWN == m_SliderDirection)
			{
				m_MaxPixels = this.Height - m_thumbHeight;
			}
			else if (SLIDER_DIRECTION_ID.LEFTRIGHT == m_SliderDirection)
			{
				m_MaxPixels = this.Width - m_thumbWidth;
			}
			CalculatePercentage();
		}

		public void Set_Images (Bitmap TheBackgroundImage, Bitmap TheThumbImage)
		{
			this.Background = TheBackgroundImage;
			this.ThumbImage = TheThumbImage;
		}
		
		/// <summary>
		/// Values below 2 become 2, which keeps the divisor MaxNumberofClicks-1 in
		/// CalculatePercentage at least 1; that branch neither recalculates nor repaints, and
		/// ClickValue is not re-clamped to the new range.
		/// </summary>
		public int MaxNumberofClicks	
		{  
			get {return m_MaxNumberofClicks; }
			set
			{
				if (value >= 2)
				{
					m_MaxNumberofClicks = value;
					if (m_MaxNumberofClicks !=0)
					{
						CalculatePercentage ();
						
						// Invalidate followed by DoEvents repaints at once; the cursor is saved
						// and restored around the message pump so that processing pending messages
						// does not leave a different cursor in place.
						Cursor current = Cursor.Current;
						this.Invalidate ();
						Application.DoEvents ();
						Cursor.Current = current;
					}
				}
				else
				{
					m_MaxNumberofClicks = 2;
				}
			}
		}

		public SLIDER_DIRECTION_ID SliderDirection
		{  
			get {return m_SliderDirection; }
			// Unsubscribing has to happen while the old direction is still stored so that the
			// matching handler is removed; then the new handler is attached and the track length
			// recomputed for the new axis.
			set
			{
				UnsubscribeFromMouseMove();
				m_SliderDirection = value;
				SubscribeToMouseMove();
				RecalculateMaxPixels();
			}
		}
				
		public int ClickValue	
		{  
			get {return m_ClickValue; }
			// No clamping and no events: callers must keep the value within
			// 0..MaxNumberofClicks-1, and only the keyboard and reset paths raise the
			// value-changed events.
			set
			{
				if (value != m_ClickValue)
				{
					m_ClickValue = value;
					if (m_MaxNumberofClicks !=0)
					{
						CalculatePercentage ();
					}
					Cursor current = Cursor.Current;
					this.Invalidate ();
					Application.DoEvents ();
					Cursor.Current = current;
				}
			}
		}

		/// <summary>
		/// Zero and negative values are ignored, so the field stays at least 1.
		/// </summary>
		public int FudgeFactor	
		{  
			get {return m_fudgeFactor; }
			set
			{
				if (0 < value)
				{
					m_fudgeFactor = value;
				}
			}
		}

		public int LargestIncrement	
		{  
			get {return m_LargestIncrement; }
			set
			{
				m_LargestIncrement = value;
			}
		}

		private void UnsubscribeFromMouseMove()
		{
			if (SLIDER_DIRECTION_ID.UPDOWN == m_SliderDirection)
			{
				this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.CKT_Slider_MouseMoveUpDown);
			}
			else if (SLIDER_DIRECTION_ID.LEFTRIGHT == m_SliderDirection)
			{
				this.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.CKT_Slider_MouseMoveLeftRight);
			}
		}

		private void SubscribeToMouseMove()
		{
			if (SLIDER_DIRECTION_ID.UPDOWN == m_SliderDirection)
			{
				this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CKT_Slider_MouseMoveUpDown);
			}
			else if (SLIDER_DIRECTION_ID.LEFTRIGHT == m_SliderDirection)
			{
				this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CKT_Slider_MouseMoveLeftRight);
			}
		}

		/// <summary>
		/// Repaints when focus or keyboard cues change, so the dashed focus box is drawn or
		/// removed.
		/// </summary>
		private void CKT_Slider_ChangeUICues(object sender, System.Windows.Forms.UICuesEventArgs e)
		{
			if (e.ChangeFocus || e.ChangeKeyboard)
			{
				Cursor currentCursor = Cursor.Current;
				this.Invalidate();
				Application.DoEvents();
				Cursor.Current = currentCursor;
			}	
		}

		private void CKT_Slider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			//Left mouse button has been released.
			if (MouseButtons.Left == e.Button)
			{
				m_bMouseIsDown = false;
				Cursor.Current = Cursors.Default;

			
				// Rect supplies the origin for Cursor.Position, which is in screen coordinates, so
				// the thumb offsets below are added to Rect's left and top once GetWindowRect has
				// filled it from the window handle.
				RECT Rect;
				Rect.top = this.Top;
				Rect.bottom = this.Top + this.Height;
				Rect.left = this.Left;
				Rect.right = this.Left + this.Width;
				WinAPI.GetWindowRect (this.Handle, ref Rect);

				// Puts the cursor back on the centre of the thumb, where the slider's direction
				// draws it.
				Point OriginalPoint = new Point (this.ClientRectangle.Left + (this.ClientRectangle.Width - m_thumbWidth)/2 + Rect.left + m_thumbWidth/2, m_MaxPixels - m_Percentage + Rect.top + m_thumbHeight/2);
				// In the horizontal layout x follows the thumb and y is the vertical middle. For
				// example, with MaxPixels 100, Max 11, value 3 and a thumb 20 wide, x is Rect.left
				// + 30 + 10.
				if (SLIDER_DIRECTION_ID.LEFTRIGHT == m_SliderDirection)
					OriginalPoint = new Point (m_MaxPixels - m_Percentage + Rect.left + m_thumbWidth/2, Rect.top + this.ClientRectangle.Height/2);
				Cursor.Position = OriginalPoint;
			}
		}

		public int LargeIncrement	
		{  
			get {return m_LargeIncrement; }
			set
			{
				m_LargeIncrement = value;
			}
		}

		#region Member Variables
		private int m_MaxPixels = 0;
		private bool m_bMouseIsDown = false;
		/// <summary>
		/// Set to the end value whenever a key step has to be clamped.
		/// </summary>
		private int m_InitialValue = 0;
		/// <summary>
		/// Pixel offset from CalculatePercentage; the thumb is drawn at m_MaxPixels - m_Percentage
		/// along the slider's axis.
		/// </summary>
		private int m_Percentage = 0;
		private Point m_MouseDownStart = new Point (0,0);
		private int m_MaxNumberofClicks = 2;
		private int m_ClickValue = 0;
		private Bitmap m_Background = null;
		private Bitmap m_ThumbImage = null;
		private int m_fudgeFactor = 1;	//How many pixels the mouse has to move to change a value.
		private int m_LargeIncrement = 5;
		private int m_LargestIncrement = 10;
		private short m_ChannelNumber = 0;
		/// <summary>
		/// Defaults to -1 and is passed unchanged in the indexed event.
		/// </summary>
		private short m_Index = -1;
		protected int m_thumbWidth = 0;
		/// <summary>
		/// Default used until a thumb image supplies its real size.
		/// </summary>
		protected int m_thumbHeight = 52;
		protected int m_BackgroundWidth = 0;
		private ContextMenu m_PopUpMenu = null;
		private MenuItem m_miReset = null;
		private int m_ResetClickValue = 3;
		private CKT_FreezePaintingHelper m_FreezePainting = null;
		protected int m_BackgroundHeight = 0;
		SLIDER_DIRECTION_ID m_SliderDirection = SLIDER_DIRECTION_ID.UPDOWN;// UP and DOWn
		Color m_FocusColour = Color.OrangeRed;
		#endregion Member Variables

		private void FireValueChangedEvent()
		{
			if (null != OnSliderValueChanged) this.OnSliderValueChanged(m_ClickValue);
			if (null != OnChannelSliderValueChanged) this.OnChannelSliderValueChanged(m_ClickValue,m_ChannelNumber);
			if (null != OnChannelIndexedSliderValueChanged) this.OnChannelIndexedSliderValueChanged(m_ChannelNumber,m_Index, m_ClickValue);
		}
		private void CKT_Slider_GotLostFocus(object sender, System.EventArgs e)
		{
			Cursor currentCursor = Cursor.Current;
			this.Invalidate();
			Application.DoEvents();
			Cursor.Current = currentCursor;
		}
		/// <summary>
		/// Left empty so the background is never erased separately; OnPaint covers the whole area
		/// from its off-screen bitmap.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		//draws a vertical slider control, used up/down
		private void DrawVerticalSlider(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			try
			{
				// The frame is built in an off-screen bitmap first so it can be shown either as it
				// is or greyed through ControlPaint.DrawImageDisabled when the control is
				// disabled.
				using (Bitmap ReplicateBackground = new Bitmap(this.Width, this.Height, e.Graphics))
				{
					using (Graphics g = Graphics.FromImage(ReplicateBackground))
					{
							g.CompositingMode = CompositingMode.SourceOver;

						// At design time a fixed opaque colour fills the area instead of the
						// images.
						if (!this.DesignMode)
						{
							if (m_Background !=null)
							{
								g.DrawImageUnscaled(m_Background,new Point (0,0));	
							}
							else
							{
								using (SolidBrush ControlBackground = new SolidBrush (this.BackColor))
								{
									g.FillRectangle(ControlBackground,this.ClientRectangle);							
								}
							}
						}
						else
						{
							using (Brush TempBrush = new SolidBrush (Color.FromArgb (255,225,255,0)))
							{
								g.FillRectangle(TempBrush,this.ClientRectangle);
							}
						}

						if (this.ContainsFocus)
						{
							using (Pen FocusRectanglePen = new Pen (m_FocusColour))
							{
								FocusRectanglePen.DashStyle = DashStyle.Dash;
								g.DrawRectangle (FocusRectanglePen, 0, 0, this.Width - 2, this.Height - 1);
							}
						}

						if (m_ThumbImage !=null)
						{
							// The thumb is centred horizontally and placed at y = m_MaxPixels -
							// m_Percentage, so value 0 sits at the bottom. Example: MaxPixels 160,
							// Max 5 and value 1 give a Percentage of 40 and a y of 120.
							g.DrawImageUnscaled (m_ThumbImage, new Point(this.ClientRectangle.Left + (this.ClientRectangle.Width - m_thumbWidth)/2, m_MaxPixels - m_Percentage));
						}
						if (this.Enabled)
						{
							e.Graphics.DrawImageUnscaled(ReplicateBackground, 0, 0);
						}
						else
						{
							ControlPaint.DrawImageDisabled(e.Graphics, ReplicateBackground, 0, 0, Color.Black);
						}
					}
				}
				base.OnPaint(e);
			}
			catch(Exception TheEx)
			{
				// GDI+ failures are logged through CKT_ErrorObject instead of propagating from the
				// paint call, and that frame is skipped.
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, TheEx.Message, "GDI+ Error");
			}
		}
		//draws a horizontal slider control, used left/right
		private void DrawHorizontalSlider(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			try
			{
                using (Bitmap ReplicateBackground = new Bitmap(this.Width, this.Height, e.Graphics))
                {
                    using (Graphics g = Graphics.FromImage(ReplicateBackground))
                    {
                        g.CompositingMode = CompositingMode.SourceOver;
                        if (!this.DesignMode)
                        {
                            // Unlike the vertical path, nothing is filled when no background is
                            // set.
                            if (m_Background != null)
                            {
                                g.DrawImageUnscaled(m_Background, new Point(0, 0));
                            }
                        }
                        else
                        {
                            using (Brush TempBrush = new SolidBrush(Color.FromArgb(255, 225, 255, 0)))
                            {
                                g.FillRectangle(TempBrush, this.ClientRectangle);
                            }
                        }

                        if (this.ContainsFocus)
                        {
                            using (Pen FocusRectanglePen = new Pen(m_FocusColour))
                            {
                                FocusRectanglePen.DashStyle = DashStyle.Dash;
                                g.DrawRectangle(FocusRectanglePen, 0, 0, this.Width - 1, this.Height - 2);
                            }
                        }

                        if (m_ThumbImage != null)
                        {
                            // CalculatePercentage has already reversed m_Percentage for this
                            // direction, so x = m_MaxPixels - m_Percentage puts value 0 at the
                            // left; the thumb is centred vertically.
                            g.DrawImageUnscaled(m_ThumbImage, new Point(m_MaxPixels - m_Percentage, this.ClientRectangle.Left + (this.ClientRectangle.Height - m_thumbHeight) / 2));
                        }
                        if (this.Enabled)
                        {
                            e.Graphics.DrawImageUnscaled(ReplicateBackground, 0, 0);
                        }
                        else
                        {
                            ControlPaint.DrawImageDisabled(e.Graphics, ReplicateBackground, 0, 0, Color.Black);
                        }
                    }
                }

                base.OnPaint(e);
			}

			catch(Exception TheEx)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, TheEx.Message, "GDI+ Error");
			}
		}
		/// <summary>
		/// Directions other than UPDOWN and LEFTRIGHT draw nothing.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (SLIDER_DIRECTION_ID.UPDOWN == m_SliderDirection)
			{
				DrawVerticalSlider(e);
			}
			else if (SLIDER_DIRECTION_ID.LEFTRIGHT == m_SliderDirection)
			{
				DrawHorizontalSlider(e);
			}
		}
		//Override IsInputKey to allow the slider to update itself without loss of focus.
		protected override bool IsInputKey(Keys key)
		{
			switch(key)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey (key);
			}
		}

		private void CKT_Slider_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			bool bNeedPaint = true;
			// Matching on KeyData means a key pressed with Shift, Ctrl or Alt falls to default and
			// is ignored. Each case clamps to 0..MaxNumberofClicks-1; for example, with Max 11 and
			// value 8, Up with LargeIncrement 5 gives 13, which is clamped to 10.
			switch(e.KeyData)
			{
				case Keys.Left:
					m_ClickValue--;
					if (0 > m_ClickValue)
					{
						m_ClickValue = 0;
						m_InitialValue = 0;
					}
					CalculatePercentage();
					break;
				case Keys.Right:
					m_ClickValue++;
					if (m_MaxNumberofClicks <= m_ClickValue)
					{
						m_ClickValue = m_MaxNumberofClicks - 1;
						m_InitialValue = m_MaxNumberofClicks -1;
					}
					CalculatePercentage();
					break;
				case Keys.Up:
					m_ClickValue+=m_LargeIncrement;
					if (m_MaxNumberofClicks <= m_ClickValue)
					{
						m_ClickValue = m_MaxNumberofClicks -1;
						m_InitialValue = m_MaxNumberofClicks -1;
					}
					CalculatePercentage();
					break;
				case Keys.Down:
					m_ClickValue-=m_LargeIncrement;
					if (0 > m_ClickValue)
					{
						m_ClickValue = 0;
						m_InitialValue = 0;
					}
					CalculatePercentage();
					break;

				case Keys.PageUp:
					m_ClickValue+=m_LargestIncrement;
					if (m_MaxNumberofClicks <=m_ClickValue)
					{
						m_ClickValue = m_MaxNumberofClicks -1;
						m_InitialValue = m_MaxNumberofClicks -1;
					}
					CalculatePercentage();
					break;
				case Keys.PageDown:
					m_ClickValue-=m_LargestIncrement;
					if (0 > m_ClickValue)
					{
						m_ClickValue = 0;
						m_InitialValue = 0;
					}
					CalculatePercentage();
					break;
				case Keys.Home:
					m_ClickValue = 0;
					CalculatePercentage();
					break;
				case Keys.End:
					m_ClickValue = m_MaxNumberofClicks -1;
					CalculatePercentage();
					break;

				default:
					bNeedPaint = false;
					break;
			}
			// Every handled key raises the events and repaints, even when clamping left the value
			// unchanged, such as Left pressed at 0.
			if (bNeedPaint)
			{
				FireValueChangedEvent();
				Cursor current = Cursor.Current;
				this.Invalidate();
				Application.DoEvents();
				Cursor.Current = current;			
			}
		}

		/// <summary>
		/// Maps ClickValue to a pixel offset of value/(Max-1) times m_MaxPixels, truncated. The
		/// vertical layout stores that offset directly, and the horizontal one stores its
		/// complement, so both paint paths can use m_MaxPixels - m_Percentage. Example: Max 11,
		/// MaxPixels 100 and value 3 give 30 vertically and 70 horizontally.
		/// </summary>
		private void CalculatePercentage ()
		{
			if (SLIDER_DIRECTION_ID.UPDOWN == m_SliderDirection)
			{
				m_Percentage = (int)((m_ClickValue / (float)(m_MaxNumberofClicks-1))* m_MaxPixels);
			}
			else if (SLIDER_DIRECTION_ID.LEFTRIGHT == m_SliderDirection)
			{
				m_Percentage = m_MaxPixels - (int)((m_ClickValue/ (float)(m_MaxNumberofClicks-1))* m_MaxPixels);
			}
		}

	}
	
}
