namespace Valrozo.CYREZA.Ctls.Tools.ToolBox
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
      
    using Valrozo.CYREZA.Theme;
    using Valrozo.CYREZA.Utils;
  
  public class CXSimpleToolBox : Control
  {
      #region constructor, destructor

      public CXSimpleToolBox()
      {
          // This call is required by the Windows.Forms Form Designer.
          InitializeComponent();

          SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
          SetStyle(ControlStyles.UserPaint, true);
          SetStyle(ControlStyles.AllPaintingInWmPaint, true);
          // Not selectable, so clicking the tool box never takes focus away from the control it
          // belongs to.
          SetStyle(ControlStyles.Selectable, false);

          // Add any constructor code after InitializeComponent call
          L_Init();
      }		// public CXSimpleToolBox

      /// <summary>
      /// Override clean up code.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
          if (disposing)
          {
              if (components != null)
              {
                  components.Dispose();
              }
          }
          base.Dispose(disposing);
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

      protected bool L_IsDisposed
      {
          get
          {
              return (this.m_disposed);
          }
      }

      /// <summary>
      /// Da dieser tptbr.L_Dispose eine Property 'ToolTip' blockiert, sollten alle 
      /// ToolTipControls vor diesem Aufruf freigegeben werden.
      /// </summary>
      public virtual void L_Dispose()
      {
          if (!L_IsDisposed)
          {
              CXToolBoxButton child;
              foreach (Control baseChild in Controls)
              {
                  child = baseChild as CXToolBoxButton;
                  if (child != null)
                  {
                      child.MouseLeave -= new EventHandler(OnMouseLeave_ToolBarButton);
                      child.L_Dispose();
                  }
              }
              Controls.Clear();
              m_disposed = true;
          }
      }		// public virtual void L_Dispose

      private void L_Init()
      {
          m_disposed = false;
          m_containerRectCache = Rectangle.Empty;
      }
      #endregion

      #region properties

      private static int Cyreza_Btn_Extension_Vert
      {
          get
          {
              // Worked out once and cached; zero means not yet computed. The constants give 2 + 9
              // + 2 = 13.
              if (sm_cyrezaBtnExtensionVert == 0)
              {
                  sm_cyrezaBtnExtensionVert = CYREZA_BTN_BORDER_WIDTH * 2 + CYREZA_BTN_IM_SIZE + CYREZA_BTN_PADDING_VERT_MIN * 2;
              }
              return (sm_cyrezaBtnExtensionVert);
          }
      }

      private static int Cyreza_Btn_Extension_Hori
      {
          get
          {
              // Cached the same way: 2 + 9 + 10 = 21 pixels per button.
              if (sm_cyrezaBtnExtensionHori == 0)
              {
                  sm_cyrezaBtnExtensionHori = CYREZA_BTN_BORDER_WIDTH * 2 + CYREZA_BTN_IM_SIZE + CYREZA_BTN_PADDING_HORI_MIN * 2;
              }
              return (sm_cyrezaBtnExtensionHori);
          }
      }

      public Size L_PreferredSize
      {
          get
          {
              // Size.Empty means the cache is stale; AddButton resets it. With three buttons the
              // size is 3 * 21 + 2 = 65 wide and 13 + 2 = 15 high.
              if (m_prefSize == Size.Empty)
              {
                  // Counts every child control, while only the tool box buttons are placed side by
                  // side.
                  int iWidth = (Controls.Count) * (Cyreza_Btn_Extension_Hori) + 2 * CYREZA_TOOLBOX_PADDING;
                  int iHeight = Cyreza_Btn_Extension_Vert + 2 * CYREZA_TOOLBOX_PADDING;

                  m_prefSize = new Size(iWidth, iHeight);
              }
              return ((Size)m_prefSize);
          }
      }
      #endregion

      #region operational methods

      /// <summary>
      ///		Add a button to this model.
      /// </summary>
      /// <param name="aBtn">as name above</param>
      public void AddButton(CXToolBoxButton aBtn)
      {
          Controls.Add(aBtn);
          aBtn.MouseLeave += new EventHandler(OnMouseLeave_ToolBarButton);
          // Clears both caches so the next paint works out the bounds again for the new button
          // count.
          m_prefSize = Size.Empty;
          m_containerRectCache = Rectangle.Empty;
          this.Width = this.L_PreferredSize.Width;
      }		// public void AddButton

      /// <summary>
      /// Resize the button according to strip measures.
      /// </summary>
      /// <param name="aContHeight">The height either from container or from paint rect.</param>
      private void AdjustButtons(int aContHeight)
      {
          int iIdx = 0;
          int iBtnHeight = aContHeight - 2 * CYREZA_TOOLBOX_PADDING;

          CXToolBoxButton child;
          foreach (Control baseChild in Controls)
          {
              child = baseChild as CXToolBoxButton;
              if (child != null)
              {
                  // Buttons are placed left to right in the order they were added, each as wide as
                  // the horizontal extension and as tall as the container minus the padding.
                  child.Bounds = new Rectangle(CYREZA_TOOLBOX_PADDING + iIdx * Cyreza_Btn_Extension_Hori,
                      CYREZA_TOOLBOX_PADDING, Cyreza_Btn_Extension_Hori, iBtnHeight);
                  ++iIdx;
              }
          }
      }		// private void AdjustButtons

      /// <summary>
      /// Adjust the bounds always, in cases, the rect given as paint clip 
      /// rectangle has changed.
      /// </summary>
      /// <param name="aContainerRect">News if tabcontrol has enlarged.</param>
      private void AdjustBoundsFromClipRect(Rectangle aContainerRect)
      {
          // Bounds are changed only when the clip rectangle changes, because setting Bounds raises
          // Resize and leads to another paint.
          if (!aContainerRect.Equals(m_containerRectCache))
          {
              int iOffset = aContainerRect.Height;
              Size smPref = this.L_PreferredSize;
              // Right-aligned inside the container and as tall as it.
              Bounds = new Rectangle(aContainerRect.Right - smPref.Width,
                  aContainerRect.Top, smPref.Width, iOffset);
              AdjustButtons(Bounds.Height);
              m_containerRectCache = new Rectangle(aContainerRect.Location, aContainerRect.Size);
          }
      }
      #endregion

      #region paint

      internal void L_Paint(Graphics aGrfx, Rectangle aContainerRect)
      {
          foreach (Control baseChild in Controls)
          {
              CXToolBoxButton child = baseChild as CXToolBoxButton;
              if (child != null)
              {
                  child.L_Paint(aGrfx, this.Bounds);
              }
          }
      }


      /// <summary>
      /// Catch the first paint, it is the background. Use it to really adjust
      /// the buttons to the model's size.
      /// </summary>
      /// <param name="pea">EventArgs for Paint</param>
      internal void PaintBackground(PaintEventArgs pea)
      {
          AdjustBoundsFromClipRect(pea.ClipRectangle);
      }


      /// <see cref="System.Windows.Forms.Control.OnResize">Overwridden</see>
      protected override void OnResize(EventArgs e)
      {
          base.OnResize(e);
          AdjustButtons(this.Height);
      }		// protected override void OnResize
      #endregion

      #region events

      /// <summary>
      /// For the 'Container', this control owns, to remove the hover state.
      /// Generate an OnMouseLeave event for this control.
      /// </summary>
      /// <param name="sender">The one lost the hover state.</param>
      /// <param name="e">As always</param>
      private void OnMouseLeave_ToolBarButton(object sender, EventArgs e)
      {
          // Passed on as the tool box's own MouseLeave, so its owner can clear the hover state.
          OnMouseLeave(e);
      }	// private void OnMouseLeave_ToolBarButton
      #endregion

      #region attributes

      private const int CYREZA_TOOLBOX_PADDING = 1;
      private const int CYREZA_BTN_BORDER_WIDTH = 1;
      private const int CYREZA_BTN_PADDING_VERT_MIN = 1;
      private const int CYREZA_BTN_PADDING_HORI_MIN = 5;
      private const int CYREZA_BTN_IM_SIZE = 9;

      private static int sm_cyrezaBtnExtensionVert;
      private static int sm_cyrezaBtnExtensionHori;

        private Size m_prefSize;
        private Rectangle m_containerRectCache;
        private bool m_disposed;


        private System.ComponentModel.Container components = null;
        #endregion
  }
}
