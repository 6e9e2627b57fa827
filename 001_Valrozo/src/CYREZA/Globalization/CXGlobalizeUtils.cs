using System;
using System.Collections;
using System.Globalization;

namespace Valrozo.CYREZA.Globalization
{
  ///<summary>
  ///Stellt typsichere Collections für einige System.Globalization Typen zur Verfügung.
  ///</summary>
  public sealed class CXGlobalizeUtils
  {
    /// <summary>
    /// The class holds only static helpers, so the private constructor keeps it from being
    /// instantiated.
    /// </summary>
    private CXGlobalizeUtils()
    {
    }


    /// <summary>
    /// Returns every culture the framework knows, neutral and specific, sorted by display name with
    /// specific cultures moved under their language where possible.
    /// </summary>
    public static CultureInfo[] GetAllCultures()
    {
      CultureInfo[] vCInfoList = CultureInfo.GetCultures(CultureTypes.AllCultures);
      return SortCultures(vCInfoList);
      }

      ///<summary>
    ///Sortiert die Kulturen aufsteigend nach den Anzeigenamen
    ///</summary>
    public static CultureInfo[] SortCultures(CultureInfo[] aCInfoList)
    {
      // Copies into an ArrayList so entries can be removed and reordered; any non-CultureInfo
      // entries, such as nulls, are dropped so the comparer's cast cannot fail.
      ArrayList vCList = new ArrayList(aCInfoList);
      for (int i = vCList.Count-1; i >= 0; i--)
      {
        if (!(vCList[i] is CultureInfo))
          vCList.RemoveAt(i);
      }      

      // The display-name sort must run first: the region placement below relies on each neutral
      // culture already standing in its alphabetical slot.
      vCList.Sort(new CultureDisplayNameComparer());
      
      AssignRegionsToLangs(vCList);      
      
      // An empty input gives an empty array.
      return (CultureInfo[])vCList.ToArray(typeof(CultureInfo));
    }

    ///<summary>
    ///Ordnet jeder benutzten Sprach-Kultur im angegebenen Kulturinfo-Array soweit möglich jeweils eine Region zu.
    ///Die Zuordnung wird dann vorgenommen, wenn eine Region existiert, die nicht als benutzte Sprache verwendet wird.
    ///Da dieses Verhalten gilt, unabhängig davon, ob kulturabhängig der gleiche Wert ermittelt wird, können neutrale
    ///Sprachkulturen auch als Region ausgewählt werden.
    ///</summary>
    private static void AssignRegionsToLangs(ArrayList aCInfoList)
    {
      // Iterates over a snapshot because the loop removes and reinserts entries in the live list,
      // which would otherwise shift indexes under the loop.
      ArrayList vCSrcInfoList = (ArrayList)aCInfoList.Clone();
      CultureInfo vNeutralConsumedCInfo = null;
      bool vIsLangCInfoConsumed = false;
      for (int i=0; i < vCSrcInfoList.Count; i++)
      {
        CultureInfo vCInfo = vCSrcInfoList[i] as CultureInfo;

        // A neutral culture opens a new language block; cultures that follow it are checked
        // against it as their parent.
        if (vCInfo.IsNeutralCulture)
        {
          vNeutralConsumedCInfo = vCInfo;
          vIsLangCInfoConsumed = false;
        }
        else
        {
          CultureInfo vParentCInfo = vCInfo.Parent;

          //Convention: Im Moment noch IVL-Sonderbehandlung, die mal allgemein 
          //gelöst werden sollte. Eine nachfolgende Region, wird von Development
          //Studio nicht einer Sprache mit einer IVL-Abkürzung zugewiesen.
          if (vParentCInfo.ThreeLetterISOLanguageName == "IVL")
          {
            // Marks the current language as consumed so the next specific culture of that language
            // is moved as well.
            vIsLangCInfoConsumed = true;
          }
          else if (vNeutralConsumedCInfo != null)
          {
            //Convention: Zuvor muss eine neutrale Sprachkultur aufgetreten sein, die nicht als
            //Region noch einmal aufgetreten ist.
            if (!vParentCInfo.Equals(vNeutralConsumedCInfo) || vIsLangCInfoConsumed)
            {
              // Searches the live list for the parent neutral culture, then for the first
              // following entry that is neither its child nor specific; the culture is inserted
              // just before that entry, at the end of the parent's block.
              CultureInfo vToBePlacedAbove = null;
              for (int j=0; j < aCInfoList.Count; j++)
              {
                CultureInfo vCInfo2 = aCInfoList[j] as CultureInfo;

                if (vToBePlacedAbove == null)
                {
                  if (vCInfo2.IsNeutralCulture && vCInfo2.Equals(vParentCInfo))
                  {
                    vToBePlacedAbove = vCInfo2;
                  }
                }
                else
                {
                  if (vCInfo2.IsNeutralCulture ||
                    !vCInfo2.Parent.Equals(vToBePlacedAbove))
                  {
                    // Removes before looking up the index so the insert position reflects the list
                    // without the moved culture.
                    aCInfoList.Remove(vCInfo);
                    int vVCInfoInsertIdx = aCInfoList.IndexOf(vCInfo2);
                    aCInfoList.Insert(vVCInfoInsertIdx, vCInfo);
                    // If no such entry follows the parent, the culture stays where it was.
                    break;
                  }
                }
              }
            }
          }
        }
      }
    }

    ///<summary>
    ///Vergleicht zwei CultureInfo, wie in ihrem DisplayName-Attribut hinterlegt ist.
    ///</summary>
    private class CultureDisplayNameComparer : IComparer
    {
      public CultureDisplayNameComparer()
      {
      }

      public int Compare(object a, object b)
      {
        // Uses a culture-sensitive string comparison of the display names, so the order depends on
        // the current UI culture.
        return ((CultureInfo)a).DisplayName.CompareTo(((CultureInfo)b).DisplayName);
      }
    }
  }


}
