/*
 * Keeps a most-recent-first list of file names, mirrors it as child items of the application's
 * recent-file menu and stores it in the RecentFileList table of config.xml. Initialise must run
 * first: it binds the application, reads the cap and the saved names, and picks the newest as the
 * file to load. UpdateRecentFileList and a configuration cap change edit the list and rebuild the
 * menu. Clicking an item records its text and raises OnNewDocSelected, and the host then reads the
 * name through GetFileToLoad. When the application closes, the list is written back and the menu
 * items are disposed.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Xml;

using RenreVio;

namespace RenveNia
{


    [Serializable ]
    public class CKT_RecentFileList
    {
        /// <summary>
        /// Raised after a recent-file menu click, once m_sFileToLoad holds the clicked name.
        /// </summary>
        public event NewDocSelected OnNewDocSelected;
    
        /// <summary>
        /// Zero means UpdateRecentFileList applies no cap.
        /// </summary>
        int m_MaxFileCount = 0;
        /// <summary>
        /// Empty means no file is pending, so GetFileToLoad returns false.
        /// </summary>
        string m_sFileToLoad = "";
        /// <summary>
        /// Index 0 is the most recently used name, which is also the order of the menu items.
        /// </summary>
        System.Collections.ArrayList m_arrRecentFileList;
		CKT_Application m_appTheApp;
		        
        /// <summary>
        /// Looked up from the application on the first menu rebuild, and disposed when the
        /// application closes.
        /// </summary>
        MenuItem mnuRecentFile;
    
        public CKT_RecentFileList()
        {
            m_arrRecentFileList = new System.Collections.ArrayList();
        }

        /// <summary>
        /// With a cap of 4 and [a,b,c,d], adding e removes index 3 and gives [e,a,b,c]. Adding c
        /// instead gives [c,a,b,d]. Matching uses string equality, so names that differ only in
        /// case are kept as separate entries.
        /// </summary>
        public void UpdateRecentFileList(string FileName)
        {
            if( m_arrRecentFileList.Contains(FileName))
            {
                m_arrRecentFileList.Remove(FileName);
            }
            else if( 0 < m_MaxFileCount && m_MaxFileCount <= m_arrRecentFileList.Count )
            {
                // At capacity and the name is new, so the oldest entries (from the last allowed
                // index) are dropped before the insert keeps the count at the maximum; an existing
                // name is instead moved to the front without dropping anything.
                m_arrRecentFileList.RemoveRange(m_MaxFileCount-1, m_arrRecentFileList.Count - m_MaxFileCount + 1);
            }
            m_arrRecentFileList.Insert(0,FileName);

            UpdateApplicationMenu();
        }

        //Maximum list has been changed shorten 
        private void ListCountChanged()
        {
            // Lowering the cap from 5 to 3 with five entries removes two entries from index 3,
            // keeping the three newest. The menu is rebuilt only when something was removed.
            m_MaxFileCount = m_appTheApp.SystemConfig.MaxRecentFileList;
            if( m_MaxFileCount < m_arrRecentFileList.Count)
            {
                int iTrimCount = m_arrRecentFileList.Count - m_MaxFileCount;
                m_arrRecentFileList.RemoveRange(m_MaxFileCount, iTrimCount);
                
                UpdateApplicationMenu();
            }
        }

        private void UpdateApplicationMenu()
        {
            if( null != mnuRecentFile )
            {
                // The loop ends because disposing a menu item removes it from its parent's
                // collection.
                while(0 != mnuRecentFile.MenuItems.Count)
                {
                    mnuRecentFile.MenuItems[0].Dispose();
                }
                mnuRecentFile.MenuItems.Clear();
            }
            else
            {
                // On the first rebuild the menu is fetched from the application. If it is still
                // null afterwards, an error is logged instead of adding items.
                m_appTheApp.GetMenuItem( KT_AppMenuItem.FILE_RECENT, out mnuRecentFile);
            }

            if( null != mnuRecentFile )
            {
                for(  int i = 0 ; i < m_arrRecentFileList.Count; i++)
                {
                    MenuItem mnu = new MenuItem( m_arrRecentFileList[i].ToString() );
                    // The handler reads back the item's text, so the full stored name is used as
                    // the menu caption.
                    mnu.Click += new System.EventHandler(OnRecentFileHandler);

                    // Adding at the current count keeps the list order, so the newest file is at
                    // the top.
                    mnuRecentFile.MenuItems.Add(mnuRecentFile.MenuItems.Count, mnu);
                }
            }
            else
            {
                CKT_ErrorObject.AddError( KT_ErrorSeverity.ID_ERROR,"NO_MENU_ITEM","");
            }
        }

        public bool GetFileToLoad(out string FileName)
        {
            FileName = m_sFileToLoad;
            return ( 0 != FileName.Length ); 
        }

        protected void OnRecentFileHandler(Object sender, System.EventArgs e)
        {
            // A sender that is not a menu item leaves the previous pending name unchanged, but the
            // event is still raised.
            if( sender is MenuItem )
            {
                MenuItem mnu = (MenuItem)sender;
                m_sFileToLoad = mnu.Text;
                mnu = null;
            }
            OnNewDocSelected();
        }
    
        public void Initialise(CKT_Application Application)
        {
            // Re-initialising detaches the close and count handlers from the previous application so
            // it is not saved twice and its configuration does not keep calling this list.
            if( null != m_appTheApp)
            {
                m_appTheApp.OnClose -= new CloseApp(OnCloseHandler);
                if( m_appTheApp.SystemConfig is IKT_SystemConfig_Events )
                    ((IKT_SystemConfig_Events)m_appTheApp.SystemConfig).OnRecentFileCountChanged -= new RecentFileCountChanged( ListCountChanged );
                m_appTheApp = null;
            }

            m_appTheApp = Application;
            m_appTheApp.OnClose += new CloseApp(OnCloseHandler);

            if( m_appTheApp.SystemConfig is IKT_SystemConfig_Events )
            {
                ((IKT_SystemConfig_Events)m_appTheApp.SystemConfig).OnRecentFileCountChanged +=new RecentFileCountChanged( ListCountChanged );
            }

            // The cap is used only as the initial capacity here. Saved names are loaded without
            // being trimmed to it.
            m_MaxFileCount = m_appTheApp.SystemConfig.MaxRecentFileList;

            if ( m_arrRecentFileList != null)
            {
                m_arrRecentFileList.Clear();
                m_arrRecentFileList = null;
            }
            
            m_arrRecentFileList = new System.Collections.ArrayList(m_MaxFileCount);

            try 
            {
                using( System.Data.DataSet ds = new System.Data.DataSet())
                {
                    // The file name is appended directly, so ApplicationDirectory must end with a
                    // path separator.
                    ds.ReadXml(m_appTheApp.ApplicationDirectory + "config.xml");

                    // If the file has no RecentFileList table, the indexer yields null. The
                    // resulting NullReferenceException is swallowed below, which leaves the list
                    // empty.
                    foreach (System.Data.DataRow row in ds.Tables["RecentFileList"].Rows)
                    {  
                        m_arrRecentFileList.Add(row["Location"].ToString());
                    }
                }
            }
            catch( XmlException e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING,e.Message,"Initialise","RecentFileList.Initialise", "RenveNia");
            }
            catch( System.IO.FileNotFoundException e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING,e.Message,"Initialsie","RecentFileList.Initialise", "RenveNia");
            }
            catch( NullReferenceException )
            {
            }
                
            if( 0 < m_arrRecentFileList.Count )
            {
                // The newest saved file becomes the pending file. The menu is built only when
                // there is at least one entry.
                m_sFileToLoad = m_arrRecentFileList[0].ToString();
                UpdateApplicationMenu();  
            }
        }

        void OnCloseHandler()
        {
            // Saving comes first because SaveFileList needs m_appTheApp for the directory, and the
            // reference is cleared below.
            SaveFileList();
        
            if( null != m_appTheApp )
            {
                m_appTheApp.OnClose -= new CloseApp (OnCloseHandler);

                if( m_appTheApp.SystemConfig is IKT_SystemConfig_Events )
                {
                    ((IKT_SystemConfig_Events)m_appTheApp.SystemConfig).OnRecentFileCountChanged -= new RecentFileCountChanged( ListCountChanged );
                }
                
                m_appTheApp = null;
            }

            if( null != mnuRecentFile)
            {
                while(0 != mnuRecentFile.MenuItems.Count)
                {
                    mnuRecentFile.MenuItems[0].Dispose();
                }
                mnuRecentFile.MenuItems.Clear();
                mnuRecentFile.Dispose();
                mnuRecentFile = null;
            }
        }

        private void SaveFileList()
        {
            try
            {
                //remove existing xml data
                using( System.Data.DataSet ds = new System.Data.DataSet())
                {
                    // The whole config is read and only the RecentFileList table is replaced, so
                    // other tables in config.xml are written back unchanged. If the file cannot be
                    // read, nothing is written.
                    ds.ReadXml(m_appTheApp.ApplicationDirectory + "config.xml");

                    if( ds.Tables.Contains("RecentFileList"))
                    {
                        ds.Tables["RecentFileList"].Clear();
                    }
                    else
                    {
                        // A missing table is created with the single Location column that
                        // Initialise reads back.
                        ds.Tables.Add("RecentFileList");
                        ds.Tables["RecentFileList"].Columns.Add("Location");
                    }
            
                    DataRow newRow;
            
                    //rebuild
                    foreach (string sFile in m_arrRecentFileList)
                    {  
                        newRow = ds.Tables["RecentFileList"].NewRow();
                                                                
                        newRow["Location"] = sFile.ToString();
                        ds.Tables["RecentFileList"].Rows.Add(newRow);
                    }
                        
                    //output
                    ds.AcceptChanges();
                    ds.WriteXml(m_appTheApp.ApplicationDirectory + "config.xml");
                }
            }
            catch( System.Xml.XmlException e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING,e.Message,"Saving Recent File List", "RecentFileList.SaveFileList", "RenveNia");
            }
            catch( System.IO.FileNotFoundException e)
            {
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING,e.Message,"Saving Recent File List", "RecentFileList.SaveFileList", "RenveNia");
            }
            catch( Exception e)
            {
                // Every other failure is logged as a warning, so the list not being saved does not
                // stop the application from closing.
                CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING,e.Message,"Saving Recent File List", "RecentFileList.SaveFileList", "RenveNia");
            }
        }

    }
}
