/*
 * Table cell renderer for schema data type names such as "xs:string". It sorts the cell value into
 * a category, then shows a translated name for system types and the name without its namespace
 * prefix for others. It paints a 16-pixel category icon in a strip left of the text. The size and
 * client rectangle overrides both reserve that strip, and the cell offers a combo edit button.
 */
using System;
using System.Drawing;
using Valrozo.CYREZA;
using Valrozo.CYREZA.WinAPI;
using Valrozo.CYREZA.Ctls.Table.UI;
using Valrozo.CYREZA.Ctls.Table.UI.Renderer;
using Valrozo.CYREZA.Theme;
using Valrozo.Ctls.Property;
using Valrozo.Model;
using Valrozo.Model.Schema;

namespace Valrozo.TypeLib.XML.Renderer {
	public class  SchemaDataTypeRenderer: DefaultRenderer {
		public const int STN_IMAGE_WIDTH=16;
		public const int STN_IMAGE_BORDER_WIDTH=0;
	
		public const int STN_IMAGETEXT_GAP=4;
		
		/// <summary>
		/// Recomputed from CellValue on each L_SetText and read by GetDataTypeImage when painting,
		/// so the icon reflects the last text update.
		/// </summary>
		private SDTypeCategory m_typeCat;
		

		public  SchemaDataTypeRenderer( Type aReferredType): base( aReferredType) {
			L_Init();
		}
		
		
		public override void L_Dispose() {
			if (!L_IsDisposed) {
				base.L_Dispose();
			}
		}
		
		
		private void L_Init() {
		}
		
		
		public override object Clone() {
			SchemaDataTypeRenderer copy= new SchemaDataTypeRenderer(ReferredType);
			CloneContent( copy);
			return copy;
		}
		
		
		protected override void CloneContent( CXGenCellRenderer aGenCellRend) {
			base.CloneContent( aGenCellRend);
			SchemaDataTypeRenderer typeRend=(SchemaDataTypeRenderer)aGenCellRend;
			// Copies the category so a clone paints the same icon before its own next L_SetText.
			typeRend.m_typeCat=m_typeCat;
		}
		
		
		public override Size L_PreferredSize {
			get {
				Size sz=base.L_PreferredSize;
				// Adds 20 pixels for icon and gap, and keeps the height at least 16 so the icon
				// fits.
				sz.Width+=STN_IMAGE_WIDTH+STN_IMAGETEXT_GAP;
				int imHeight=STN_IMAGE_WIDTH;
				if (imHeight > sz.Height) sz.Height=imHeight;
				return sz;
			}//get
		}//L_PreferredSize
		
		
		
		public override void L_SetText( object aValue) {
			// The category is taken from CellValue, not from aValue, and must be set before
			// choosing how to format the text.
			SetTypeCategory();
			
			string newTxt=null;
			if (m_typeCat==SDTypeCategory.System) newTxt=TranslateDataType( aValue);
			else newTxt=RemoveNameSpacePrefix( aValue);
			
			base.L_SetText( newTxt);
		}//L_SetText
		
		
		protected override Rectangle GetClientRectangle() {
			Rectangle newRect=base.GetClientRectangle();
			int imWdth=STN_IMAGE_WIDTH+STN_IMAGETEXT_GAP;
			// A 100-pixel cell yields an 80-pixel text area starting 20 pixels to the right.
			newRect.Width-=imWdth;
			newRect.Offset( imWdth, 0);
			return newRect;
		}
		
		
		public override void L_Prepare( CXTableView aTableView, int aRowIndex, int aColumnIndex, bool isHotCell) {
		    base.L_Prepare( aTableView, aRowIndex, aColumnIndex, isHotCell);
		}
		
		
		///
		// get the editing buttons (if exist)
		//
		protected  override EditButtonType GetButtonType() {
			return EditButtonType.Combo;
		}
		
		
		#region more	
		private void SetTypeCategory() {
			object value=this.CellValue;
			SDTypeCategory cat=SDTypeCategory.None;
			if (value!=null) {
				string valStr=value.ToString();
				int nsIndex=valStr.IndexOf(':');
				if (nsIndex>=0) {
					string namespaceDef=valStr.Substring(0,nsIndex);
					if (namespaceDef.Length>0) {
						// Only the "xs" and "ldsc" prefixes can give a category; any other prefix,
						// or no colon at all, leaves None, so no icon is drawn.
						switch(namespaceDef) {
							case "xs":
								cat=SDTypeCategory.System;
								break;
							case "ldsc":
								if (nsIndex+1<valStr.Length) {
									string typeName=valStr.Substring(nsIndex+1);
								
									// "ldsc:cdt_..." names count as system types. Other ldsc names
									// are looked up in the schema of the table's current
									// component, as global simple types first and then as complex
									// types. For example, "ldsc:Address" found only as a complex
									// type gives GComplex.
									if (typeName.StartsWith("cdt_")) cat=SDTypeCategory.System;
									else {
										//check for global schema component
										MemberSpecTableModel mstTM=this.TableView.TableModel as MemberSpecTableModel;
										if (mstTM!=null) {
											GenSchemaCmp currSchemaCmp=mstTM.CurrentComponent as GenSchemaCmp;
											if (currSchemaCmp!=null) {
												SchemaFile currSchema=currSchemaCmp.GetSchemaComponent() as SchemaFile;
												if (currSchema!=null) {
													GenSchemaCmp refCmp=currSchema.GetNamedGlobalSchemaComponent( typeName,SchemaCmpType.SimpleType);
													if (refCmp==null) {
														refCmp=currSchema.GetNamedGlobalSchemaComponent( typeName,SchemaCmpType.ComplexType);
														if (refCmp!=null) cat=SDTypeCategory.GComplex;
													}
													else {
														cat=SDTypeCategory.GSimple;
													}
												}
											}
										}
										
									}
								}
								
								break;
							}
					}//if namespaceDef not empty string
				}
			}
			m_typeCat=cat;
		}//SetTypeCategory
		
		
		
