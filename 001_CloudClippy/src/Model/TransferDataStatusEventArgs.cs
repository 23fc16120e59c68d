/*
 * Read-only progress event data: bytes transferred so far and the total expected, used for both
 * uploads and downloads.
 */
using System;

namespace CloudClippy.Model {
  public class TransferDataStatusEventArgs : EventArgs {

    private long bytesReceived;

    public long BytesReceived {
      get { return bytesReceived; }
    }

    private long totalBytesToReceive;

    public long TotalBytesToReceive {
      get { return totalBytesToReceive; }
    }

    public TransferDataStatusEventArgs(long bytesReceived, long totalBytesToReceive){
      this.bytesReceived = bytesReceived;
      this.totalBytesToReceive = totalBytesToReceive;
    }

  }
}
