/*
 * Six command kinds for links and files in the type editor.
 */
namespace Valrozo.TypeLib.XML.TypeEditor {
  public enum CxLinkCmdType { LnkCreate, LnkCrCp, LnkDel, FileDel, Move, CpToProj }

} // namespace Valrozo.TypeLib.XML.TypeEditor 
