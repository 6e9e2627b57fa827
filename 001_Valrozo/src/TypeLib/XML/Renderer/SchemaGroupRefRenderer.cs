/*
 * Renders schema group references with any namespace prefix removed and requests a combo-type edit
 * button. L_SetText strips the text up to and including the first colon before passing it to the
 * base renderer. Clone builds a new renderer for the same referred type.
 */
using System;

namespace Valrozo.TypeLib.XML.Renderer
{
	/// <summary>
	/// Renderer for type SchemaGroup
	/// </summary>
	public class SchemaGroupRefRenderer : DefaultRenderer
	{
		public SchemaGroupRefRenderer(Type aReferredType) :base(aReferredType)
		{
			L_Init();
		} //SchemaGroupRefRenderer

        /// <summary>
        /// the dispose method
        /// </summary>
        public override void L_Dispose()
        {
            if(!L_IsDisposed)
            {
                //base call
                base.L_Dispose();
            }
        } //L_Dispose

		private void L_Init() 
        {
        } //L_Init
		
		public override object Clone()
        {
			SchemaGroupRefRenderer cloneObj = 
                new SchemaGroupRefRenderer(ReferredType);

            //set clone-content
			CloneContent(cloneObj);

            //return clone
            return cloneObj;
        } //Clone

		public override void L_SetText(object aValue)
        {
            string textToSet = HideNameSpacePrefix(aValue);

            base.L_SetText(textToSet);
        }

        protected override EditButtonType GetButtonType() {
            return EditButtonType.Combo;
        }

        private string HideNameSpacePrefix(object aValue) {
            string stringVal = null;
            if(aValue != null) {

                stringVal = aValue.ToString();
                // Only the first colon counts: "xs:a:b" gives "a:b", "tns:group" gives "group", a
                // value without a colon passes through unchanged, and null stays null.
                int pos = stringVal.IndexOf(':');
                if(pos >= 0) {
                    stringVal = stringVal.Substring(pos+1);
                }
            }

            return stringVal;
        }
	} //SchemaGroupRefRenderer
}