		private string TranslateDataType( object aValue) {
			string newTxt=null;
			if (aValue!=null) {
				newTxt=aValue.ToString();
				MemberSpecTableModel mstTM=this.TableView.TableModel as MemberSpecTableModel;
				if (mstTM!=null) {
					// An empty or missing translation keeps the raw text, such as "xs:string".
					string translation=mstTM.CurrentComponent.XMLSchema.Translator.GetTranslation(newTxt);
					if (!string.IsNullOrEmpty(translation)) newTxt=translation;
				}
			}
			return newTxt;
		}
		
		
		private string RemoveNameSpacePrefix( object aValue) {
			string newTxt=null;
			if (aValue!=null) {
				newTxt=aValue.ToString();
				int nsIndex=newTxt.IndexOf(':');
				// Strips everything up to the first colon: "a:b" gives "b", and "a:" gives null.
				if (nsIndex>=0) {
					string namespaceDef=newTxt.Substring(0,nsIndex);
					if (nsIndex+1<newTxt.Length) newTxt=newTxt.Substring(nsIndex+1);
					else newTxt=null;
				}
			}
			return newTxt;
		}
		#endregion
		
		
		#region paint

		
		private Image GetDataTypeImage() {
			Image anImage=null;
			string imageName=null;
			switch (m_typeCat) {
				case SDTypeCategory.System:
					imageName="imIcoCX#it#";
					break;
				case SDTypeCategory.GSimple:
					imageName="imIcoSchSimpleType#it#";
					break;
				case SDTypeCategory.GComplex:
					imageName="imIcoSchComplType#it#";
					break;
			}
			if (!string.IsNullOrEmpty(imageName)) anImage=CXSystemDesign.GetStandardSizeImage( imageName);
			return anImage;
		}//GetDataTypeImage()
		
		
		protected override void L_PaintContent(Graphics aGrfx, Rectangle aRect) {
			base.L_PaintContent (aGrfx, aRect);
			Image dataTypeImage=GetDataTypeImage();
			if (dataTypeImage!=null) {
				// Centres the icon vertically; the division is integer, so a 21-pixel row with a
				// 16-pixel icon gives an offset of 2.
				int imTop=aRect.Top+(int)Math.Ceiling((double)((aRect.Height-dataTypeImage.Height)/2));
				// Places the icon 20 pixels left of aRect, in the strip reserved by the size and
				// client rectangle overrides.
				Rectangle imRect=new Rectangle(aRect.Left-STN_IMAGE_WIDTH-STN_IMAGETEXT_GAP,
												imTop,
												dataTypeImage.Width,
												dataTypeImage.Height);
				aGrfx.DrawImage( dataTypeImage, imRect);
			}
		}//L_PaintContent
		
		#endregion
		
		
		public enum SDTypeCategory {None, System, GComplex, GSimple}
	}
}
