/*
 * ToolCollection for a design window in which each design page's tool is the component box type
 * that the page reports. GetGenToolType asks the page through getComponentBoxType and returns null
 * for a null page. getEmptyTool supplies an EmptyCompBox, which is shown while no page tool
 * applies. The control fills its parent, and TWinComponentBox holds a separate CompBox reference
 * that starts null until it is assigned.
 */
using System;
using Valrozo.Ctls.TWin;
using System.ComponentModel;
using System.Windows.Forms;
using Valrozo.Ctls.DesPage.NoneTools;

namespace Valrozo.Ctls.DesPage
{
  public class CompBoxes
      : ToolCollection
  {
    #region CompBoxes STATIC DEFAULT CONST MEMBERS
    #endregion CompBoxes STATIC DEFAULT CONST MEMBERS

    #region BASE STATIC MEMBERS
    #endregion BASE STATIC MEMBERS

    #region CompBoxes STATIC MEMBERS
    #endregion CompBoxes STATIC MEMBERS

    #region CompBoxes STATIC METHODS
    #endregion CompBoxes STATIC METHODS

    #region CompBoxes INSTANCE MEMBERS
    private Ctls.TWin.CompBox tileWinCompBox;
    private System.ComponentModel.IContainer components = null;
    #endregion CompBoxes INSTANCE MEMBERS

    #region CompBoxes INSTANCE EVENT DECLARATIONS
    #endregion

    #region CompBoxes INSTANCE METHODS

    #region PUBLIC METHODS
    /// <summary>
    /// Initialization of CompBoxes.
    /// </summary>
    /// <param name="aDesWin">The design window this collection belongs to.</param>
    public CompBoxes(Design aDesWin)
      : base(aDesWin)
    {
      InitializeComponent();
      L_Init();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    private void L_Init()
    {
      tileWinCompBox = null;
      this.Dock = DockStyle.Fill;
    }
    #endregion PUBLIC METHODS

    #region INTERNAL METHODS
    internal CompBox TWinComponentBox
    {
      get { return tileWinCompBox; }
      set { tileWinCompBox = value; }
    }
    #endregion INTERNAL METHODS
    #region PROTECTED METHODS

    protected override Type GetGenToolType(GenDesPage aDesPage)
    {
      // A null type makes register create no tool for that page.
      if (aDesPage != null)
        return aDesPage.getComponentBoxType();
      else
        return null;
    }
    /// <summary>
    /// The base constructor calls this before the body of this constructor runs. The override may
    /// therefore rely only on state that the base has already set, such as DesignWindow.
    /// </summary>
    protected override Control getEmptyTool()
    {
      return new Ctls.DesPage.NoneTools.EmptyCompBox(this.DesignWindow);
    }
    #endregion PROTECTED METHODS

    #region PRIVATE METHODS
    #endregion PRIVATE METHODS
    #endregion CompBoxes INSTANCE METHODS
  }
}
