using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RenreVio.UtilityClasses;

namespace RenreVio.Controls.Rotaries
{
	/// <summary>
	/// This object is our implementation of a rotary pot which the user can control either using
    /// the keyboard or just by dragging the mouse.
	/// </summary>
	public partial class CKT_RotaryPot : Control
	{
        #region member OnValueChanged Events
		#region private void ResetAll_Click(object sender, System.EventArgs e)
		/// <summary>
		/// This event fires when the user clicks the 'reset' item which was added in the right-click menu
		/// </summary>
        private void ResetAll_Click(object sender, System.EventArgs e)
        {
            #region if ( (0 <= m_ResetClickValue)&&(m_MaxNumberofClicks > m_ResetClickValue) )
            // The reset only acts when the stored reset value lies in 0 to MaxNumberofClicks-1,
            // so an out-of-range reset value makes the menu item do nothing: no value
            // change and no events.
            if ( (0 <= m_ResetClickValue)&&(m_MaxNumberofClicks > m_ResetClickValue) )
            {
                // The amount is worked out before the value is overwritten, and is the reset value
                // minus the old value, signed as the keys' amounts are. For example, at 7 with a
                // reset value of 3 the amount events receive -4.
                int clicks      = m_ResetClickValue - this.ClickValue;
                // Going through the property clamps the value, recomputes the image frame and
                // repaints, but raises no events. That is why the four events are raised by hand
                // below.
                this.ClickValue = m_ResetClickValue;
                // Events run in a fixed order: plain value, indexed value, plain amount, indexed
                // amount. Each is raised only if something is subscribed.
                if (OnPotValueChanged  != null) OnPotValueChanged (m_ClickValue);
                if (OnIndexedPotValueChanged != null) OnIndexedPotValueChanged(m_PotIndex, m_ClickValue);
                if (OnPotValueChangedAmount != null) OnPotValueChangedAmount (clicks);
                if (OnIndexedPotValueChangedAmount != null) OnIndexedPotValueChangedAmount (m_PotIndex, clicks);
            }
            #endregion // if ( (0 <= m_ResetClickValue)&&(m_MaxNumberofClicks > m_ResetClickValue) )
        }
		#endregion // private void ResetAll_Click(object sender, System.EventArgs e)
        public event PotValueChanged            OnPotValueChanged;
        public event IndexedPotValueChanged     OnIndexedPotValueChanged;
        public event PotValueChangedAmount      OnPotValueChangedAmount;
        public event IndexedPotValueChangedAmount OnIndexedPotValueChangedAmount;
        public event GotPotFocus                OnGotPotFocus;
        #endregion // member OnValueChanged Events
        #region constants
        /// <summary>
        /// Used as pi for angle maths.
        /// </summary>
        private const double PI = 3.14159265358979;
        #endregion // constants
        #region private member variables
        private CKT_FreezePaintingHelper    m_FreezePainting    = null;
        private ROTARYPOT_ROTATION_ID       m_KnobDirection     = ROTARYPOT_ROTATION_ID.NONE;
        private int     m_MaxAngle;
        private bool    m_bMouseIsDown;
        private int     m_InitialValue;
        private int     m_Angle;
        private Point   m_MouseDownStart       = new System.Drawing.Point(0,0);
        private Point   m_ActualMouseDownStart = new System.Drawing.Point(0, 0);
        private int     m_MaxNumberofClicks;
        private int     m_ClickValue;
        private Bitmap  m_Background            = null;
        private int     m_fudgeFactor;
        private int     m_PotIndex;
        private int     m_LargeIncrement; // different to largest increment because this is the Up/Down increment not PAGE UP/DOWN
        private int     m_LargestIncrement;
        private Point   m_pKnob = new Point(0,0);
        private ContextMenu m_PopUpMenu   = null;
        private MenuItem    m_miReset     = null;
        private Image[]     m_ImagesList  = null;
        private int         m_ResetClickValue;
        private Color       m_FocusColour = System.Drawing.Color.Blue;
        private int         m_LastClickValue;
        private bool        m_bAllowKeysToBeUsed;
        private bool        m_bAcceleratedVersion;
        private bool        m_bResettable;
        #endregion // private member variables
        #region dispose of unmanaged resources or unmanaged resources
        /// <summary>
		/// Clean up the resources used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
            {
                // The focus handlers are unhooked first so no repaint reaches the control while
                // its bitmaps are being released.
                base.GotFocus  -= new EventHandler(CKT_RotaryPot_GotLostFocus);
                base.LostFocus -= new EventHandler(CKT_RotaryPot_GotLostFocus);
                #region Dispose of resources
                #region m_Background
                if (null != m_Background)
                {
                    // The control owns the background bitmap and disposes it here. The same
                    // disposal happens in the Background setter when the bitmap is replaced.
                    m_Background.Dispose();
                    m_Background = null;
                }
                #endregion // m_Background
                #region m_PopUpMenu
                if (m_PopUpMenu != null)
                {
                    // The menu items are cleared before the menu is disposed, so the reset item is
                    // disposed separately below.
                    m_PopUpMenu.MenuItems.Clear();
                    m_PopUpMenu.Dispose();
                    m_PopUpMenu = null;
                }
                #endregion // m_PopUpMenu
                #region m_miReset
                if (null != m_miReset)
                {
                    m_miReset.Dispose();
                    m_miReset = null;
                }
                #endregion // m_miReset
                #region m_ImagesList
                if (m_ImagesList != null)
                {
                    // The images are only dropped and not disposed, so whoever supplied them keeps
                    // responsibility for them.
                    m_ImagesList = null;
                }
                #endregion // m_ImagesList
                #endregion // Dispose of resources
                this.m_FreezePainting = null;
            }
            // Let base clean up as well
            base.Dispose( disposing );

