/*
 * Event data carrying a File string and a RecordNum integer, both freely settable.
 */
using System;

namespace VALNEVIK.Huxley.UpgradeUtility
{
	public class StatusChangedEventArgs : EventArgs
	{
		public string File { get; set; }
		public int RecordNum { get; set; }
	}
}
