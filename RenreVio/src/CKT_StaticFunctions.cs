using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace RenreVio
{
	/// <summary>
	/// This is a little group of "C" functions I've written to make caculations
	/// 
	/// </summary>
	public abstract class CKT_StaticFunctions
	{

		/// <summary>
		/// DownSingleDatagridCursor( Int32 Current, Int32 count, DataGrid ) will move the DataGrid selected
		/// row down one row
		/// </summary>
		/// <param name="Current"></param>
		/// <param name="count"></param>
		/// <param name="grid"></param>
		static public void DownSingleDatagridCursor( Int32 Current,Int32 count,System.Windows.Forms.DataGrid grid )
		{
			try
			{
				// A single-row grid is left as it is. The finally block still repaints.
				if (1 != count)
				{
					grid.UnSelect( Current );

					// Wraps from the last row to row 0. Example: with count 5, Current 4 moves to
					// row 0 and Current 2 moves to row 3.
					if ( Current == count-1 )
					{	// Last Item
						grid.CurrentCell = new DataGridCell( 0,1 );
						grid.Select(0);
					}
					else
					{	// Jump Down 1 Row						

						grid.CurrentCell = new DataGridCell( Current+1,1 );
						grid.Select( Current+1 );
					}
				}
			} 
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"List Navigation Error"
					);
			} 
			finally
			{
				grid.Invalidate();
				// Blocks the calling thread for 10 ms on every move.
				System.Threading.Thread.Sleep( 10 );
			}
		}


		/// <summary>
		/// UpSingleDatagridCursor ( Int32 Current, Int32 count, DataGrid ) will move the DataGrid selected
		/// row up one row
		/// </summary>
		/// <param name="Current"></param>
		/// <param name="count"></param>
		/// <param name="grid"></param>

		static public void UpSingleDatagridCursor( Int32 Current, Int32 count, System.Windows.Forms.DataGrid grid )
		{
			try
			{
				if (1 != count)
				{
					grid.UnSelect( Current );

					// Wraps from row 0 to the last row. Example: with count 5, Current 0 moves to
					// row 4.
					if ( Current == 0 )
					{	// Wrap to the Last Item
						grid.CurrentCell = new DataGridCell( count-1,0 );
						grid.Select( count-1 );
					}
					else
					{	
						grid.CurrentCell = new DataGridCell( Current-1,0 );
						grid.Select( Current-1 );
					}
				}
			} 
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
																				ex.Message,
																				"List Navigation Error"
																				);
			} 
			finally
			{
				grid.Invalidate();
				System.Threading.Thread.Sleep( 10 );
			}
		}


		/// <summary>
		/// CursorWaiting() will change the cursor to the "Wait" Cursor
		/// </summary>
		static public void CursorWaiting()
		{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
					// Hide and Show are called as a pair, so the cursor's display count is left
					// unchanged.
					System.Windows.Forms.Cursor.Hide();
					System.Windows.Forms.Cursor.Show();
		}


		/// <summary>
		/// CursorDefault() will change the cursor to the "Default" Cursor
		/// </summary>		
		static public void CursorDefault()
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			System.Windows.Forms.Cursor.Hide();
			System.Windows.Forms.Cursor.Show();
		} 


		/// <summary>
		/// This function will get any outstanding Windows Events that are on the
		/// Applications message queue.
		/// </summary>
		static public void DoOutstandingEvents()
		{
			// DoEvents can run handlers that change the cursor, so the saved cursor is put back
			// afterwards.
			System.Windows.Forms.Cursor cursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Application.DoEvents();
			System.Windows.Forms.Cursor.Current  = cursor;

			System.Windows.Forms.Cursor.Hide();
			System.Windows.Forms.Cursor.Show();
	
			cursor = null;
		} 


		/// <summary>
		/// Finds the class that a ProgID names. Uses the COM class registry where the runtime has
		/// one, and otherwise the class whose ProgId attribute or full name matches, among the
		/// loaded assemblies and then the assemblies in the application's folder.
		/// </summary>
		/// <param name="ProgID">ProgID or full class name</param>
		/// <returns>the class, or null when none matches</returns>
		static public Type GetTypeFromProgID(string ProgID)
		{
			try
			{
				Type comType = Type.GetTypeFromProgID(ProgID);
				if (null != comType)
				{
					return comType;
				}
			}
			catch (NotImplementedException)
			{
				// No COM class registry on this runtime
			}

			ArrayList assemblies = new ArrayList(AppDomain.CurrentDomain.GetAssemblies());
			Type found = FindProgID(assemblies, ProgID);
			if (null == found)
			{
				assemblies.Clear();
				string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory);
				foreach (string file in files)
				{
					if (file.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
					{
						try
						{
							assemblies.Add(Assembly.LoadFrom(file));
						}
						catch (Exception)
						{
							// Not a managed assembly
						}
					}
				}
				found = FindProgID(assemblies, ProgID);
			}
			return found;
		}

		/// <summary>
		/// The class among these assemblies whose ProgId attribute or full name is ProgID.
		/// </summary>
		static private Type FindProgID(ArrayList assemblies, string ProgID)
		{
			foreach (Assembly assembly in assemblies)
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException ex)
				{
					types = ex.Types;
				}
				foreach (Type type in types)
				{
					if (null == type)
					{
						continue;
					}
					ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
					if ((null != progId && progId.Value == ProgID) || type.FullName == ProgID)
					{
						return type;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// hidden default constructor
		/// </summary>
		protected CKT_StaticFunctions()
		{		  
		}
	}
}
