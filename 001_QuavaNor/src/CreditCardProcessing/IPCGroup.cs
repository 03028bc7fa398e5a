using System.Drawing;
using System.Windows.Forms;

namespace QuavaNor.CreditCardProcessing
{
	/// <summary>
	/// Group box that paints only its caption unless the group is shown.
	/// </summary>
	public class IPCGroup : System.Windows.Forms.GroupBox
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// While this is false, OnPaint skips the GroupBox painting and draws only the caption
		/// text.
		/// </summary>
		private bool _showGroup = false;

		public IPCGroup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		protected override void OnPaint(PaintEventArgs args)
		{
			// The caption is drawn in black at a fixed 5,5 offset with the control's font,
			// whatever ForeColor is set to.
			if (_showGroup)
				base.OnPaint(args);
			else
				args.Graphics.DrawString(this.Text, this.Font, new SolidBrush(Color.Black), 5, 5);
		}


	}
}
