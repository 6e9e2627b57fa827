namespace Valrozo.TypeLib {
	  /// <summary>
    /// define the sort order
    /// </summary>

    public enum SortOrder { Category, Name }

} // namespace Valrozo.TypeLib
