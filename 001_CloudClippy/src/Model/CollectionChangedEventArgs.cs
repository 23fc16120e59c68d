/*
 * Event data that carries a title and a description.
 */
using System;

namespace CloudClippy.Model {
  public class CollectionChangedEventArgs: EventArgs {
    public string Title { get; set; }

    public string Description { get; set; }

  }
}
