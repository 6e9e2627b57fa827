using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Valrozo.CYREZA.Form
  {
  /**
  A <code>CXGenSubFormControl</code> is a exception tolerant base class for all STN subform controls of CRoadX.
  @ingroup UIFrameWork
  @see CXTabPage
  @see Valrozo.STN.Form.CXSubForm
  **/
  public class CXGenSubFormControl : ContainerControl
  {
   #region Events
   /**
   Occurs when the preferred sze has changed.
   **/
   public event EventHandler CXPreferredSizeChangedEvent;

   /**
   Occurs when the value has been accepted.
   **/
   public event EventHandler CXValueAcceptedEvent;
   #endregion //Events

  #region public
  #region constructor/destructor
    /**
    Creates a new instance of this class.
    **/
    public CXGenSubFormControl()
    {
     InitializeComponent();

     L_Init();
    }

   /**
   Clean up any resources being used.
   @param disposing <code>true</code> if managed resources should be disposed; otherwise, <code>false</code>.   
   **/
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

   /**
   Gets if this instance is disposed.
   @return <code>true</code> if this instance is disposed and in an illegal state, otherwise false.
   **/
   protected bool L_Disposed
    {
     get {return m_disposed;}
    }

   /**
   Disposes this instance and all it's control and membersl.	
   **/
   public virtual void L_Dispose()
    {
     // The flag makes L_Dispose run once; derived overrides check L_Disposed before releasing
     // their members and call this base last.
     if(!L_Disposed)
      {
       m_disposed = true;
      }
    }
  #endregion //constructor/destructor

  #region view mechanism
   /**
   Gets the preferred size of this form. 
   @returns The preferred size.
   @remarks This value needs not to be fixed neccessary.
   **/	
   public virtual Size L_PreferredSize
    {
     // Empty size means the base control states no preferred size; derived forms return their own.
     get { return Size.Empty;}
    }

   /**
   Gets the extension width, in pixels, of the preferred size. 
   @returns The extension width, in pixels.
   **/
   public virtual int GetPrefWidthExtension()
    {
     // By default the extension reserves room for a vertical scroll bar beside the preferred
     // width.
     return SystemInformation.VerticalScrollBarWidth;
    }

   /**
   Gets the extension height, in pixels, of the preferred size. 
   @returns The extension height, in pixels.
   **/
   public virtual int GetPrefHeightExtension()
    {
     return SystemInformation.HorizontalScrollBarHeight;
    }

   /**
   Gets if this sub form control could be closed.	
   @returns <code>true</code> if form could be closed, otherwise <code>false</code>. 
   **/
   public virtual bool CanClose()
    {
     // Closing is allowed by default; derived forms may veto it.
     return true;
    }

   /**
   Performs any neccessary show actions.	
   **/
   public virtual void PerformShowActions()
    {
    }

   /**
   Performs any specialized actions done when form is going to be hidden.	
   **/
   public virtual void PerformHidingActions()
    {
    }

   /**
   Performs a acceptance of the user input. 
   **/
   public virtual void PerformValueAccept()
    {
     // The base acceptance only raises CXValueAcceptedEvent; overrides should call it to keep
     // listeners notified.
     FireL_ValueAccepted();
    }

   /**
   Performs a control key pressed action.	
   @param aKey The key to be checked.
   @returns <code>true</code> if the message was processed, <code>false</code> if not.
   **/	
   public virtual bool PerformControlKey(System.Windows.Forms.Keys aKey)
    {
     // Returning false lets the caller keep handling the key.
     return false;
    }
  #endregion  //view mechanism
  #region miscellaneous
    /**
    Performs any actions which cause the focus getting to this user control in <code>OnShown()</code>.	
    @remarks By default nothing is done; derived controls set the focus in an overriden method. 
    **/
    public virtual void PerformFocusOnShow()
    {
    }
    #endregion  //miscellaneous
   #endregion  //public

   #region internal
   #region UITheme related
   /**
   Sets the UI specific colors.
   **/
   internal virtual void SetUIColors()
    {

    }
   #endregion  //UITheme related
   #endregion  //internal

   #region private
   #region variables
   //Is Disposed flag.
   private bool     m_disposed = false;

   //Required designer variable.
   private System.ComponentModel.Container components = null;
   #endregion  //variables

   #region events
   #region Firing
   /**
   Fires the L_PreferredSizeChanged event.
   **/
   protected void FireL_PreferredSizeChanged()
    {
     // Derived controls call this whenever their L_PreferredSize result may have changed so
     // containers can resize.
     OnL_PreferredSizeChanged(System.EventArgs.Empty);
    }
  #endregion  //Firing


  #region Hook up
    private void OnL_PreferredSizeChanged(EventArgs e)
    {
     //Notify any listeners.
     if(CXPreferredSizeChangedEvent != null)
      {
       CXPreferredSizeChangedEvent(this, e);
      }
    }
  #endregion  //Hook up

  #region Firing
   /**
   Fires the L_ValueAccepted event.
   **/
   protected void FireL_ValueAccepted()
    {
     OnL_ValueAccepted(System.EventArgs.Empty);
    }
  #endregion  //Firing


  #region Hook up
    private void OnL_ValueAccepted(EventArgs e)
    {
     //Notify any listeners.
     if(CXValueAcceptedEvent != null)
      {
       CXValueAcceptedEvent(this, e);
      }
    }
  #endregion  //Hook up
   #endregion  //events

    #region initialization
     #region generated

     #region private void InitializeComponent()
     /**
     The entry point for the designer.
     @remarks Do not use the code editor to modify the contents of this method.
     **/
     private void InitializeComponent()
     {
      this.components = new System.ComponentModel.Container();

     }
    #endregion  //private void InitializeComponent()
    #endregion  //generated

    #region private void L_Init()
    /**
    Intializes new instances of this class.
    **/
    private void L_Init()
    {

    }
    #endregion  //private void L_Init()
   #endregion  //initialization
   #endregion  //private
  }
  }
