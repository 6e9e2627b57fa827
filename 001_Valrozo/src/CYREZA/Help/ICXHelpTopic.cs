/*
 * Declares a help topic identified by HelpID that supplies its title, description and URL.
 */
using System;

namespace Valrozo.CYREZA.Help
{
	public interface ICXHelpTopic
	{
  
		//	Properties
		#region Properties
    String HelpID{ get;}
    #endregion
		//	Methods
		#region Methods    
    String GetTitle();
		String GetDescription();
		String GetUrl();    
		#endregion
	}
}