            GC.SuppressFinalize(this);
		}
        #endregion // dispose of unmanaged resources or unmanaged resources
		#region InitializeComponent
        /// <summary>
		/// This includes the construction of the popupmenu for the Right mouse click
        /// Also, we set the default width and height to a value of (52,53)
		/// </summary>
        private void InitializeComponent()
        {
            #region Pop up menu
            m_PopUpMenu = new ContextMenu();
            #endregion // Pop up menu
            base.Size = new Size(52, 53);
            this.Text = "Reset";
            this.MouseUp += new MouseEventHandler(CKT_RotaryPot_MouseUp);
            this.KeyDown += new KeyEventHandler(CKT_RotaryPot_KeyDown);
            this.ChangeUICues += new UICuesEventHandler(CKT_RotaryPot_ChangeUICues);
            this.MouseDown += new MouseEventHandler(CKT_RotaryPot_MouseDown);
        }
		#endregion // InitializeComponent
        #region properties
        #region public ROTARYPOT_ROTATION_ID RotationDirection
        // this tells the rotary pot (the mouse input part of it) how we want the mouse to be operated,
        // for example left or right for our faders, up/down for our pots and any direction for our
        // special controls
        public ROTARYPOT_ROTATION_ID RotationDirection
        {
            get
            {
                return m_KnobDirection;
            }
            set
            {
                // The handler for the old direction is removed before the field changes, because
                // unsubscribing picks its handler from the current direction. Setting the same
                // direction twice therefore never leaves two handlers attached.
                this.UnsubscribeFromMouseMove();
                m_KnobDirection = value;
                // Only UPDOWN_ and LEFTRIGHT attach a move handler. Any other direction gets none
                // from here.
                this.SubscribeToMouseMove();
            }
        }
        #endregion // public ROTARYPOT_ROTATION_ID RotationDirection
        #region public bool AllowKeys
        /// <summary>
        /// Set to true if they can use the Keys to control the pot - good in some situations, and not good
        /// in others
        /// </summary>
        public bool AllowKeys
        {
            get
            {
                return m_bAllowKeysToBeUsed;
            }
            set
            {
                m_bAllowKeysToBeUsed = value;
            }
        }
        #endregion // public bool AllowKeys
        #region public bool AcceleratedPot
        public bool AcceleratedPot
        {
            get
            {
                return m_bAcceleratedVersion;
            }
            set
            {
                m_bAcceleratedVersion = value;
            }
        }
        #endregion // public bool AcceleratedPot
        #region public Color FocusBoxColour
        /// <summary>
        /// The colour of the rectangle drawn around the pot when it has the focus
        /// </summary>
        public Color FocusBoxColour
        {
            get
            {
                return m_FocusColour;
            }
            set
            {
                m_FocusColour = value;
                // Repaints so a focused pot shows the new border colour at once.
                this.Invalidate();
            }
        }
        #endregion // public Color FocusBoxColour
        #region public Bitmap Background
        // the background has to be the same size as the control 
        //(so start out 0,0 , and make them the same width/height
        public Bitmap Background
        {
            set
            {
                // dpose the old background if it exists
                if (null != m_Background)
                {
                    m_Background.Dispose();
                    m_Background = null;
                }
                m_Background = value;
            }
        }
        #endregion // public Bitmap Background
        #region public int PotIndex
        // the index passed along with the indexed value changed events
        public int PotIndex
        {
            get
            {
                return m_PotIndex;
            }
            set
            {
                m_PotIndex = value;
            }
        }
        #endregion // public int PotIndex
        #region public string Text
        /// <summary>
        /// The text is also shown on the reset item of the context menu, so we
        /// rewrite the entire property here to keep the two in step
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The reset menu item's caption follows this text whenever the item exists.
                base.Text = value;
                if (m_miReset != null)
                {
                    m_miReset.Text = value;
                }
            }
        }
        #endregion // public new string Text
        #region public Image[] Images
        /// <summary>
        /// Our images (e.g. rotating knobs or round pots) for which to use.
        /// </summary>
        public Image[] Images
        {
            get
            {
                return m_ImagesList;
            }
            set
            {
                // A null array is ignored, so the previous images stay in use.
                if (value != null)
                {
                    #region Pop off the old image and uses the new image
                    if (m_ImagesList != null)
                    {
                        m_ImagesList = null;
                    }
                    m_ImagesList = value;
                    // The last valid image index, so a value at the top of the click range shows
                    // the final frame.
                    m_MaxAngle = m_ImagesList.Length-1;
                    // The frame index scales the click value onto the image range. For example,
                    // with 21 images (max angle 20), 11 clicks and a value of 5, it is 5/10*20 =
                    // 10. The float result is truncated toward zero.
                    m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    this.Invalidate();
                    #endregion // Pop off the old image and uses the new image
                }
            }
        }
        #endregion // public Image[] Images
        #region public int ResetClickValue
        public int ResetClickValue
        {
            get
            {
                return m_ResetClickValue;
            }
            set
            {
                #region Use the new value
                if (value != m_ResetClickValue)
                {
                    // No range check is made here. An out-of-range value just disables the reset
                    // menu action.
                    m_ResetClickValue = value;
                }
                #endregion // Use the new value
            }
        }
        #endregion // public int ResetClickValue
        #region public bool FreezePainting
        public bool FreezePainting
        {
            set
            {
                // This needs the painting helper to exist, and it is set to null on dispose.
                m_FreezePainting.FreezePainting = value;
            }
        }
        #endregion // public bool FreezePainting
        #region public int MaxNumberofClicks
        /// <summary>
        /// This is needed for calculations regardless
        /// </summary>
        /// this MUST be set before setting m_LargeIncrement AND m_LargestIncrement; or else these
        /// would need to be calculated here and altered to avoid being greater than the maximum number of clicks
        /// value
        public int MaxNumberofClicks
        {
            get
            {
                return m_MaxNumberofClicks;
            }
            set
            {
                // the pot MUST have a click value!
                if (0 < value)
                {
                    m_MaxNumberofClicks = value;
                    if (0 != m_MaxNumberofClicks)
                    {
                        // Recomputes the frame for the current value against the new range, so the
                        // picture follows the new scale without the value changing.
                        m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                        this.Invalidate();
                    }
                }
            }
        }
        #endregion // public int MaxNumberofClicks
        #region public int ClickValue
        /// <summary>
        /// This holds the latest index i.e. the state of the knob
        /// </summary>
        /// 
        public int  ClickValue
        {
            get
            {
                return m_ClickValue;
            }
            set
            {
                #region compare new value with existing value
                // Setting the value it already holds does nothing, and this setter never raises
                // the value-changed events.
                if (value != m_ClickValue)
                {
                    m_ClickValue = value;
                    if (0 != m_MaxNumberofClicks)
                    {
                        #region if we have exceeded the maximum range for the knob, then clamp to the last click
                        // Only the upper end is clamped here, to the last click. For example, with
                        // 11 clicks, setting 15 stores 10. Values below zero are stored as given.
                        if (m_MaxNumberofClicks <= m_ClickValue)
                        {
                            m_ClickValue = (m_MaxNumberofClicks-1);
                        }
                        #endregion // if we have exceeded the maximum range for the knob, then clamp to the last click
                        // set the angle to which images we are using (for rotary knobs)
                        m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    }
                    // The current cursor is saved before Invalidate and put back afterwards, so a
                    // repaint during a drag leaves the cursor shape unchanged.
                    Cursor myCursor = Cursor.Current;
                    this.Invalidate();
                    Cursor.Current = myCursor;
                }
                #endregion // compare new value with existing value
            }
        }
        #endregion // public int ClickValue
        #region public int FudgeFactor
        /// <summary>
        /// A factor used by the mouse handling of the pot.
        /// Values of '0' and less are ignored.
        /// </summary>
        public int FudgeFactor
        {
            get
            {
                return m_fudgeFactor;
            }
            set
            {
                #region set if value is in range
                // Zero and negative values are ignored, so the previous factor stays.
                if (0 < value)
                {
                    m_fudgeFactor = value;
                }
                #endregion // set if value is in range
            }
        }
        #endregion // public int FudgeFactor
        #region public int LargeIncrement
        /// <summary>
        /// This is the amount that the pot should jump when the user presses the Up/Down keys.
        /// </summary>
        public int LargeIncrement
        {
            get
            {
                return m_LargeIncrement;
            }
            set
            {
                m_LargeIncrement = value;
            }
        }
        #endregion // public int LargeIncrement
        #region public int LargestIncrement
        /// <summary>
        /// This is the amount that the pot should jump when the user presses the PageUp/PageDown keys.
        /// </summary>
        public int LargestIncrement
        {
            get
            {
                return m_LargestIncrement;
            }
            set
            {
                m_LargestIncrement = value;
            }
        }
        #endregion // public int LargestIncrement
        #region public bool Resettable
        public bool Resettable
        {
            get
            {
                return m_bResettable;
            }
            set
            {
                m_bResettable = value;
            }
        }
        #endregion // public bool Resettable
        #endregion // properties
        #region events
        #region protected method validating events
        #region private void UnsubscribeFromMouseMove()
        /// <summary>
        /// The main purpose of this function is to make sure that we clean-up any event handlers used for a particular 
        /// motion we were following
        /// </summary>
        private void UnsubscribeFromMouseMove()
        {
            if (m_KnobDirection == ROTARYPOT_ROTATION_ID.UPDOWN_)
            {
                // surface pot
                this.MouseMove -= new MouseEventHandler(CKT_RotaryPot_MouseMoveUpDown);
            }
            else if (ROTARYPOT_ROTATION_ID.LEFTRIGHT == m_KnobDirection)
            {
                // fader pot
                this.MouseMove -= new MouseEventHandler(CKT_RotaryPot_MouseMoveLeftRight);
            }
        }
        #endregion // private void UnsubscribeFromMouseMove()
        #region private void SubscribeToMouseMove()
        /// <summary>
        /// The main purpose of this function is to hook up the event handler for the motion
        /// the pot should now follow
        /// </summary>
        private void SubscribeToMouseMove()
        {
            if (m_KnobDirection == ROTARYPOT_ROTATION_ID.UPDOWN_)
            {
                // surface pot
                this.MouseMove += new MouseEventHandler(CKT_RotaryPot_MouseMoveUpDown);
            }
            else if (ROTARYPOT_ROTATION_ID.LEFTRIGHT == m_KnobDirection)
            {
                // fader pot
                this.MouseMove += new MouseEventHandler(CKT_RotaryPot_MouseMoveLeftRight);
            }
        }
        #endregion // private void SubscribeToMouseMove()
        #region private void CKT_RotaryPot_ChangeUICues(object sender, UICuesEventArgs e)
        /// <summary>
        /// Repaints the pot when the focus or keyboard cues change, so the focus rect
        /// is drawn or removed.
        /// </summary>
        /// <param name="sender">
        /// The pot whose cues changed.
        /// </param>
        /// <param name="e">
        /// The UI values to do with focus and keyboard usage in the context of controls.
        /// </param>
        private void CKT_RotaryPot_ChangeUICues(object sender, UICuesEventArgs e)
        {
            #region Force the pot to repaint, possibly with a focus rect
            // Repaints only when the focus or keyboard cues change, because those alter whether
            // the focus marks are drawn.
            if ((e.ChangeFocus) || (e.ChangeKeyboard))
            {
                this.Invalidate();
            }
            #endregion // Force the pot to repaint, possibly with a focus rect
        }
        #endregion // private void CKT_RotaryPot_ChangeUICues(object sender, UICuesEventArgs e)
        #region private void CKT_RotaryPot_MouseUp(object sender, MouseEventArgs e)
        /// <summary>
        /// This releases any operation after a MouseDown event has occured.
        /// In particular this points the mouse back to the starting point of
        /// the drag operation.
        /// </summary>
        /// <param name="sender">
        /// The pot that is using the mouse at the moment.
        /// </param>
        /// <param name="e">
        /// The mouse up event data contains the button pressed etc.
        /// </param>
        private void CKT_RotaryPot_MouseUp(object sender, MouseEventArgs e)
        {
            #region Handle the left button being released
            // Only the left button ends a drag; other buttons leave the drag state as it is.
            if ((int)MouseButtons.Left == (int)e.Button)
            {
                m_bMouseIsDown = false;
                Cursor.Current = Cursors.Default;
                // move the mouse back to where it was when you clicked the button
                if(ROTARYPOT_ROTATION_ID.ROTATE != m_KnobDirection)
                {
                    // After a drag, the cursor goes back to where the button was pressed, except
                    // for ROTATE pots, where it stays where it was released.
                    Cursor.Position = m_ActualMouseDownStart;
                }
            }
            #endregion // Handle the left button being released
        }
        #endregion // private void CKT_RotaryPot_MouseUp(object sender, MouseEventArgs e)
        #region private void CKT_RotaryPot_GotLostFocus(object sender, System.EventArgs e)
        /// <summary>
        /// Handles painting the pot differently when it has the focus vs. when it doesnt
        /// </summary>
        /// <param name="sender">
        /// The pot gaining or lossing the focus.
        /// </param>
        /// <param name="e">
        /// Generic event data.
        /// </param>
        private void CKT_RotaryPot_GotLostFocus(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }
        #endregion // private void CKT_RotaryPot_GotLostFocus(object sender, System.EventArgs e)
        #region protected override void OnPaintBackground(PaintEventArgs pevent)
        /// <summary>
        /// Left empty so the control is not erased before painting. OnPaint covers the whole area
        /// instead, using the background bitmap or the red design-time fill.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
        }
        #endregion // protected override void OnPaintBackground(PaintEventArgs pevent)
        #region protected override void OnPaint(PaintEventArgs e)
        protected override void OnPaint(PaintEventArgs e)
        {
            #region GDI+ to write all drawing into the bitmap
            try
            {
                // set the smoothing mode for ellipses/rectangles etc
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // writing to a Bitmap first...
                using (Bitmap picture = new Bitmap(this.Width, this.Height, e.Graphics))
                {
                    #region using Graphics g = Graphics.FromImage(picture)
                    using (Graphics g = Graphics.FromImage(picture))
                    {
                        g.CompositingMode = CompositingMode.SourceOver;
                        // outside design mode we draw the background if there is one
                        if (false == base.DesignMode)
                        {
                            #region Draw the back groound if there is one
                            // paint the background first of all to wipe away the old background
                            if (m_Background != null)
                            {
                                // Drawn unscaled at the origin, so the bitmap must be at least the
                                // size of the control to cover the previous frame.
                                g.DrawImageUnscaled(m_Background, 0, 0);
                            }
                            #endregion // Draw the back groound if there is one
                        }
                        #region Else fill the control with red allowing the user to see the control
                        else
                        {
                            // fill the control with red allowing the user to see the control in the designer
                            using (Brush brush = new SolidBrush(Color.FromArgb(255, 255, 0, 0)))
                            {
                                g.FillRectangle(brush, ClientRectangle);
                            }
                        }
                        #endregion // Else fill the control with red allowing the user to see the control
                        #region if the pot has focus draw the enclosing rect
                        if (this.ContainsFocus)
                        {
                            using (Brush brush = new SolidBrush(Color.FromArgb(70, 10, 250, 180)))
                            {
                                // The translucent disc sits inset from the edges, leaving a
                                // 14-pixel margin at the top left and a smaller one at the bottom
                                // right.
                                g.FillEllipse(brush, 14, 14, this.Width - 30, this.Height - 30);
                            }

                            using (Pen pen = new Pen(m_FocusColour))
                            {
                                pen.DashStyle = DashStyle.Dash;
                                // The width and height are one less than the control's so the
                                // dashed border's right and bottom edges fall inside the client
                                // area.
                                g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
                            }
                        }
                        #endregion // if the pot has focus draw the enclosing rect
                        if (null != m_ImagesList)
                        {
                            // The frame is picked by m_Angle, which stays inside the array only
                            // while it is recomputed whenever the value, the range or the images
                            // change.
                            g.DrawImageUnscaled(m_ImagesList[m_Angle], new Point(0, 0));
                        }
                        // A disabled pot is shown as a greyed copy of the same composed picture,
                        // so no separate disabled images are needed.
                        if (true == this.Enabled)
                        {
                            e.Graphics.DrawImageUnscaled(picture, 0, 0);
                        }
                        else
                        {
                            ControlPaint.DrawImageDisabled(e.Graphics, picture, 0, 0, Color.Black);
                        }
                    }
                    #endregion // using Graphics g = Graphics.FromImage(picture)
                }
               
                base.OnPaint(e);
            }
            catch (Exception err)
            {
                // GDI+ failures are logged instead of thrown, so a failed paint leaves the frame
                // undrawn rather than stopping the application.
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, err.Message, "GDI+ Error");
            }
            #endregion // GDI+ to write all drawing into the bitmap
        }
        #endregion // protected override void OnPaint(PaintEventArgs e)
        #region protected override bool IsInputKey(Keys key)
        protected override bool IsInputKey(Keys key)
        {
            switch (key)
            {
                #region Keys we want to handle ourself - W.E definitely want the arrow keys!
                case Keys.Down:
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                    // Arrow keys would otherwise be taken by the form for focus navigation and
                    // never reach KeyDown.
                    return true;
                #endregion // Keys we want to handle ourself - W.E definitely want the arrow keys!
                // Let all other keys be handled by the framework (Enter and Escape are useful
                // in a dialog box for example)
                default:
                    // Every other key keeps the framework's normal handling, so Enter and Escape
                    // still work in a dialog.
                    return base.IsInputKey(key);
            }
        }
        #endregion // protected override bool IsInputKey(Keys key)
        #region Key Event methods
        #region private void CKT_RotaryPot_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        /// <summary>
        /// Handles keyboard inputs to move the pot in certain directions.
        /// </summary>
        /// <param name="sender">
        /// Object that the pertains to this event (i.e. the pot with the focus).
        /// </param>
        /// <param name="e">
        /// The key data of the pressed key.
        /// </param>
        private void CKT_RotaryPot_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // This stays true only for a handled key. Unhandled keys, and gated keys while
            // AllowKeys is off, raise no events and cause no repaint.
            bool allGood = true;
            int clicks = 0;
            switch (e.KeyData)
            {
                #region case Keys.Left:
                // Left and Right always step by one click, whatever AllowKeys is set to. Only Up,
                // Down, Home, End and the page keys are gated by it.
                case Keys.Left:
                    m_ClickValue--;
                    // The amount reported is the requested step, counted before clamping, while
                    // the stored value is clamped to 0 to MaxNumberofClicks-1.
                    clicks--;
                    if (0 > m_ClickValue)
                    {
                        m_ClickValue = 0;
                        // When a clamp happens, the drag start value is reset to that end, so a
                        // following mouse drag measures from the limit.
                        m_InitialValue = 0;
                    }
                    // now set the state of the pot
                    m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    break;
                #endregion // case Keys.Left:
                #region case Keys.Right:
                case Keys.Right:
                    m_ClickValue++;
                    clicks++;
                    if (m_MaxNumberofClicks<=m_ClickValue)
                    {
                        m_ClickValue = (m_MaxNumberofClicks-1);
                        m_InitialValue = (m_MaxNumberofClicks-1);
                    }
                    // now set the state of the pot - surface pots is just 1-2-3-4 which makes life rather
                    // easy for us
                    m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    break;
                #endregion // case Keys.Right:
                #region case Keys.Up:
                case Keys.Up:
                    if (m_bAllowKeysToBeUsed)
                    {
                        // Up and Down move by LargeIncrement, and PageUp and PageDown move by
                        // LargestIncrement.
                        m_ClickValue+=m_LargeIncrement;
                        clicks+=m_LargeIncrement;
                        if (m_MaxNumberofClicks<=m_ClickValue)
                        {
                            m_ClickValue = (m_MaxNumberofClicks-1);
                            m_InitialValue = (m_MaxNumberofClicks-1);
                        }
                        // now set the state of the pot - surface pots is just 1-2-3-4 which makes life rather
                        // easy for us
                        m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    }
                    else
                    {
                        allGood = false;
                    }
                    break;
                #endregion // case Keys.Up:
                #region case Keys.Down:
                case Keys.Down:
                    if (m_bAllowKeysToBeUsed)
                    {
                        m_ClickValue-=m_LargeIncrement;
                        clicks-=m_LargeIncrement;
                        if (0 > m_ClickValue)
                        {
                            m_ClickValue = 0;
                            m_InitialValue = 0;
                        }
                        // now set the state of the pot
                        m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    }
                    else
                    {
                        allGood = false;
                    }
                    break;
                #endregion // case Keys.Down:
                #region case Keys.Home:
                case Keys.Home:
                    if (m_bAllowKeysToBeUsed)
                    {
                        // Home reports minus the old value as the amount. For example, leaving 6
                        // gives -6.
                        clicks -= m_ClickValue;
                        m_ClickValue = 0;
                        // Home and End set the frame directly to the first or last image instead
                        // of scaling it.
                        m_Angle = 0;
                    }
                    else
                    {
                        allGood = false;
                    }
                    break;
                #endregion // case Keys.Home:
                #region case Keys.End:
                case Keys.End:
                    if (m_bAllowKeysToBeUsed)
                    {
                        // End reports the distance to the last click. For example, with 11 clicks
                        // and a value of 4, the amount is 6 and the value becomes 10.
                        clicks += m_MaxNumberofClicks - 1 - m_ClickValue;
                        m_ClickValue = m_MaxNumberofClicks - 1;
                        m_Angle = m_MaxAngle;
                    }
                    else
                    {
                        allGood = false;
                    }
                    break;
                #endregion // case Keys.End:
                #region case Keys.PageUp:
                case Keys.PageUp:
                    if (m_bAllowKeysToBeUsed)
                    {
                        m_ClickValue+=m_LargestIncrement;
                        clicks+=m_LargestIncrement;
                        if (m_MaxNumberofClicks<=m_ClickValue)
                        {
                            m_ClickValue = (m_MaxNumberofClicks-1);
                            m_InitialValue = (m_MaxNumberofClicks-1);
                        }
                        // now set the state of the pot - surface pots is just 1-2-3-4 which makes life rather
                        // easy for us
                        m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    }
                    else
                    {
                        allGood = false;
                    }
                    break;
                #endregion // case Keys.PageUp:
                #region case Keys.PageDown:
                case Keys.PageDown:
                    if (m_bAllowKeysToBeUsed)
                    {
                        m_ClickValue-=m_LargestIncrement;
                        clicks-=m_LargestIncrement;
                        if (0 > m_ClickValue)
                        {
                            m_ClickValue = 0;
                            m_InitialValue = 0;
                        }
                        // now set the state of the pot
                        m_Angle = (int)(((float)m_ClickValue/(m_MaxNumberofClicks-1))*m_MaxAngle);
                    }
                    else
                    {
                        allGood = false;
                    }
                    break;
                #endregion // case Keys.PageDown:
                default:
                    allGood = false;
                    break;
            }
            if (allGood == true)
            {
                // Events are raised in the same order as the reset menu item uses, and the control
                // repaints afterwards because the fields were changed directly rather than through
                // ClickValue.
                if (OnPotValueChanged  != null) OnPotValueChanged (m_ClickValue);
                if (OnIndexedPotValueChanged != null) OnIndexedPotValueChanged(m_PotIndex, m_ClickValue);
                if (OnPotValueChangedAmount != null) OnPotValueChangedAmount (clicks);
                if (OnIndexedPotValueChangedAmount != null) OnIndexedPotValueChangedAmount (m_PotIndex, clicks);
                this.Invalidate();
            }
        }
        #endregion // private void CKT_RotaryPot_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        #endregion // Key Event methods
        #region private void CKT_RotaryPot_GotFocus(object sender, System.EventArgs e)
        private void CKT_RotaryPot_GotFocus(object sender, System.EventArgs e)
        {
            if (OnGotPotFocus != null)
            {
                // Passes the pot index so one handler can serve many pots.
                OnGotPotFocus (m_PotIndex);
            }
            
        }
        #endregion // private void CKT_RotaryPot_GotFocus(object sender, System.EventArgs e)
        #endregion // protected method validating events
        #endregion // events
    }
}
