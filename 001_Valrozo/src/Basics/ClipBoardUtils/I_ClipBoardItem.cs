namespace Valrozo.Basics.ClipBoardUtils
{
	/// <summary>
	/// Contract for items held on the clipboard.
	/// </summary>
	public interface I_ClipBoardItem
	{
		void L_Dispose();
		string GetShortDescription();
		/// <summary>
		/// Create a new object that is a deep copy of this instance.
		/// </summary>
		I_ClipBoardItem GetDeepCopy();
	}
}
