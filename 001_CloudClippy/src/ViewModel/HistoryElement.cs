/*
 * Models clipboard history entries: an abstract base holds ID, ForeignId and CreatedOn, while file
 * and text subclasses each supply an icon path and a description. HistoryComparer sorts elements
 * newest first.
 */
using System;

namespace CloudClippy.ViewModel
{
    //***********************************************
    public abstract class HistoryElement
    {
       
        public abstract string Description { get; set; }
         public abstract string ImageType { get; }

        public int ID { get; set; }
        public string ForeignId { get; set; }
        public DateTime CreatedOn { get; set; }
    }
    //***********************************************
    class HistoryFileElement : HistoryElement
    {
        string description;

         public override string ImageType
        {
            get
            {
                // Upper-casing makes the extension check case-insensitive, so photo.Jpg gets the
                // image icon; any other name gets the file icon.
                if (Description.ToUpper().EndsWith(".PNG") || Description.ToUpper().EndsWith(".GIF") || Description.ToUpper().EndsWith(".JPG") || Description.ToUpper().EndsWith(".JPEG"))
                    return "../Images/ImageElement.png";
                else
                    return "../Images/FileElement.png";
            }
        }
        public override string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
    }
    //***********************************************
    public class HistoryComparer : System.Collections.Generic.IComparer<HistoryElement>
    {
        /// <summary>
        /// The parameters are named in swapped order, so the result is descending: if the first
        /// argument is older, DateTime.Compare returns positive and it sorts after newer elements.
        /// </summary>
        public int Compare(HistoryElement y, HistoryElement x)
        {
            return System.DateTime.Compare(x.CreatedOn, y.CreatedOn);
        }
    }
    //***********************************************
    class HistoryTextElement : HistoryElement
    {
        string description;

        public override string ImageType
        {
            get
            {
                return "../Images/TextElement.png";
            }
        }
        public int Length { get; set; }
    

        public override string Description
        {
            get
            {
                // The setter keeps the raw text; each read passes it through GeneralHelper
                // together with Length.
                return Utils.GeneralHelper.AttachLengthInfo(Utils.GeneralHelper.GetTrimmedString(this.description), this.Length);
            }
            set
            {
                description = value;
            }
        }

    }


}
