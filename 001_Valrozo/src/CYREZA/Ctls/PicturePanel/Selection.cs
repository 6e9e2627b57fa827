/*
 * Three event-argument classes carry selection changes in a picture panel. They carry the cause,
 * the old and new selection rectangles, and, for inset-image actions, the images involved plus a
 * flag that handlers can set. Each class stores the values it is given in its constructor
 * unchanged, and only the Consumed flag can be changed later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Ctls.PicturePanel {
  /// <summary>
  /// Raised when the selection rectangle changes; Cause tells what kind of action produced the
  /// change.
  /// </summary>
  public class SelectionChangedEventArgs : EventArgs {
    private SelectionCause m_selectionCause;
    private Rectangle      m_oldSelection;
    private Rectangle      m_newSelection;

    public SelectionChangedEventArgs( SelectionCause aSelectionCause, Rectangle anOldSelection, Rectangle aNewSelection ) {
      m_selectionCause = aSelectionCause;
      m_oldSelection = anOldSelection;
      m_newSelection = aNewSelection;
    }
    public SelectionCause Cause {
      get { return m_selectionCause; }
    }
    public Rectangle OldSelection {
      get { return m_oldSelection; }
    }
    public Rectangle NewSelection {
      get { return m_newSelection; }
    }
  }

  /// <summary>
  /// Holds the same selection in two forms, unscaled and scaled; the two values are stored as
  /// passed, and no conversion between them happens here.
  /// </summary>
  public class ContinuousSelectionChangedEventArgs : EventArgs {
    private Rectangle m_unscaledSelection;
    private Rectangle m_scaledSelection;

    public ContinuousSelectionChangedEventArgs(Rectangle anUnscaledSelection, Rectangle aScaledSelection) {
      m_unscaledSelection = anUnscaledSelection;
      m_scaledSelection = aScaledSelection;
    }

    public Rectangle UnscaledSelection {
      get { return m_unscaledSelection; }
    }
    public Rectangle ScaledSelection {
      get { return m_scaledSelection; }
    }
  }

  public class InsetImageActionDoneEventArgs : EventArgs {
    private InsetImageActionType m_isActionType;
    /// <summary>
    /// Image is a reference type, so this field and the one below hold references to the caller's
    /// images, not copies.
    /// </summary>
    private Image                m_oriImage;
    private Image                m_oriInsetImage;
    private Rectangle            m_oldSelection;
    private Rectangle            m_newSelection;
    /// <summary>
    /// Starts false in the constructor, and the setter is the only way it becomes true, so a
    /// handler sets it to report that it has dealt with the action.
    /// </summary>
    private bool                 m_consumed;

    public InsetImageActionDoneEventArgs(InsetImageActionType anActionType, Image anOriImage, Image anOriInsetImage, Rectangle anOldSelection, Rectangle aNewSelection) {
      m_isActionType = anActionType;
      m_oriImage = anOriImage;
      m_oriInsetImage = anOriInsetImage;
      m_oldSelection = anOldSelection;
      m_newSelection = aNewSelection;
      m_consumed = false;
    }
    public InsetImageActionType ActionType {
      get { return m_isActionType; }
    }
    public Image OriImage {
      get { return m_oriImage; }
    }
    public Image OriInsetImage {
      get { return m_oriInsetImage; }
    }
    public Rectangle OldSelection {
      get { return m_oldSelection; }
    }
    public Rectangle NewSelection {
      get { return m_newSelection; }
    }
    public bool Consumed {
      get { return m_consumed; }
      set { m_consumed = value; }
    }
  }
}
