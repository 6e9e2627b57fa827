/*
 * Edits an image reference as a file path and draws a 16-pixel preview icon in a strip to the left
 * of the text. The preferred size and the client rectangle both reserve a 22-pixel strip (2 px
 * space, 16 px icon, 4 px space), and painting places the icon in it. When no image resolves, a
 * dashed rectangle marks the icon's place. Input is checked by resolving the reference to a file
 * path and checking that file; errors are shown in a message box. Internal resource references are
 * kept as they are instead of being resolved against the project.
 */
using System.ComponentModel;
using System.Drawing;
using Valrozo.CYREZA;
using Valrozo.CYREZA.IO;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Theme;
using Valrozo.Model;
using Valrozo.Exc;
using Valrozo.CYREZA.Help;
// MS REFS
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Valrozo.TypeLib.XML.TypeEditor
{
	public class CxImageRefEditor : FilePathEditor
	{
        #region Declarations

        private System.ComponentModel.IContainer components = null;

        #endregion // Declarations

        #region Lifecycle

        public CxImageRefEditor(System.Type aReferredType)
            : base(aReferredType)
        {
            L_Init();
        }

        protected override void Dispose(bool disposing) 
        {
            // Releases the container created in L_Init before base disposal.
            if (disposing) 
                {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        public override void L_Dispose()
        {
            // Keeps base disposal from running a second time.
            if (!L_IsDisposed)
            {
                base.L_Dispose();
            }
        }

        private void L_Init()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion // Lifecycle

        /// <summary>
		/// Checks the input of the edit control.
		/// </summary>
        public override bool IsValidInput()
        {
            try
            {
                // Validation reports failure by throwing; any StnException becomes a message box
                // and a false result.
                IsValidImageRef(this.EditingControl.Text);
                return true;
            }
            catch (StnException exc)
            {
                ShowInputErrorMessageBox(exc);
            }
            return false;
        }

        protected override string GetFullPathString(Project aProject, string aPath)
        {
            // An internal resource reference bypasses project path resolution.
            if (CXResMan.RM.IsInternalRef(aPath)) return aPath;
            return base.GetFullPathString(aProject, aPath);
        }

        private void IsValidImageRef(string anImageRefString)
        {
            string imageFilePath =
                    CXSystemDesign.GetTypedStandardImageName(anImageRefString);
            // A null or empty resolved path skips the file check, and the input passes.
            if (imageFilePath != null && imageFilePath.Length > 0)
            {
                try
                {
                    CXIOUtils.CheckFileRef(imageFilePath, true);
                }
                catch (CXStnException excFile)
                {
                    // Rewrapped as a StnException so that IsValidInput catches it, with a help
                    // topic for image path errors.
                    throw new StnException(excFile.Message,
                        excFile.Explanation,
                        new CXHelpAttribute("hdlgErrImageRefFilePath"));
                }
            }
        }

        protected override Size CalcPreferredSize ()
		{
			Size resultSize = base.CalcPreferredSize();
			// Add 2 pixel space and a 16 pixel icon at left and a 4 px space.
			resultSize.Width += 2 + 16 + 4;
            int imageHighOffset = 18; // 2 (padding top) + 16 (icon) + 2 (padding bottom)
            // Keeps the height at 18 px or more so that the icon and its padding fit.
            if (imageHighOffset > resultSize.Height)
                resultSize.Height = imageHighOffset;
            return resultSize;
        }

        protected override Rectangle GetClientRectangle()
        {
            Rectangle clientRectangle = base.GetClientRectangle();
            int imageAreaWidth = 2 + 16 + 4; // 2 px space +  16 px icon + 4 px space.
            clientRectangle.Width -= imageAreaWidth; // Use the client area on the right.
            // Example: a base rectangle at x=0 that is 100 px wide becomes a text area at x=22
            // that is 78 px wide.
            clientRectangle.Offset(imageAreaWidth, 0);
            return clientRectangle;
        }

        protected override void OnPaint (PaintEventArgs pe)
		{
			base.OnPaint (pe);
			Graphics graphics = pe.Graphics;
            Rectangle clientRectangle = GetClientRectangle();
            // Default icon size is 16 pixel.
            Size imageSize = new Size(16, 16);
			Image iconImage =
                CXSystemDesign.GetStandardSizeImageNoNullEntries(this.EditingControl.Text);
			if (iconImage != null)
			{
				// Images up to 16x16 are drawn at their own size; larger ones are scaled into
				// 16x16.
				if (iconImage.Width <= imageSize.Width && 
					iconImage.Height <= imageSize.Height)
					imageSize = iconImage.Size;
			}
			// Centers the icon vertically: a 20 px high area with a 16 px icon puts its top 2 px
			// down.
			int imageTop = clientRectangle.Top + 
				(int) Math.Ceiling((double)((clientRectangle.Height - imageSize.Height) / 2));
			// Steps back from the text area: with text starting at x=22, the icon starts at
			// 22-16-1-4 = 1.
			Rectangle target = new Rectangle(clientRectangle.Left - 16 - 1 - 4,
                imageTop, imageSize.Width, imageSize.Height);
			if (iconImage != null)
			{
				graphics.DrawImage(iconImage, target);
			}
			else
			{
				// Without an image, a dashed outline in the theme's dark control color shows the
				// empty icon slot.
				using (Pen pen = new Pen(CXUITheme.Colors.ControlDark.Value))
				{
					pen.DashStyle = DashStyle.Dash;
					graphics.DrawRectangle(pen, target);
				}
			}
		}
	}
}
