/*
 * Carries the ID of a variable control and its new string value to handlers of a value-changed
 * event.
 */
using System;

namespace Valrozo.Ctls.DesPage.VarText.Comp {
  public class ControlValueChangedEventArgs: EventArgs {
    private string m_controlID;
    private string m_value;

    public ControlValueChangedEventArgs( string aControlID, string aValue ) {
      m_controlID = aControlID;
      m_value = aValue;
    }
    public string VarControlID {
      get { return m_controlID; }
    }
    public string Value {
      get { return m_value; }
    }
  }
}
