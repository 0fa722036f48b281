using System.Drawing;
using System.Windows.Forms;

namespace RenreVio
{
	/// <summary>
	/// The application's system configuration dialog: its settings, the events of its pages
	/// and the pages others add to it.
	/// </summary>
	public interface IKT_SystemConfig : IKT_SystemConfig_Events, IKT_SystemConfig_Properties
	{
		string ApplicationName{get;set;}
		Font ApplicationFont{get;set;}
		string FilePath{get;set;}
		string BackupPath{get;set;}
		bool UseLastFile{get;set;}
		short MaxRecentFileList{get;set;}
		bool InitialiseSystemConfig(IKT_Application theApplication);
	}

	/// <summary>
	/// Events of the system configuration dialog.
	/// </summary>
	public interface IKT_SystemConfig_Events
	{
		event RecentFileCountChanged OnRecentFileCountChanged;
		event OKPressed OnOKPressed;
		event PageLoad OnPageLoad;
		event CancelPressed OnCancelPressed;
	}

	/// <summary>
	/// Lets others add their pages to the system configuration dialog.
	/// </summary>
	public interface IKT_SystemConfig_Properties
	{
		bool AddPropertyNode(TreeNode NewNode);
		bool AddPropertyNode(string ParentNodeName, TreeNode NewNode);
		bool RemovePropertyNode(TreeNode DeleteNode);
		bool EnableForm{set;}
		string UpdateStatusBar{set;}
	}

	/// <summary>
	/// Lets others add their pages to the firmware upgrade dialog.
	/// </summary>
	public interface IKT_FirmwareUpgrade_Properties
	{
		bool AddPropertyNode(TreeNode NewNode);
		bool AddPropertyNode(string ParentNodeName, TreeNode NewNode);
		bool RemovePropertyNode(TreeNode DeleteNode);
	}

	/// <summary>
	/// The progress list of a firmware upgrade page.
	/// </summary>
	public interface IKT_FirmwareUpgrade_StatusMessages
	{
		void InitialiseStatusBox();
		void UpdateStatus(string NewText);
	}
}
