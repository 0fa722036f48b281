using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenreVio.Controls.ContextMenus
{
    /// <summary>
    /// Displays the context menu indicated by the MenuOptions property. Each menu option
    /// includes a user defined name.
    /// </summary>
    public class CKT_CopyPasteContextMenu : System.Windows.Forms.ContextMenu
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Defaults to Copy and Paste only. The constructor's LoadMenu builds that menu until
		/// MenuOptions is changed.
		/// </summary>
		private MENUOPTIONS m_MenuOptions = MENUOPTIONS.COPYPASTEONLY;

		#region Event/delegate declarations

		/// <summary>On event handler to receive notification when copy clicked</summary>
		public event Copy_Clicked OnCopy_Clicked;
		/// <summary>Delegate for handling copy click events</summary>
		public delegate void Copy_Clicked();
		/// <summary>On event handler to receive notification when paste clicked</summary>
		public event Paste_Clicked OnPaste_Clicked;
		/// <summary>Delegate for handling paste click events</summary>
		public delegate void Paste_Clicked();
		/// <summary>On event handler to receive notification when Cut clicked</summary>
		public event Cut_Clicked OnCut_Clicked;
		/// <summary>Delegate for handling cut click events</summary>
		public delegate void Cut_Clicked();
		/// <summary>On event handler to receive notification when undo clicked</summary>
		public event Undo_Clicked OnUndo_Clicked;
		/// <summary>Delegate for handling undo click events</summary>
		public delegate void Undo_Clicked();
		/// <summary>On event handler to receive notification when redo clicked</summary>
		public event Redo_Clicked OnRedo_Clicked;
		/// <summary>Delegate for handling redo click events</summary>
		public delegate void Redo_Clicked();

		#endregion

		#region custom context menu item objects

		/// <summary>reference to cut custom menu item</summary>
		private CKT_ImageMenuItem m_Cut = null;
		
		/// <summary>reference to copy custom menu item</summary>
		private CKT_ImageMenuItem m_Copy = null;
		
		/// <summary>reference to paste custom menu item</summary>
		private CKT_ImageMenuItem m_Paste = null;
		
		/// <summary>reference to undo custom menu item</summary>
		private CKT_ImageMenuItem m_Undo = null;
		
		/// <summary>reference to redo custom menu item</summary>
		private CKT_ImageMenuItem m_Redo = null;

		/// <summary>
		/// Loaded in InitializeComponent. The constructor reads entries 0 to 4 as cut, copy, paste,
		/// undo and redo, so the stored images must keep that order.
		/// </summary>
		private ImageList m_imglist;

		#endregion

		#region construction/destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="CKT_CopyPasteContextMenu"/> class.
		/// </summary>
		public CKT_CopyPasteContextMenu():base()
		{
			// this call is required by the Windows Form Designer.
			InitializeComponent();

			// All five items are created once and kept for the menu's lifetime. LoadMenu only
			// re-adds these references, so captions and images survive changes to MenuOptions.
			m_Cut = new CKT_ImageMenuItem("Cut",
				new System.EventHandler(this.myCut_Clicked));

			m_Copy = new CKT_ImageMenuItem("Copy",
				new System.EventHandler(this.myCopy_Clicked));

			m_Paste = new CKT_ImageMenuItem("Paste",
				new System.EventHandler(this.myPaste_Clicked));

			m_Undo = new CKT_ImageMenuItem("Undo",
				new System.EventHandler(this.myUndo_Clicked));

			m_Redo = new CKT_ImageMenuItem("Redo",
				new System.EventHandler(this.myRedo_Clicked));

			// Each item takes ownership of its image and disposes it when the image is replaced or
			// the item is disposed. Each item therefore gets its own clone, not the image list's
			// entry.
			m_Cut.ContextImage = (System.Drawing.Image)m_imglist.Images[0].Clone();
			m_Copy.ContextImage = (System.Drawing.Image)m_imglist.Images[1].Clone();
			m_Paste.ContextImage = (System.Drawing.Image)m_imglist.Images[2].Clone();
			m_Undo.ContextImage = (System.Drawing.Image)m_imglist.Images[3].Clone();
			m_Redo.ContextImage = (System.Drawing.Image)m_imglist.Images[4].Clone();
			// Must come after the items and their images exist, because LoadMenu adds these
			// references to the menu.
			LoadMenu();
		}


		/// <summary>
		/// Write-only. It reaches only the items currently in the menu, so items hidden by the
		/// current MenuOptions keep their previous font. The cast holds because LoadMenu adds
		/// nothing but CKT_ImageMenuItem.
		/// </summary>
		public Font Font
		{
			set
			{
				foreach (CKT_ImageMenuItem mi in this.MenuItems)
				{
					mi.Font = value;
				}
			}
		}
		
		
		/// <summary>
		/// This and the other caption properties act directly on the stored item. A caption set
		/// while an item is hidden still shows once MenuOptions brings that item back.
		/// </summary>
		public string CopyText
		{
			get
			{
				return m_Copy.Text;
			}
			set
			{
				m_Copy.Text = value;
			}
		}
		
		
		public string PasteText
		{
			get
			{
				return m_Paste.Text;
			}
			set
			{
				m_Paste.Text = value;
			}
		}
		
		
		public string CutText
		{
			get
			{
				return m_Cut.Text;
			}
			set
			{
				m_Cut.Text = value;
			}
		}
		

		public string UndoText
		{
			get
			{
				return m_Undo.Text;
			}
			set
			{
				m_Undo.Text = value;
			}
		}


		public string RedoText
		{
			get
			{
				return m_Redo.Text;
			}
			set
			{
				m_Redo.Text = value;
			}
		}


		/// <summary>
		/// Releases the resources used by the CKT_CopyPasteContextMenu.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			// The items are not in the components container, so they are disposed here explicitly.
			// Nulling them makes a second Dispose skip them.
			if( disposing )
			{
				// clean up other Disposable objects stored in class member variables

				// if cut is not null then release its resources
				if ( m_Cut != null )
				{
					m_Cut.Dispose();
					m_Cut = null;
				}

				// if Copy is not null then release its resources
				if ( m_Copy != null ) 
				{
					m_Copy.Dispose();
					m_Copy = null;
				}

				// if paste is not null then release its resources
				if ( m_Paste != null )   
				{
					m_Paste.Dispose();
					m_Paste = null;
				}

				// if undo is not null then release its resources
				if ( m_Undo != null )
				{
					m_Undo.Dispose();
					m_Undo = null;
				}

				// if redo is not null then release its resources
				if ( m_Redo != null ) 
				{
					m_Redo.Dispose();
					m_Redo = null;
				}

				// Owns the image list. The items hold clones, so disposing it does not affect the
				// images the items use.
				if(components != null)
				{
					components.Dispose();
				}

			}
			base.Dispose( disposing );
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize( this );
		}


		/// <summary>
		/// Init component(s).
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CKT_CopyPasteContextMenu));
			this.m_imglist = new System.Windows.Forms.ImageList(this.components);
			this.m_imglist.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.m_imglist.ImageSize = new System.Drawing.Size(19, 19);
			this.m_imglist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imglist.ImageStream")));
			this.m_imglist.TransparentColor = System.Drawing.Color.Transparent;
		}



		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the current context menu option.
		/// </summary>
		public MENUOPTIONS MenuOptions
		{
			get
			{
				return m_MenuOptions;
			}
			set
			{
				// The menu is rebuilt only on a real change. Assigning the current value leaves
				// the items untouched.
				if (value != m_MenuOptions)
				{
					m_MenuOptions = value;
					LoadMenu();
				}
			}
		}
		#endregion

		/// <summary>
		/// Each case clears the menu before re-adding, so an item never appears twice. Any value
		/// not listed falls to the default case and shows all five items, the same as ALL.
		/// </summary>
		private void LoadMenu()
		{
			switch (m_MenuOptions)
			{
				case MENUOPTIONS.ALL:
					this.MenuItems.Clear();
					this.MenuItems.Add(m_Cut);
					this.MenuItems.Add(m_Copy);
					this.MenuItems.Add(m_Paste);
					this.MenuItems.Add(m_Undo);
					this.MenuItems.Add(m_Redo);
					break;
				case MENUOPTIONS.COPYPASTEONLY:
					this.MenuItems.Clear();
					this.MenuItems.Add(m_Copy);
					this.MenuItems.Add(m_Paste);
					break;
				case MENUOPTIONS.COPYPASTECUT:
					this.MenuItems.Clear();
					this.MenuItems.Add(m_Cut);
					this.MenuItems.Add(m_Copy);
					this.MenuItems.Add(m_Paste);
					break;
				case MENUOPTIONS.COPYPASTEUNDOREDO:
					this.MenuItems.Clear();
					this.MenuItems.Add(m_Copy);
					this.MenuItems.Add(m_Paste);
					this.MenuItems.Add(m_Undo);
					this.MenuItems.Add(m_Redo);
					break;
				case MENUOPTIONS.UNDOREDOONLY:
					this.MenuItems.Clear();
					this.MenuItems.Add(m_Undo);
					this.MenuItems.Add(m_Redo);
					break;
				default:
					this.MenuItems.Clear();
					this.MenuItems.Add(m_Cut);
					this.MenuItems.Add(m_Copy);
					this.MenuItems.Add(m_Paste);
					this.MenuItems.Add(m_Undo);
					this.MenuItems.Add(m_Redo);
					break;
			}
		}

		/// <summary>
		/// Occurs when the user clicks the cut command context menu item.
		/// </summary>
		/// <param name="sender">The object that generates the event.</param>
		/// <param name="e">EventArgs</param>
		private void myCut_Clicked( object sender, System.EventArgs e)
		{
			// Raised only when something is subscribed. The delegates carry no arguments, so a
			// handler cannot tell which menu or item raised it.
			if(OnCut_Clicked != null)
			{
				OnCut_Clicked();
			}
		}
		private void myCopy_Clicked( object sender, System.EventArgs e)
		{
			if(OnCopy_Clicked != null)
			{
				OnCopy_Clicked();
			}
		}
		private void myPaste_Clicked( object sender, System.EventArgs e)
		{
			if(OnPaste_Clicked != null)
			{
				OnPaste_Clicked();
			}
		}

		/// <summary>
		/// Occurs when the user clicks the undo command context menu item.
		/// </summary>
		/// <param name="sender">The object that generates the event.</param>
		/// <param name="e">EventArgs</param>
		private void myUndo_Clicked( object sender, System.EventArgs e)
		{
			if(OnUndo_Clicked != null)
			{
				OnUndo_Clicked();
			}
		}

		/// <summary>
		/// Occurs when the user clicks the redo command context menu item.
		/// </summary>
		/// <param name="sender">The object that generates the event.</param>
		/// <param name="e">EventArgs</param>
		private void myRedo_Clicked( object sender, System.EventArgs e)
		{
			if(OnRedo_Clicked != null)
			{
				OnRedo_Clicked();
			}
		}

	}


	/// <summary>
	/// CKT_ImageMenuItem creates custom context menu items for the CKT_CopyPasteContextMenu.
	/// Each CKT_ImageMenuItem stores an image as well as a string which is displayed in the
	/// menu item. This object is not designed to be used outside the
	/// CKT_CopyPasteContextMenu object.
	/// </summary>
	public class CKT_ImageMenuItem : System.Windows.Forms.MenuItem
	{
		// components automatically created by the IDE. Members should all
		// inherit from System.MarshalByRefObject and be added to the containerObject
		private System.ComponentModel.Container components = null;

		/// <summary>The image stored in this menu item</summary>
		private System.Drawing.Image m_TheImage = null;

		/// <summary>String format for Caption</summary>
		private System.Drawing.StringFormat m_sf = new StringFormat();

		/// <summary>click event delegate</summary>
		private EventHandler m_evClick = null;

        /// <summary>
        /// Default caption font. The Font setter replaces it with a clone, and Dispose releases it.
        /// </summary>
        private Font m_Font = new Font("Microsoft Sans Serif", 12, FontStyle.Regular, GraphicsUnit.Point);

		/// <summary>
		/// Initalizes an instance of CKT_ImageMenuItem.
		/// </summary>
		public CKT_ImageMenuItem():base()
		{
			// this call is required by the Windows Form Designer.
			InitializeComponent();

			// Without OwnerDraw the DrawItem and MeasureItem events are not raised, and the item
			// would not show its image.
			this.OwnerDraw = true;
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.CKT_ImageMenuItem_DrawItem);    
			this.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.CKT_ImageMenuItem_MeasureItem);
		}

		public Font Font
		{
			set
			{
				
				// The old font is disposed before a clone is stored, so the item owns its font and
				// the caller may dispose the one it passed. A null value throws when Clone is
				// called.
				if(value != m_Font && m_Font != null) { m_Font.Dispose(); m_Font = null; }
				m_Font = (System.Drawing.Font)value.Clone();
			}
		}

		/// <summary>
		/// Initalizes an instance of CKT_ImageMenuItem.
		/// </summary>
		/// <param name="text">The caption displayed with the image</param>
		/// <param name="onClick">Event delegate for the click event</param>
		public CKT_ImageMenuItem( string text, System.EventHandler onClick):base()
		{
			// this call is required by the Windows Form Designer.
			InitializeComponent();
			
			this.Text = text;
			// The click delegate is attached through the standard Click event, and a reference is
			// kept in m_evClick.
			m_evClick = onClick;
			this.Click += new EventHandler(m_evClick);

			this.OwnerDraw = true;
			this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.CKT_ImageMenuItem_DrawItem);    
			this.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.CKT_ImageMenuItem_MeasureItem);
		}

		/// <summary>
		/// Releases the resources used by the CKT_ImageMenuItem.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// clean up other managed Disposable objects stored in class member variables
				// set drawing properties to null
				if (m_sf != null)
				{
					m_sf.Dispose();
					m_sf = null;
				}

				// Detaches the drawing handlers before the font and format are disposed.
				this.DrawItem -= new System.Windows.Forms.DrawItemEventHandler(this.CKT_ImageMenuItem_DrawItem);    
				this.MeasureItem -= new System.Windows.Forms.MeasureItemEventHandler(this.CKT_ImageMenuItem_MeasureItem);

				// dispose the fonts
				if ( m_Font != null )
				{
					m_Font.Dispose();
					m_Font = null;
				}

				// dispose the image
				if ( m_TheImage != null )
				{
					m_TheImage.Dispose();
					m_TheImage = null;
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize( this );
		}


		/// <summary>
		/// Stores an image to appear in this object.
		/// </summary>
		public System.Drawing.Image ContextImage
		{
			// Assigning transfers ownership: the previous image is disposed now and the new one
			// when the item is disposed. The caller must not dispose an image after assigning it.
			set
			{
				// the current image is disposed prior to loading the new image
				if (m_TheImage != null)
				{
					m_TheImage.Dispose();
					m_TheImage = null;
				}

				m_TheImage = value;
			}
			get
			{
				return m_TheImage;
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents to this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// occurs when subordinate menu draw item is called, fills and draws the item as required.
		/// </summary>
		private void CKT_ImageMenuItem_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// Fills the whole item light grey. The caption starts 30 px in, which leaves room for
			// the icon drawn at x + 5.
			System.Drawing.Rectangle rect = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
			e.Graphics.FillRectangle(Brushes.LightGray, rect); //back colour
			System.Drawing.Rectangle rcText = new System.Drawing.Rectangle(e.Bounds.X + 30, e.Bounds.Y, e.Bounds.Width - 5, e.Bounds.Height);

			if(m_Font != null)
			{
				e.Graphics.DrawString(this.Text, m_Font, Brushes.Black, rcText, m_sf);
				e.Graphics.DrawRectangle(Pens.LightGray,rect);
				// The equality test matches only the exact Selected and NoAccelerator combination.
				// If any other flag is set alongside Selected, the item is drawn unhighlighted.
				if(e.State == (DrawItemState.Selected | DrawItemState.NoAccelerator))
				{
					e.Graphics.FillRectangle(Brushes.Navy, rect);
					e.Graphics.DrawString(this.Text, m_Font, Brushes.White, rcText, m_sf);
					e.Graphics.DrawRectangle(Pens.Black, rect);
					e.DrawFocusRectangle();
				}

			}
			SizeF TheSize;
			if(m_TheImage != null)
			{
				TheSize = m_TheImage.PhysicalDimension;
				// Centres the image vertically. For bounds 0 to 21 and a 19 px image, the top is
				// 21 / 2 - 9.5, which is 0.5.
				e.Graphics.DrawImage(m_TheImage,e.Bounds.X + 5, ((e.Bounds.Bottom + e.Bounds.Top)/2) - (TheSize.Height/2));
			}
		}

		/// <summary>
		/// occurs when the subordinate menu needs to measure item
		/// </summary>
		private void CKT_ImageMenuItem_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			// A fixed 21 px height fits the 19 px images. The width is the caption's width in the
			// item's font plus 25 px.
			e.ItemHeight = 21;
			using(System.Drawing.Graphics g = Graphics.FromImage(m_TheImage))
			{
				e.ItemWidth = (int)(e.Graphics.MeasureString(this.Text, m_Font).Width + 25);
			}
		}

	}
}
