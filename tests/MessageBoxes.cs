using System;
using System.Collections;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// Answers the message boxes that the code under test shows, and records their text.
	/// </summary>
	public class MessageBoxes : IDisposable
	{
		public System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
		DialogResult m_Answer;
		Timer m_Timer = new Timer();

		public MessageBoxes(DialogResult Answer = DialogResult.OK)
		{
			m_Answer = Answer;
			m_Timer.Interval = 50;
			m_Timer.Tick += delegate
			{
				foreach (Form form in new ArrayList(Application.OpenForms))
				{
					if (form.GetType().Name == "MessageBoxForm")
					{
						Shown.Add(form.Text);
						form.DialogResult = m_Answer;
						form.Close();
					}
				}
			};
			m_Timer.Start();
		}

		public void Dispose()
		{
			m_Timer.Dispose();
		}
	}
}
