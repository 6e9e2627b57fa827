namespace Valrozo.CYREZA.Globalization
{
	/// <summary>
	/// ICXTranslator declares the methods and properties which are required to get translated texts for a specific language.
	/// </summary>
	public interface ICXTranslator
	{
		//	Methods
		#region Methods		
		ICXTranslator CloneTranslator();
		/// <summary>
		/// L_SafeDispose is a second dispose path next to L_Dispose. Which one applies depends on
		/// the implementer.
		/// </summary>
		void L_Dispose();
		void L_SafeDispose();
    /// <summary>
    /// Looks up the text for a translation ID.
    /// </summary>
    string GetTranslation(string aTranslID);	
    void FireEntryValueChanged(CXDictEntryValueChangedEventArgs aDea);
    #endregion
	}
}
