using System;
using System.Collections;
using System.Drawing;

namespace RenreVio
{
	/// <summary>
	/// One open document, a form holding the devices of a system.
	/// </summary>
	public interface IKT_Document
	{
		IKT_Application theApplication{get;set;}
		string DocumentName{get;set;}
		string FilePath{get;set;}
		bool IsDirty{get;}
		bool IsNamed{get;}
		IKT_DocumentTemplate DocumentTemplate{get;}
		bool InitialiseDocument(IKT_Application theApplication);
		bool AddDevice(IKT_Device newDevice);
		bool CloseDocument();
		bool LoadFile();
		bool SaveFile();
		void OnBeforeClose();
		void OnPostCreation();
	}

	/// <summary>
	/// Lets the comms manager read and write the unit to port assignments of a document.
	/// </summary>
	public interface IKT_Document2
	{
		ArrayList PortConfigurations{get;set;}
	}

	/// <summary>
	/// Device counts for the add device limits.
	/// </summary>
	public interface IKT_Document3
	{
		int DeviceCount{get;}
		short DeviceTypeInstanceCount(string DeviceTypeName);
	}

	/// <summary>
	/// Device count checks.
	/// </summary>
	public interface IKT_Document4
	{
		void CheckNumberOfDevices();
	}

	/// <summary>
	/// Unit numbers, stroke grouping, fixed devices and taking the whole document on and off
	/// line.
	/// </summary>
	public interface IKT_Document5 : IKT_GlobalOnLineDevice
	{
		RenreVio.GroupManager.IKT_DocumentGroupManager DocumentGroupManager{get;}
		bool AddNonUserRemovableDevice(IKT_NonUserRemovableDevice newDevice);
		bool RemoveNonUserRemovableDevice(IKT_NonUserRemovableDevice OldDevice);
		int NonUserRemovableDeviceCount{get;}
	}

	/// <summary>
	/// Tells the host when a document closes.
	/// </summary>
	public interface IKT_Document_Events
	{
		event DocumentClose OnDocumentClose;
	}

	/// <summary>
	/// Hands out the unit numbers 1 to 32 of a document.
	/// </summary>
	public interface IKT_UnitNumberGenerator
	{
		string[] UnusedUnitNumbers{get;}
		short GetNextFreeUnitNumber();
		short GetLastFreeUnitNumber();
		short GetNextFreeUnitNumber(short Current);
		short GetPreviousFreeUnitNumber(short Current);
		short ReturnUnitNumber{set;}
		bool SwapUnitNumber(short oldUnitNumber, short newUnitNumber);
	}

	/// <summary>
	/// The host's collection of open documents.
	/// </summary>
	public interface IKT_Documents
	{
		IKT_Application theApplication{get;set;}
		void Add(IKT_Document newDocument);
		bool CloseAll();
		void SaveAll();
		void SaveActiveDoc(string FileName);
		int Count{get;}
		bool CloseActiveDocument();
		IKT_Document ActiveDocument{get;set;}
	}

	/// <summary>
	/// Describes a kind of document for File New and the file dialogs; ClassID names the class
	/// that creates the document.
	/// </summary>
	public interface IKT_DocumentTemplate
	{
		string DocumentTemplateName{get;set;}
		string ClassID{get;set;}
		bool Workspace{get;set;}
		Bitmap DocumentBitmap{get;set;}
		string FileExtension{get;set;}
		string FileFilter{get;set;}
		void Initialise(string DocumentTemplateName, string ClassID, Bitmap TemplateBitmap, bool Workspace, string FileExtension, string FileFilter);
	}
}
