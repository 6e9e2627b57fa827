namespace Valrozo.CYREZA.XML.Filter {
  /// <summary>
  /// interface for a part of a search expression that builds its xpath query
  /// </summary>
  public interface ICXSearchExprPart {

    string ExprType { get; }
    /// <summary>
    /// Receives the expression built so far and returns it extended by this part.
    /// </summary>
    string BuildXPExpr(string anXPExpr, bool caseSens);
    string CanBeFirstPart();
    string CanBeLastPart();
    /// <summary>
    /// A string return lets the part explain why it cannot follow, rather than a bare yes or no.
    /// </summary>
    string CanFollow(ICXSearchExprPart aSearchPart);

  }//interface ICXSearchExprPart 
}//namespace Valrozo.CYREZA.XML.Filter               
