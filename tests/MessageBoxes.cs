using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Tests
{
	/// <summary>
	/// Answers the message boxes that the code under test shows, and records their titles;
	/// other dialogs are answered by the handler given for their class name.
	/// </summary>
	public class MessageBoxes : IDisposable
	{
		public List<string> Shown = new List<string>();
		public Dictionary<string, Action<Form>> Answers = new Dictionary<string, Action<Form>>();
		DialogResult m_Answer;
		Timer m_Timer = new Timer();
		List<Form> m_Answered = new List<Form>();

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
					else if (form.Visible && Answers.ContainsKey(form.GetType().Name) && !m_Answered.Contains(form))
					{
						m_Answered.Add(form);
						Form answered = form;
						// A dialog shown again is answered again.
						EventHandler hidden = null;
						hidden = delegate
						{
							if (!answered.Visible)
							{
								m_Answered.Remove(answered);
								answered.VisibleChanged -= hidden;
							}
						};
						form.VisibleChanged += hidden;
						// Run later, so that a dialog the answer opens is answered by a later tick.
						form.BeginInvoke(new MethodInvoker(delegate { Answers[answered.GetType().Name](answered); }));
					}
				}
			};
			m_Timer.Start();
		}

		/// <summary>The first control of this type on the form, searched in depth.</summary>
		public static T Find<T>(Control parent, Predicate<T> match = null) where T : Control
		{
			foreach (Control control in parent.Controls)
			{
				if (control is T && (null == match || match((T)control)))
				{
					return (T)control;
				}
				T found = Find<T>(control, match);
				if (null != found)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Clicks the button whose text, without its mnemonic, is Text.</summary>
		public static void Click(Control parent, string Text)
		{
			Find<Button>(parent, b => b.Text.Replace("&", "") == Text).PerformClick();
		}

		public void Dispose()
		{
			m_Timer.Dispose();
		}
	}
}
