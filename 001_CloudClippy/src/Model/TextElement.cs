/*
 * Text clip item: the Content getter Base64-decodes the stored value, but its setter stores the
 * value as given.
 */
using CloudClippy.Utils;

namespace CloudClippy.Model {

  [System.Serializable()]
  public class TextElement: CloudElement {
    private string content_base64;

    public string Content {
      get { return Base64Helper.DecodeFrom64(content_base64); }
      set { content_base64 = value; }
    }

    public int Length { get; set; }
  }
}
