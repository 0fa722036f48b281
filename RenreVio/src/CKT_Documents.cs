using System;
using System.Windows.Forms;
using System.Collections;

namespace RenreVio
{
	/*
	 * The Documents collection contains the documents collectively
	 */
	[Serializable]
	public class CKT_Documents : IKT_Documents
    {
        /// <summary>
        /// Documents are held in add order; CloseActiveDocument makes element 0 the next active
        /// document after a close.
        /// </summary>
        private ArrayList   m_arrDocument;
        private IKT_Application  m_appTheApp;
        private IKT_Document     m_docActiveDoc;

        public CKT_Documents()
        {
            m_arrDocument = new ArrayList();
        }

        #region IKT_Documents implementation

        //! The Application object
	    public IKT_Application theApplication
        {
            get{return m_appTheApp;} 
		    set{m_appTheApp = value;}
        }

        //! Adds a document to the collection and sets this to be the active document
        public void Add( IKT_Document newDocument )
        {
            try
            {
                // Taken before the add, so the menu and toolbar are enabled only when the first
                // document arrives.
                bool fromEmpty = (0 == m_arrDocument.Count);

                // The document gets the application reference before it becomes active, so it can
                // reach the menus.
                newDocument.theApplication = m_appTheApp;
                m_arrDocument.Add(newDocument);
                ActiveDocument = newDocument;
                if( fromEmpty )
                {
                    //Make the close toolbar button avaialble
                    UpdateToolbarAndMenu( true );
                }
                // Make sure the new document is visible
                ((Form)newDocument).BringToFront();
            }
            catch( Exception ex )
            {
                // Any failure, including a document that is not a Form, is reported rather than
                // thrown, so the caller cannot tell the add failed.
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, 
                    ex.Message, "Add Document", "Add", "RenreVio");
            }
        }

        //! Close down all the documents, binding the close together
        public bool CloseAll()
        {
            bool returnValue = true;
            try
            {
                ((Form)m_appTheApp).Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
                // Each pass closes the current active document, which then moves to the first
                // remaining one; the loop ends when the list is empty or a close is refused.
                while( 0 != m_arrDocument.Count )
                {
                    //Allows youn to cancel the close 
                    returnValue = CloseActiveDocument();
                    // Bail on the close all if cancel has been clicked
                    if( false == returnValue )
                    {
                        break;
                    }
                }
                // If a close was refused, the remaining documents, the active document and the
                // menus are left as they are.
                if( returnValue )
                {
                    // All closed, clear the array so that its capacity is as small as possible 
                    m_arrDocument.Clear();
					m_arrDocument.TrimToSize();
                    
                    //! Remove the Close button, file menu close and save buttons
                    UpdateToolbarAndMenu( false );
                    //Clear the current document since nothing valid remains
                    m_docActiveDoc = null;
                }
            }
            catch( Exception ex )
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, 
                    ex.Message, "Close All Documents", "CloseAll", "RenreVio");
            }
            finally
            {
                // Runs even after an error, so the main window is never left disabled.
                Cursor.Current = Cursors.Default;
                ((Form)m_appTheApp).Enabled = true;
                ((Form)m_appTheApp).BringToFront();
            }
            return returnValue;
        }

        //! Saves all the documents
        public void SaveAll()
        {
            // Every element must be a CKT_Document or the cast in the loop throws.
            foreach( CKT_Document aDocument in m_arrDocument )
            {
                aDocument.SaveFile();
            }
        }

        //! Saves the active document
		public void SaveActiveDoc(string FileName)
		{
			// With no active document the file name is dropped and nothing is saved.
			if( null != m_docActiveDoc )
			{
                m_docActiveDoc.DocumentName = FileName;
				m_docActiveDoc.SaveFile();
			}
		}

		//! Count of the number of documents
		public int Count 
		{
			get
			{
				return(m_arrDocument.Count); 
			}
		}

		//! Close the active document
		public bool CloseActiveDocument()
		{
			bool returnValue = true;
			try
			{
				((Form)m_appTheApp).Enabled = false;
				// With no active document nothing is closed, but the result stays true and the
				// next step still picks a new active document.
				if( null != m_docActiveDoc )
				{
					((Form)m_appTheApp).BringToFront();
					//Allows you to cancel the close 
					returnValue = m_docActiveDoc.CloseDocument();		
					if( returnValue )
					{
						// Removed only after CloseDocument returns true, so a cancelled close
						// keeps the document in the list.
						m_arrDocument.Remove( m_docActiveDoc );
						((Form)m_docActiveDoc).Dispose();
                        m_docActiveDoc = null;
                    }
				}
				// Need to ensure that the current document pointer is still valid
				if( returnValue )
				{
                    if( 0 < m_arrDocument.Count )
                    {
                        // The first remaining document becomes active, not the one opened most
                        // recently.
                        m_docActiveDoc = (CKT_Document)m_arrDocument[0];
                    }
                    else
                    {
                        //! Remove the Close button
                        UpdateToolbarAndMenu( false );
                    }
                }
			}
			catch( Exception ex )
			{
				// Any error counts as a refused close, which also stops CloseAll.
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_EXCEPTION, ex.Message, "Close Active Document");	
				returnValue = false;
			}
			finally
			{
				((Form)m_appTheApp).BringToFront();
				((Form)m_appTheApp).Enabled = true;
			
				// Every close pauses the UI thread for one second, so CloseAll with five documents
				// takes at least five seconds.
				System.Threading.Thread.Sleep(1000);
			}
			return returnValue;
		}	

		//! Active document. Currently the only visible one if single doc interface
		public IKT_Document ActiveDocument 
        {
			get
            {
                return m_docActiveDoc; 
            }
		    set
            {
                m_docActiveDoc = value;
            }
        }

		//! Set appropriate state for Toolbar items and file menu items
		private void UpdateToolbarAndMenu( bool Value )
		{
			MenuItem aMenuItem = new MenuItem();
			// Each item is changed only when the application reports it found, so missing items
			// are skipped.
			if( m_appTheApp.GetMenuItem( KT_AppMenuItem.ID_FILE_CLOSE, out aMenuItem ) )
			{
				aMenuItem.Enabled = Value;
			}
			if( m_appTheApp.GetMenuItem( KT_AppMenuItem.ID_FILE_SAVE, out aMenuItem ) )
			{
				aMenuItem.Enabled = Value;
			}
			if( m_appTheApp.GetMenuItem( KT_AppMenuItem.ID_FILE_SAVEAS, out aMenuItem ) )
			{
				aMenuItem.Enabled = Value;
			}
			if( m_appTheApp.GetMenuItem( KT_AppMenuItem.ID_TOOLS_ADD_DEVICE, out aMenuItem ) )
			{
				aMenuItem.Enabled = Value;
			}

			ToolBarButton aToolBarButton = new ToolBarButton();
			if( m_appTheApp.GetToolbarItem( KT_AppToolbarItem.ID_SAVE, out aToolBarButton ) )
			{
				aToolBarButton.Enabled = Value;
			}
		}
        #endregion
	}
}
