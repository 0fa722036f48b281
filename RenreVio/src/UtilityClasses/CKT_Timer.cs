using System;
using System.Threading;

namespace RenreVio.UtilityClasses
{
	/// <summary>
	/// Raises Elapsed periodically from its own thread.
	/// </summary>
	public class CKT_Timer
	{
		public event TimerDelagate Elapsed;
		private Thread m_TimerThread;
		
		private bool bExit = false;
		private int m_SleepTime = 200;

		// counter to ensure we are destroying threads and not accumulating them
		private static int RefCount = 0;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public CKT_Timer()
		{
			// The thread starts in the constructor, so Elapsed may fire about one interval after
			// construction, even before a handler is attached.
			ThreadStart theDelegate = new ThreadStart(TimerLoop);
			m_TimerThread = new Thread(theDelegate);
			m_TimerThread.Priority = ThreadPriority.Normal; 
			m_TimerThread.ApartmentState = ApartmentState.MTA;
			m_TimerThread.Name = "MeterTimerThread";
			m_TimerThread.Start();
		}

		/// <summary>
		/// Timer loop that causes the meter to update every so often
		/// </summary>
		private void TimerLoop()
		{
			// bExit is not volatile, so Close stops the loop only after the current sleep and
			// callback finish.
			while(bExit == false) // continue until we are told that the application is exiting
			{
				Thread.Sleep(m_SleepTime);

				// Actual the calling of the app for an update, through a copy that another thread
				// cannot empty between the test and the call
				TimerDelagate elapsed = Elapsed;
				if(elapsed != null)
					elapsed(); 
			}
		}


		public void Close()
		{
			bExit = true;
		}

		/// <summary>
		/// Allow interval to vary
		/// </summary>
		public int Interval
		{
			get {return m_SleepTime;}
			// Takes effect from the next sleep onward; Thread.Sleep throws on negative values
			// other than -1.
			set {m_SleepTime = value;}
		}

		public void Dispose()
		{
			// RefCount is never incremented in this class, so it only goes negative here.
			CKT_Timer.RefCount--;
			this.Close();
			GC.SuppressFinalize(this);
		}
		public delegate void TimerDelagate();

	}
}
