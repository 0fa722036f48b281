/*
 * Disposable contract for detecting devices on a named port into a supplied hashtable.
 */
using System;
using System.Collections;
namespace RenreVio
{
	public interface IKT_Detectable : IDisposable
	{
		bool Detect(string PortName, ref Hashtable Devices);
	}
}
