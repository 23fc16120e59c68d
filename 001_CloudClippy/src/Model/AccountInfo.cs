/*
 * Holds an account's quotas and usage in a form XmlSerializer can read and write. Each value lives
 * in a typed property marked XmlIgnore, and a string companion property carries it in and out of
 * XML under the element name. The companions are hidden from designers, IntelliSense and the
 * debugger, so code works with the typed properties only. When XML is read, the companions'
 * setters parse the text into the typed values. Numeric values fall back to 0 on bad text, while
 * the date throws.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace CloudClippy.Model
{
  [Serializable]
  public class AccountInfo
  {
    /// <summary>
    /// Kept out of the XML so that CreatedOnString controls the text format of the date.
    /// </summary>
    [XmlIgnore]
    public DateTime CreatedOn { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("CreatedOn")]
    public String CreatedOnString
    {
      // Writes second precision only, so milliseconds and DateTime.Kind are lost on a round trip.
      get { return CreatedOn.ToString("yyyy-MM-dd HH:mm:ss"); }
      // DateTime.Parse follows the current culture and throws FormatException on empty or
      // malformed text, unlike the numeric setters below.
      set { CreatedOn = DateTime.Parse(value); }
    }

    [XmlIgnore]
    public bool IsPremium { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("IsPremium")]
    public String IsPremiumString
    {
      // Written as "1" for true and "0" for false rather than as an XML boolean.
      get { return (IsPremium ? 1 : 0).ToString(); }
      // Only the exact text "0" reads as false; any other value, including "false", "" or "no",
      // reads as true.
      set { IsPremium = (value == "0" ? 0 : 1) == 0 ? false : true; }
    }

    [XmlIgnore]
    public int ElementCountLimitPremium { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("ElementCountLimitPremium")]
    public String ElementCountLimitPremiumString
    {
      get { return ElementCountLimitPremium.ToString(); }
      // TryParse leaves result at 0 when parsing fails, so text such as "abc", an empty element or
      // an out-of-range value like "3000000000" stores 0 without throwing. The other int setters
      // below behave the same way.
      set { int.TryParse(value, out int result); ElementCountLimitPremium = result; }
    }

    [XmlIgnore]
    public int ElementCountLimit { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("ElementCountLimit")]
    public String ElementCountLimitString
    {
      get { return ElementCountLimit.ToString(); }
      set { int.TryParse(value, out int result); ElementCountLimit = result; }
    }

    [XmlIgnore]
    public int SavedElements { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("SavedElements")]
    public String SavedElementsString
    {
      get { return SavedElements.ToString(); }
      set { int.TryParse(value, out int result); SavedElements = result; }
    }

    [XmlIgnore]
    public long FilesizeLimit { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("FilesizeLimit")]
    public String FilesizeLimitString
    {
      get { return FilesizeLimit.ToString(); }
      // The sizes are long, so values beyond the int range survive. Failed parses again store 0.
      set { long.TryParse(value, out long result); FilesizeLimit = result; }
    }

    [XmlIgnore]
    public long FilesizeLimitPremium { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("FilesizeLimitPremium")]
    public String FilesizeLimitPremiumString
    {
      get { return FilesizeLimitPremium.ToString(); }
      set { long.TryParse(value, out long result); FilesizeLimitPremium = result; }
    }

    [XmlIgnore]
    public int TextlengthLimit { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("TextlengthLimit")]
    public String TextlengthLimitString
    {
      get { return TextlengthLimit.ToString(); }
      set { int.TryParse(value, out int result); TextlengthLimit = result; }
    }

    [XmlIgnore]
    public int TextlengthLimitPremium { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("TextlengthLimitPremium")]
    public String TextlengthLimitPremiumString
    {
      get { return TextlengthLimitPremium.ToString(); }
      set { int.TryParse(value, out int result); TextlengthLimitPremium = result; }
    }

    [XmlIgnore]
    public long SpaceLimit { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("SpaceLimit")]
    public String SpaceLimitString
    {
      get { return SpaceLimit.ToString(); }
      set { long.TryParse(value, out long result); SpaceLimit = result; }
    }

    [XmlIgnore]
    public long SpaceLimitPremium { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("SpaceLimitPremium")]
    public String SpaceLimitPremiumString
    {
      get { return SpaceLimitPremium.ToString(); }
      set { long.TryParse(value, out long result); SpaceLimitPremium = result; }
    }

    [XmlIgnore]
    public long UsedSpace { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("UsedSpace")]
    public String UsedSpaceString
    {
      get { return UsedSpace.ToString(); }
      set { long.TryParse(value, out long result); UsedSpace = result; }
    }

    /// <summary>
    /// Computed from the non-premium SpaceLimit whatever IsPremium says, and it goes negative when
    /// usage exceeds the limit: 100 - 120 gives -20. It has no setter, so XmlSerializer does not
    /// write it.
    /// </summary>
    public long FreeSpace => SpaceLimit - UsedSpace;

    [XmlIgnore]
    public int DownloadLimit { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("DownloadLimit")]
    public String DownloadLimitString
    {
      get { return DownloadLimit.ToString(); }
      set { int.TryParse(value, out int result); DownloadLimit = result; }
    }

    [XmlIgnore]
    public int DownloadLimitPremium { get; set; }

    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [XmlElement("DownloadLimitPremium")]
    public String DownloadLimitPremiumString
    {
      get { return DownloadLimitPremium.ToString(); }
      set { int.TryParse(value, out int result); DownloadLimitPremium = result; }
    }
  }
}
