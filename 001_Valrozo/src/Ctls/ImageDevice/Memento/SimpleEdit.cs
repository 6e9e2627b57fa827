/*
 * Undo entry for a rotate or flip on an image device, which may stand for several repeats of the
 * same command. SetOldStateFrom folds the count of another matching entry into this one. Undo then
 * performs the inverse command that many times, and Redo repeats the command that many times.
 * Description builds its text from a resource key derived from the command type.
 */
using System;
using System.Text;

using Valrozo.CYREZA;
using Valrozo.CYREZA.Undo;
using Valrozo.CYREZA.Utils;
using Valrozo.Ctls;
using Valrozo.Ctls.TWin;
using Valrozo.Ctls.ImageDevice.Cmd;

namespace Valrozo.Ctls.ImageDevice.Memento {
  public class SimpleEdit:GenImageEdit {

    private CmdType m_cmdType;

    /// <summary>
    /// Number of times the command was applied; it starts at 1 and grows when matching entries are
    /// merged.
    /// </summary>
    private int m_count = 1;

    public SimpleEdit(Valrozo.Ctls.TWin.ImageDevice anImgDevice, CmdType aCmdType) : base(anImgDevice) {

      m_cmdType           = aCmdType;
    }

    public override void L_Dispose(DisposeType aDisposeType) {

      base.L_Dispose(aDisposeType);
    }

    public override CXMementoDescription Description {
      get {

        // For CmdType.RotLeft the key becomes "cmdImDevRotLeftTxt".
        string resKey = "cmdImDev" + m_cmdType.ToString() + "Txt";

        string itemText = CXResMan.RM.GetString(resKey);

        // Strips the ampersands that mark menu access keys, so the list shows plain text.
        itemText = itemText.Replace("&", "");

        CXMementoDescription descripTitles = new CXMementoDescription(CreationTimeStamp, itemText);

        return descripTitles;
      }
    }

    public override bool IsSameMementoItem(ICXMemento aMemento) {
      
      if(!base.IsSameMementoItem(aMemento)) {
        return false;
      }

      SimpleEdit typedEditItem = aMemento as SimpleEdit;

      return typedEditItem != null && typedEditItem.m_cmdType == m_cmdType;
    }

    public override void SetOldStateFrom(ICXMemento aMemento) {

      SimpleEdit typedEditItem = aMemento as SimpleEdit;
      // Merging needs the same command type and a different entry; for example, a count of 1
      // merged with an entry of count 2 gives 3.
      if (typedEditItem != null && typedEditItem != this && typedEditItem.m_cmdType == m_cmdType) {
        m_count += typedEditItem.m_count;
      }
    }
    
    public override object Undo() {

      // With m_count 3 and RotRight, this rotates left three times.
      for (int i = 0; i < m_count; i++)
      switch (m_cmdType) {

        // Rotations undo with the opposite direction, flips undo with themselves, and any other
        // command type is left untouched.
        case CmdType.RotRight:
          ImgDevice.Perform(CmdType.RotLeft);
          break;
        case CmdType.RotLeft:
          ImgDevice.Perform(CmdType.RotRight);
          break;
        case CmdType.HorFlip:
          ImgDevice.Perform(CmdType.HorFlip);
          break;
        case CmdType.VerFlip:
          ImgDevice.Perform(CmdType.VerFlip);
          break;
      }

      return null;
    }

    public override object Redo() {
      for (int i = 0; i < m_count; i++) {
        ImgDevice.Perform(m_cmdType);
      }
      return null;
    }
  }
}
