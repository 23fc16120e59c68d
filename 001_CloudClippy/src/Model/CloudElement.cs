/*
 * Base type for clip items read from server XML. Url joins the server URL and Id, and the creation
 * time travels in XML as a formatted string.
 */
using System;

namespace CloudClippy.Model {
  [System.Serializable()]
  public abstract class CloudElement {
    private String id;

    public String Id {
      get { return id; }
      set { id = value; }
    }

    [System.Xml.Serialization.XmlIgnore]
    public String Url {
      get { return string.Format("{0}{1}", ServerConnection.Instance.ServerUrl, this.Id); }
    }

    [System.Xml.Serialization.XmlIgnore]
    public DateTime CreatedOn { get; set; }

    #region xml
    /// <summary>
    /// This property is only used for serialization. Please use <c>CreatedOn</c> instead.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Xml.Serialization.XmlElement("CreatedOn")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public string CreatedOnString {
      // Written as 'yyyy-MM-dd HH:mm:ss' in 24-hour time; the setter uses DateTime.Parse, which
      // follows the current culture.
      get { return this.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss"); }
      set { this.CreatedOn = DateTime.Parse(value); }
    }
    #endregion
  }
}
