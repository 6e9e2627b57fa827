using System.Drawing;
using System.Windows.Forms;
using Valrozo.CYREZA.Theme;
using Valrozo.CYREZA.Theme.ToolStrip;
using Valrozo.CYREZA.Utils;
using Valrozo.CYREZA.Ctls.TabC;
namespace Valrozo.CYREZA.Ctls.TabC
{
//*******************************************************************************
//*******************************************************************************
//**
//**     CXStnTabControlBoxRenderer
//**
//*******************************************************************************
//*******************************************************************************
/// <summary>
/// El estilo de dibujo de la caja de controles de un CXStnTabControl
/// </summary>
    public class CXStnTabControlBoxRenderer : CXTSDefaultRenderer
    {
//********************************************
//**  Constructor
//****

        internal CXStnTabControlBoxRenderer() 
        { 
        }

//****
//**  FIN de Constructor
//********************************************

//********************************************
//**  Overrides
//****

/// <summary>
/// Determina si se debe realizar redibujado de la caja del boton
/// </summary>
/// <param name="aWinType">Ventana</param>
/// <param name="e">Eventos de dibujado en el boton indicado</param>
        public override bool DoRenderButtonBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e)
        {
            // Returning true without calling the base renderer skips its highlight for idle
            // buttons, so the ToolStrip background and the dimming show through. This applies only
            // when ControlBoxDimmPerc is positive; selected or pressed buttons always go to the
            // base renderer.
            if (!e.Item.Selected && !e.Item.Pressed && CXUITheme.StyledElements.StnTabControlStyle.ControlBoxDimmPerc > 0)
            {
                // los botones no seleccionados no se resaltan. Se deja el fondo al ToolStrip y se le aplica un oscurecido
                return true;
            }
            else
            {
                return base.DoRenderButtonBackground(aWinType, e);
            }
        }

/// <summary>
/// Determina si se debe realizar redibujado del fondo del boton DropDownButton
/// </summary>
/// <param name="aWinType">Ventana</param>
/// <param name="e">Eventos de dibujado en el DropDownButton indicado</param>
        public override bool DoRenderDropDownButtonBackground(CXToolStripWinType aWinType, ToolStripItemRenderEventArgs e) 
        {
            // Same rule as DoRenderButtonBackground, applied to drop-down buttons so both kinds of
            // control-box button look alike when idle.
            if (!e.Item.Selected && !e.Item.Pressed && CXUITheme.StyledElements.StnTabControlStyle.ControlBoxDimmPerc > 0)
            {
                // los botones no seleccionados no se resaltan. Se deja el fondo al ToolStrip y se le aplica un oscurecido
                return true;
            }
            else
            {
                return base.DoRenderDropDownButtonBackground(aWinType, e);
            }
        }

        public override bool DoRenderToolStripBackground(CXToolStripWinType aWinType, ToolStripRenderEventArgs e)
        {
            bool rv = false;
            // Drop-down menus opened from the control box keep the base background; only the box
            // strip itself takes the tab control style.
            if (!(e.ToolStrip is ToolStripDropDown))
            {
                // poner un tono, si se configura
                rv = DrawControlBoxBackground(e.Graphics, e.AffectedBounds);
            }
            // The base renderer paints only when DrawControlBoxBackground drew nothing, meaning
            // the style has an empty colour and visual style None.
            if (!rv)
            {
                rv = base.DoRenderToolStripBackground(aWinType, e);
            }
            return rv;
        }

/// <summary>
/// Gets the group rounded type style.
/// </summary>
/// <param name="aBorderedItemStyle">A bordered item style.</param>
/// <param name="e">The e.</param>
/// <returns></returns>
        protected override CXStyledBordered.CXRoundedType GetGroupRoundedType(CXStyledBordered aBorderedItemStyle, ToolStripItemRenderEventArgs e) 
        {
            // With dimming on, groups are always fully rounded, whatever the bordered item style
            // asks for.
            if (CXUITheme.StyledElements.StnTabControlStyle.ControlBoxDimmPerc > 0)
            {
                return CXStyledBordered.CXRoundedType.All;
            }
            else
            {
                return base.GetGroupRoundedType(aBorderedItemStyle, e);
            }
        }

//****
//**  FIN de Overrides
//********************************************

//********************************************
//**  Funciones
//****

/// <summary>
/// Dibuja el fondo de la caja de controles
/// </summary>
/// <param name="aGrfx">Canvas</param>
/// <param name="aRect">Coordenadas del fondo</param>
/// <returns>Verdadero si se ha dibujado el fondo</returns>
        static public bool DrawControlBoxBackground(Graphics aGrfx, Rectangle aRect) 
        {
            bool rv = false;
            CXStyledArea csty = CXUITheme.StyledElements.StnTabControlStyle.ControlStyle;
            // Nothing is painted only when both colour and visual style are unset; setting either
            // one is enough to paint, with the other filled from defaults.
            if (!(csty.Color.IsEmpty && csty.VisualStyle == CXVisualControlStyle.None))
            {
                rv = true;
                Color color = csty.Color;
                CXVisualControlStyle vstyle = csty.VisualStyle;
                if (color.IsEmpty)
                {
                    color = CXUITheme.Colors.ControlLittleWin;
                }
                if (vstyle == CXVisualControlStyle.None)
                {
                    vstyle = CXVisualControlStyle.Flat;
                }                
                // Non-flat styles are kept only for vertical angles (90 or 270); any other angle
                // falls back to Flat. For example, a gradient at 45 degrees is painted flat.
                if (vstyle != CXVisualControlStyle.Flat && (csty.Angle != 90 && csty.Angle != 270)) 
                {
                    vstyle = CXVisualControlStyle.Flat;
                }
                CXPaintUtil.StyledFillRectangle(aGrfx, vstyle, aRect, color, csty.Percentage, csty.Angle);
            }
            return rv;
        }

//****
//**  FIN de Funciones
//********************************************
    
    
    }
}
