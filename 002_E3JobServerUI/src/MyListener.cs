/*
 * Hooks an existing control's window handle and raises OnScroll, with that control as sender,
 * whenever a vertical scroll message arrives.
 */
using System;
using System.Windows.Forms;

namespace E3JobServerUI {
	
	/// <summary>
	/// Control scroll requests for listBox.
	/// </summary>
	class MyListener : NativeWindow {
		private const int WM_VSCROLL = 0x0115;

		protected Control ctrl;
		public event System.EventHandler OnScroll;

		public MyListener(Control ctrl) {
			AssignHandle(ctrl.Handle);
			this.ctrl = ctrl;
		}

		protected override void WndProc(ref Message m) {
			if (m.Msg == WM_VSCROLL) {
				if (OnScroll != null)
					OnScroll(ctrl, new EventArgs());
			}

			// Passing every message on keeps the control scrolling normally.
			base.WndProc(ref m);
		}
	}
}
