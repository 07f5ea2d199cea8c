using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanriTo.UI
{
	/// <summary>
	/// A label that shows its image at the left with the text after it.
	/// </summary>
	class ImageLabel : Label
	{
		public ImageLabel()
		{
			AutoSize = true;
			ImageAlign = ContentAlignment.MiddleLeft;
		}

		public new Image Image
		{
			get { return base.Image; }
			set
			{
				base.Image = value;
				Padding = new Padding(value != null ? value.Width + 2 : 0, 0, 0, 0);
			}
		}
	}
}
