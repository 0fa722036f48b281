using System;

namespace RenreVio.GroupManager
{
	public delegate void FileLoadingFinished();

	/// <summary>
	/// A document's registry of group managers, saved and loaded with the document in
	/// registration order.
	/// </summary>
	public interface IKT_DocumentGroupManager : IKT_XMLPersist, IDisposable
	{
		event FileLoadingFinished OnFileLoadingFinished;
		void RegisterGroupManager(IKT_GroupManager newGroupManager);
		void UnRegisterGroupManager(IKT_GroupManager oldGroupManager);
	}

	/// <summary>
	/// One persisted set of groups, supplied by a device or add in.
	/// </summary>
	public interface IKT_GroupManager : IKT_XMLPersist
	{
	}
}
