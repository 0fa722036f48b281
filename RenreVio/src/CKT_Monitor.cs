using RenreVioCommsLib;

namespace RenreVio
{
	public delegate void			LevelChanged( int Level );

	/// <summary>
	/// Holds the monitored level and clip state and raises events when they change.
	/// </summary>
	public class CKT_Monitor : IKT_Monitor
	{
        /// <summary>
        /// Raised on the setter's thread; subscribers that update controls may need to marshal to
        /// the UI thread.
        /// </summary>
        public event LevelChanged   OnLevelChanged;
        public event ClipChanged    OnClipChanged;
		private int m_Level;
		private bool m_Clip;

		public CKT_Monitor()
		{
		}		

		public int Level
		{
			get{ return m_Level;}
			set
			{ 
				// 0 and 1 are raised even when unchanged, so repeated writes of them fire every
				// time; other values fire only on change.
				if((value != m_Level) || // Level changed 
				  (value == 1) ||    // level at 1 or 0 is always reported
				  (value == 0))				
				{
					m_Level = value;
					if( OnLevelChanged != null)
					{
						OnLevelChanged(m_Level);
					}
				}
			}	
		}

		public bool Clip
		{
			get{ return m_Clip;}
			set
			{ 
				// Clip raises only on a real change, unlike Level.
				if( value != m_Clip )                   // Clip changed
				{				
					m_Clip = value;
					if( OnClipChanged != null )
					{
						OnClipChanged(m_Clip);
					}
				}
			}
		}
	}
}
