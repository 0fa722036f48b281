/*
 * Contract for the host application that gives devices and documents its status bar, menus,
 * toolbar, comms manager, system configuration, templates, recent files, global device list and
 * version details.
 */
using System.Windows.Forms;
using System.Collections;

namespace RenreVio
{
	public interface IKT_Application
	{
		StatusBar theStatusBar{get;}
		MainMenu theMainMenu{get;}
		ToolBar theToolbar{get;}
		void AddDocumentTemplate(IKT_DocumentTemplate NewTemplate);
		void RemoveDocumentTemplate(IKT_DocumentTemplate Template);
		IKT_CommsManager CommsManager{get;}
		IKT_SystemConfig SystemConfig{get;}
		void UpdateRecentFileList(string FileName);
		bool GetNewDocumentFileName(ref string FileName);
		IKT_Document ActiveDocument{get;set;}
		/// <summary>
		/// Returns the menu item through the out parameter and reports success as a bool;
		/// CKT_Devices uses it to find the Tools, Add Device and Remove Device menus.
		/// </summary>
		bool GetMenuItem(KT_AppMenuItem MenuItemID, out MenuItem theMenuItem);
		bool GetToolbarItem(KT_AppToolbarItem ToolbarItemID, out ToolBarButton theToolbarButton);
		IKT_GlobalDeviceList GlobalDeviceList{get;}
		string ApplicationDirectory{get;}
		string ApplicationName{get;}
		ArrayList InstalledFileVersionInfos{get;}
	}
}
