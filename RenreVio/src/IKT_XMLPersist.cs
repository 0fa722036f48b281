using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace RenreVio
{
	/// <summary>
	/// Streaming XML persistence: the caller puts the reader or writer on the object's element
	/// and the object reads or writes its own attributes and children.
	/// </summary>
	public interface IKT_XMLPersist
	{
		bool ReadXML(XmlReader xmlFileReader);
		bool WriteXML(XmlWriter xmlFileWriter);
	}

	/// <summary>
	/// Takes a snapshot of an object's state and puts it back, so a dialog's Cancel can undo
	/// its edits.
	/// </summary>
	public interface IKT_Memento
	{
		void StoreState();
		void RestoreState();
	}

	/// <summary>
	/// The COM IPersistStream interface, in its vtable order, for business objects that save
	/// themselves into a stream.
	/// </summary>
	[ComImport, Guid("00000109-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IPersistStream
	{
		void GetClassID(out Guid pClassID);
		[PreserveSig] int IsDirty();
		void Load(UCOMIStream pStm);
		void Save(UCOMIStream pStm, int fClearDirty);
		void GetSizeMax(out long pcbSize);
	}
}
