/*
 * An undo/redo record for setting, unsetting or inserting an inset image on an image device. It
 * stores the action type, the original image, the original inset image, and the selection before
 * and after. Undo and Redo switch on the type and restore the matching images and selection
 * through the device. The stored images are owned by this record and disposed in L_Dispose. The
 * device only ever gets fresh clones, so the record can be undone and redone repeatedly.
 */
namespace Valrozo.Ctls.ImageDevice.Memento
{
    using System.Drawing;
    //
    using Valrozo.CYREZA.Ctls.PicturePanel;
    using Valrozo.CYREZA.Undo;
    using Valrozo.CYREZA.Utils;
    using Valrozo.Ctls.TWin;
    /// <summary>
    /// Summary description for InsetImageAction.
    /// </summary>
    public class InsetImageAction : GenImageEdit
    {
        private InsetImageActionType m_actionType;
        //
        private Image m_oriImage;
        private Image m_oriInsetImage;
        //
        private Rectangle m_oldSelection;
        private Rectangle m_newSelection;

        public InsetImageAction(ImageDevice anImgDevice, InsetImageActionDoneEventArgs insImgEa): 
            base ( anImgDevice )
        {
            InitWith(insImgEa);
        }

        /// <summary>
        /// The first record built from these event args takes the images themselves and marks the
        /// args consumed. Any further record clones them instead, so no two records own the same
        /// image objects.
        /// </summary>
        private void InitWith (InsetImageActionDoneEventArgs insImgEa)
        {
            m_actionType = insImgEa.ActionType;
            //
            if (insImgEa.Consumed)
            {
                m_oriImage = CXImageUtil.Clone(insImgEa.OriImage);
                m_oriInsetImage = CXImageUtil.Clone(insImgEa.OriInsetImage);
            }
            else
            {
                m_oriImage = insImgEa.OriImage;
                m_oriInsetImage = insImgEa.OriInsetImage;
                insImgEa.Consumed = true;

            }
            //
            //rectangle copy
            m_oldSelection = insImgEa.OldSelection;
            m_newSelection = insImgEa.NewSelection;
        }


        /// <summary>
        /// Both owned images are disposed whatever the dispose type, before the base class
        /// disposes.
        /// </summary>
        public override void L_Dispose(DisposeType aDisposeType)
        {
            if (m_oriImage != null)
            {
                m_oriImage.Dispose();
                m_oriImage = null;
            }
            //
            if (m_oriInsetImage != null)
            {
                m_oriInsetImage.Dispose();
                m_oriInsetImage = null;
            }
            //
            base.L_Dispose (aDisposeType);
        }

        #region ICXMemento impl

        public override CXMementoDescription Description
        {
            get
            {
                // The description key is "cmdImDevInsImg" followed by the action type's name and
                // "Txt", looked up in the resources.
                string actionType = "cmdImDevInsImg" + m_actionType.ToString() + "Txt";
                string desc = Valrozo.CYREZA.CXResMan.RM.GetString(actionType);
                CXMementoDescription memDesc = new CXMementoDescription(CreationTimeStamp, desc );
                return memDesc;
            }
        }

        public override bool IsSameMementoItem(ICXMemento aMemento)
        {
            //Important! Every MementoItem is a new created object. So we have to use this function
            // to verify, if it's the "SAME"
            if (!base.IsSameMementoItem(aMemento))
                return false;
            //
            InsetImageAction otherMem = aMemento as InsetImageAction;
            // Two records count as the same only if the base check agrees and both are
            // InsetImageActions with the same action type.
            return (otherMem != null && otherMem.m_actionType == m_actionType);
        }

        public override void SetOldStateFrom(ICXMemento aMemento)
        {
        }
        /// <summary>
        /// UnDo the memento.
        /// The Container need to know the MementoGroup and the actual shown group. It was
        /// implemented to have a broader view to all objects
        /// </summary>
        public override object Undo ()
        {
            switch ( m_actionType)
            {
                // Undoing a set cancels the pending inset and then puts the earlier selection
                // back.
                case InsetImageActionType.Set:
                    //
                    ImgDevice.CancelInsertImage();
                    //
                    ImgDevice.CurrentSelection = m_oldSelection;
                    //
                    break;
                // Undoing an unset restores the earlier selection first, then sets a copy of the
                // original inset image again.
                case InsetImageActionType.Unset:
                    ImgDevice.CurrentSelection = m_oldSelection;
                    ImgDevice.SetUnscaledInsetImage ( OriInsetImgCopy, true);
                    break;
                // Undoing an insert puts back a copy of the original image, then the old
                // selection, then a copy of the inset image.
                case InsetImageActionType.Insert:
                    ImgDevice.CurrentImage = OriImgCopy;
                    ImgDevice.CurrentSelection = m_oldSelection;
                    ImgDevice.SetUnscaledInsetImage ( OriInsetImgCopy, true );
                    break;
            }
            return null;
        }

        /// <summary>
        /// Redo the memento.
        /// The Container need to know the MementoGroup and the actual shown group. It was
        /// implemented to have a broader view to all objects
        /// </summary>
        public override object Redo ()
        {
            switch ( m_actionType)
            {
                // Redoing a set applies the new selection and then sets a copy of the original
                // inset image again.
                case InsetImageActionType.Set:
                    ImgDevice.CurrentSelection = m_newSelection;
                    ImgDevice.SetUnscaledInsetImage ( OriInsetImgCopy, true );
                    break;
                // Redoing an unset cancels the inset and then applies the new selection.
                case InsetImageActionType.Unset:
                    ImgDevice.CancelInsertImage();
                    ImgDevice.CurrentSelection = m_newSelection;
                    break;
                // Redoing an insert deselects and then applies the new selection. No stored image
                // is given back here.
                case InsetImageActionType.Insert:
                    ImgDevice.Deselect();
                    ImgDevice.CurrentSelection = m_newSelection;
                    break;
            }
            return null;
        }
        #endregion // ICXMemento

        #region private Image copy

        /// <summary>
        /// Each read returns a new clone, so the stored original is never handed to the device and
        /// stays usable for later undos.
        /// </summary>
        private Image OriImgCopy
        {
            get
            {
                return CXImageUtil.Clone(m_oriImage);
            }
        }

        private Image OriInsetImgCopy
        {
            get
            {
                return CXImageUtil.Clone(m_oriInsetImage);
            }
        }
        #endregion //private
    }
}
