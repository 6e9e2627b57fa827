using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Permissions;
using Valrozo.CYREZA.Ctls;
using Valrozo.CYREZA.PropStore;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Dialog.MessageBox;

namespace Valrozo.CYREZA.Form
{
  /// <summary>
  /// Erweiterung der Standard-Form-Klasse mit Erweiterungsfunktionen. 
  /// Ist die Erweiterung der Form-Klasse, die von allen Formularen benutzt werden soll.
  /// </summary>
  public class CXForm : System.Windows.Forms.Form, ICXSubFormEnabled, IMessageFilter
  {
    /// <summary>
    /// Sub-window currently shown for this form; null when none is open. Only one sub-window is
    /// open at a time, because showing a new one first closes the previous one.
    /// </summary>
    private ICXSubForm currSubForm;
    private bool savePref;
    /// <summary>
    /// Components whose state is restored in OnLoad and saved in OnClosing, both times before this
    /// form's own restoreState/saveState.
    /// </summary>
    private ArrayList statePersistComps;
    private System.ComponentModel.Container components = null;

  #region Main
  #region Init und Dispose

    public CXForm()
    {
      InitializeComponent();
      savePref = false;
      statePersistComps = new ArrayList();
    }

    /// <summary>
    /// Zerstört ggf. vorhandene Ressourcen.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if( components != null )
        {
          components.Dispose();
        }
        // The theme is a shared instance that outlives this form. Without unsubscribing, it would
        // keep the form alive and call SyncAppFont on a disposed form.
        CXUITheme.SInst.StandardAppFontChanged -= new EventHandler( OnStandardAppFontChanged_Theme );    
      }
      base.Dispose( disposing );
    }

  #endregion Init und Dispose
  #region Methoden
  
    /// <summary>
    /// Initialisierung der Oberfläche.
    /// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container ();
      this.Size = new System.Drawing.Size( 300, 300 );
      this.Location = new System.Drawing.Point(0, 0);
			this.Text = "CXForm";
      this.KeyPreview = true;

      Exception ex = CXUITheme.SInst.Load();
      if( ex != null )
        CXMessageBox.ShowSysExceptionError( ex );

      this.Font = CXUITheme.Fonts.StandardAppFont;

      CXUITheme.SInst.StandardAppFontChanged += new EventHandler( OnStandardAppFontChanged_Theme );   
		}
    
    /// <summary>
    /// Unter-Maske anzeigen
    /// </summary>
    /// <param name="frm">Anzuzeigende Unter-Maske</param>
    /// <param name="aCallingCtl">Ausloesendes Control</param>
    /// <param name="anAlignmentRect">Rechteck, an dem die Unter-Maske ausgerichtet wird</param>
    /// <param name="initByMouse">Anzeige durch die Maus ausgeloest</param>
    public void ShowSubForm(ICXSubForm frm, ICXSubFormCallControl aCallingCtl, Rectangle anAlignmentRect, bool initByMouse)
    {
      // Closing the previous sub-window first detaches its close handler, so a late close request
      // from it cannot close the new one.
      this.HideOrCloseCurrSubForm();
      this.currSubForm = frm;
      // This handler is removed again in HideOrCloseCurrSubForm, so each shown sub-window is
      // subscribed exactly once.
      this.currSubForm.WantsCloseCallEvent += new EventHandler(OnWantsCloseCall_subForm);
      this.currSubForm.L_Show(aCallingCtl, anAlignmentRect, initByMouse);
    }

    public bool HasCurrentSubForm
    {
      get { return (this.currSubForm != null); }
    }
       
    /// <summary>
    /// Ausgelagerter Teil für die Bearbeitung von Messages, 
    /// der die Anzeige der Fokusmarkierungen regelt.
    /// </summary>
    /// <param name="msg">Message</param>
    /// <returns>False, da in der Nachfolge noch mit dem Code in DefWndProc weitergearbeitet
    /// werden soll.</returns>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
    public bool PreFilterMessage(ref Message msg)
    {
      // Only key-down and mouse-move messages are looked at. Returning false below always lets
      // every message through to normal processing.
      switch(msg.Msg)
      {
        case 256: // Nachricht vom Drücken einer Taste
          // The low 16 bits of WParam carry the virtual key code. For example, Tab gives 9, which
          // matches Keys.Tab.
          Keys key = (Keys) (((int) msg.WParam) & 65535);
          this.HandleKeysFromMsgFilter(key);
          break;

        // Any mouse movement hides the focus markers again, so they are only drawn while the
        // keyboard is being used.
        case 512: // Nachricht von einer Mausbewegung
          CXSystemDesign.DrawFocusMarker = false;
          break;
      }
      return false;
    }

    /// <summary>
    /// Unter-Maske schliessen.
    /// </summary>
    private void HideOrCloseCurrSubForm()
    {
      // The field is cleared before Hide/Close. A close request raised during closing then finds
      // no current sub-window and cannot close the same form twice.
      ICXSubForm frm = this.currSubForm;
      if( frm != null )
      {
        this.currSubForm = null;
        frm.WantsCloseCallEvent -= new EventHandler(OnWantsCloseCall_subForm);
        if( frm.OnlyHideForm )
          frm.Hide();
        else
          frm.Close();
      }
    }
    
    /// <summary>
    /// Liefert bzw. setzt, ob die aktuellen Programm-Preferences gespeichert werden sollen.
    /// Die Formularklasse CXForm schreibt bei true eigene Maßangben (Name, Größe, Ort, Darstellung) raus.
    /// </summary>
    public bool SavePreferences
    {
      get { return this.savePref; }
      set { this.savePref = value; }
    }

    /// <summary>
    /// Zur Liste der States hinzufügen, die vom Hauptprogrammfenster zur Laufzeit
    /// gespeichert werden sollen.
    /// </summary>
    /// <param name="aComp">Der hinzuzufügende States</param>
    public void addStatePersistComp(ICXStatePersistComp aComp)
    {
      // Duplicates are not checked for. A component added twice is restored and saved twice.
      statePersistComps.Add(aComp);
    }

    /// <summary>
    /// Von der Liste der States entfernen, die vom Hauptprogrammfenster zur Laufzeit
    /// gespeichert werden sollen.
    /// </summary>
    /// <param name="aComp">Der zu entfernende States</param>
    public void removeStatePersistComp(ICXStatePersistComp aComp)
    {
      statePersistComps.Remove(aComp);
    }

    /// <summary>
    /// Im Standard wird sichergestellt, daß die Schriftart des Formulars global gültig 
    /// ist. Diese Methode kann in den abgeleiteten Klassen noch um weitere Anpassungen
    /// ergänzt werden. Es sollte unbedingt protected->virtual->override oder public->non-virtual->new
    /// benutzt werden;
    /// </summary>
    public virtual void SyncAppFont()
    {
      // Equals compares font values, so an equal font is not reassigned and causes no extra
      // relayout.
      if( ! this.Font.Equals(CXUITheme.Fonts.StandardAppFont) )
      {
        this.Font = CXUITheme.Fonts.StandardAppFont;
      }
    }

    /// <summary>
    /// Callback beim Speichern der Eigenschaften.
    /// Kann von den von diesem Formular abgeleiteten Klassen überschrieben werden, um
    /// eigene Arbeit beim Speichern zu erledigen.
    /// Beim Speichern des Formulars ist zu beachten, dass die Property-Bag "messed up"
    /// wird, wenn man nach dem Zurücksetzen der Maximierung des Formulars auf Normal z.B.
    /// im Editor Daten schreibt. Dieses Problem kann umgangen werden, wenn man im
    /// reimplementierten saveState-Callback in jedem Fall ganz zum Anfang die
    /// Basisklassenmethode aufruft.
    /// </summary>
    /// <param name="al">Id-Array zum eigenen Zugriff auf den Preference-Automat.</param>
    /// <param name="appPref">Preference-Automat</param>
    protected virtual void saveState(ArrayList al, ICXPropStorage appPref)
    {
    }
    
    /// <summary>
    /// Callback beim Lesen der Eigenschaften.
    /// Kann von den von diesem Formular abgeleiteten Klassen überschrieben werden, um
    /// eigene Arbeit beim Lesen zu erledigen.
    /// </summary>
    /// <param name="al">Id-Array zum eigenen Zugriff auf den Preference-Automat.</param>
    /// <param name="appPref">Preference-Automat</param>
    protected virtual void restoreState(ArrayList al, ICXPropStorage appPref)
    {
    }

    /// <summary>
    /// WICHTIG: Fuer jedes Tastenkurzel kann es nur eine Aktion geben!
    /// </summary>
    /// <param name="aKeyCode">Der vom Windows-System gelieferte akt.
    /// keyCode.</param>
    /// <returns>True = Taste wurde behandelt.</returns>
    protected virtual bool HandleKeysFromMsgFilter(Keys aKeyCode)
    {
      // Only Tab is reported as handled; every other key returns false so that overriding classes
      // can handle it.
      bool doContinue = true;
      switch (aKeyCode)
      {
        case Keys.Tab:
          CXSystemDesign.DrawFocusMarker = true;
          break;
        default:
          doContinue = false;
          break;
      } // switch (aKeyCode)
      return doContinue;
    }
    
    /// <summary>
    /// Passt die übergebenen Positions- und Größendaten für das Formular
    /// so an, daß auf die Bildschirmkapazitäten Rücksicht genommen wird,
    /// die angepassten Daten werden übernommen.
    /// </summary>
    /// <param name="aDestLocation">Gewünschte Position des Maskenrandes in Screen-Koordinaten</param>
    /// <param name="aDestSize">Gewünschte gesamte Fenstergröße in Pixel</param>
    private void FitToScreen(Point aDestLocation, Size aDestSize)
    {
      Point fitLoc = aDestLocation;
      Size fitSize = aDestSize;

      Rectangle winRect = new Rectangle(aDestLocation, aDestSize);
      Screen s = Screen.FromRectangle(winRect);
      Rectangle scrArea = s.WorkingArea;
      // When the window lies inside the working area the size and location are taken unchanged.
      if (    !scrArea.Equals(winRect) 
          ||  !scrArea.Contains(winRect) )
      {
        // Verkleinerung, falls Fenster größer als Bildschirm: 
        fitSize.Width = Math.Min(aDestSize.Width, scrArea.Width);
        fitSize.Height = Math.Min(aDestSize.Height, scrArea.Height);
        // Verschiebung, falls Fenster zu weit seitlich:
        if( !scrArea.IntersectsWith(winRect) )
        {
          // The right and bottom edges count as inside. Only positions fully outside the area jump
          // to the area's left or top edge.
          if( aDestLocation.X < scrArea.X || aDestLocation.X > scrArea.X + scrArea.Width )
            fitLoc.X = scrArea.X;
          if( aDestLocation.Y < scrArea.Y || aDestLocation.Y > scrArea.Y + scrArea.Height )
            fitLoc.Y = scrArea.Y;
        }
        // At least a tenth of the screen width of the window must stay visible. For example, with
        // a working area at X 0 and width 1920, minDiff is 192, so X is at most 1728.
        int minDiff = scrArea.Width / 10;
        // Verschiebung, falls Fenster zu weit rechts:
        fitLoc.X = Math.Min( fitLoc.X, scrArea.Right - minDiff);
        // Verschiebung, falls Fenster zu weit links:
        int diff = fitLoc.X + fitSize.Width - scrArea.Left - minDiff;
        // A negative diff means less than minDiff of the window reaches past the left edge, so the
        // window is shifted right by that amount.
        if( diff < 0 )
          fitLoc.X = fitLoc.X - diff;
        // Verschiebung, falls Fenster zu weit oben:
        fitLoc.Y = Math.Max( fitLoc.Y, scrArea.Top );
        // Verschiebung, falls Fenster zu weit unten:
        fitLoc.Y = Math.Min( fitLoc.Y, scrArea.Bottom - minDiff);
      }
      this.Location = fitLoc;
      this.Size = fitSize;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);

      // With no stored WinState the form opens maximized. Only Maximized is applied; a stored
      // Normal or Minimized leaves the current state.
      FormWindowState prevState = FormWindowState.Normal;
      
      // Load application preferences
      ICXPropStorage appPref = CXWinApplication.CurrentApplication.AppPreferences;      
      ArrayList al = new ArrayList(1);
      // Preferences are keyed by the form's Name, so two forms with the same Name share and
      // overwrite one entry.
      al.Add(this.Name);
      
      Point loc = appPref.getPropertyValue(al, "Location", this.Location);
      Size size = appPref.getPropertyValue(al, "Size", this.Size);
      
      // Location and size are applied before the window state. The normal bounds are then in place
      // before the form is maximized.
      this.FitToScreen(loc, size);

      if( appPref.hasPropertyValue(al, "WinState") )
        prevState = appPref.getPropertyValue(al, "WinState", this.WindowState);
      else
        prevState = FormWindowState.Maximized;

      // Restore state of all States
      foreach(ICXStatePersistComp comp in statePersistComps)
        comp.restoreState(al, appPref);

      restoreState(al, appPref);

      if( prevState == FormWindowState.Maximized)
          this.WindowState = prevState;
      
      // The filter is registered on every load and removed in OnClosing, so the focus-marker
      // handling only runs while the form is open.
      Application.AddMessageFilter(this);
    }

    protected override void OnClosing(CancelEventArgs cea)
    {
      base.OnClosing(cea);
      if( cea.Cancel )
        return;

      Application.RemoveMessageFilter(this);

      // Both the application-wide switch and this form's switch must be on for anything to be
      // written.
      if( CXWinApplication.CurrentApplication.SavePreferences && this.SavePreferences )
      {
        // Save application preferences
        ICXPropStorage appPref = CXWinApplication.CurrentApplication.AppPreferences;

        ArrayList al = new ArrayList(1);
        
        al.Add(this.Name);
        
        // WinState is written before the state is changed below, so a minimized or maximized state
        // is still what gets stored.
        appPref.setPropertyValue(al, "WinState", this.WindowState);
      
        // Minimierung aufheben, bevor die States gespeichert werden.
        if( this.WindowState == FormWindowState.Minimized )
          this.WindowState = FormWindowState.Normal;

        // Save state of all States
        foreach(ICXStatePersistComp comp in statePersistComps)
          comp.saveState(al, appPref);

        saveState(al, appPref);

        // Location and Size are only meaningful in the Normal state, so the form is restored
        // before they are written.
        if( this.WindowState != FormWindowState.Normal )
          this.WindowState = FormWindowState.Normal;

        appPref.setPropertyValue(al, "Location", this.Location);
        appPref.setPropertyValue(al, "Size", this.Size);
      }

      try
      {
        // The theme is saved on every close, even when preferences are not saved. A failure is
        // shown to the user and does not stop the close.
        CXUITheme.SInst.Save();
      }
      catch (Exception e)
      {
        CXMessageBox.ShowSysExceptionError(e);        
      }
    }

    protected override void OnActivated(EventArgs e)
    {
      // Activating the form closes any open sub-window, for example when the user clicks back into
      // the main window.
      this.HideOrCloseCurrSubForm();
      base.OnActivated (e);
    }
      
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);

      // bei alt = keyCode.Menu
      if (e.KeyCode == Keys.Menu)
        CXSystemDesign.DrawFocusMarker = true;  
    }  

    /// <summary>
    /// Schließen des gemeinsamen SplashScreens. Bei Neubelegung der Methode
    /// muss in der überschreibenden OnShown-Methode das base.OnShown()
    /// unbedingt an erster Stelle kommen!
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      // The splash screen is only closed after the base class has raised Shown, so the form is
      // already visible first.
      base.OnShown (e);
      
      CXSplashScreen splashScreen = CXWinApplication.CurrentApplication.SplashScreen;
      if( splashScreen != null && splashScreen.Visible )
        splashScreen.l_Close();
    }
    
    /// <summary>
    /// Handler für Unter-Formulare, die sich schließen müssen,
    /// z.B. bei Fokuswechsel.
    /// </summary>
    private void OnWantsCloseCall_subForm(object sender, EventArgs e)
    {
      this.HideOrCloseCurrSubForm();
    }
   
    /// <summary>
    /// Handler für automatische Anpassung der Anwendungsschriftart
    /// </summary>
    private void OnStandardAppFontChanged_Theme(object sender, EventArgs e)
    {
      this.SyncAppFont();
    }

  #endregion Methoden  
  #endregion Main
  }
  
}
