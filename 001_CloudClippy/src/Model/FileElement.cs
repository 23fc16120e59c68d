/*
 * File clip item that adds its byte size and filename.
 */
namespace CloudClippy.Model {
  [System.Serializable()]
  public class FileElement : CloudElement {
    public long Size { get; set; }

    public string Filename { get; set; }
  }
}
