/*
 * Captures a System.Net.Mime.ContentDisposition into plain fields so it can be binary-serialized,
 * and writes those fields back onto an existing ContentDisposition through CopyTo. Parameters
 * travel through SerializeableCollection.
 */
using System;
using System.Net.Mime;

namespace RFIDCardService.Models.Email.Serialization
{
    [Serializable]
    public class SerializeableContentDisposition
    {
        private DateTime creationDate;
        private string dispositionType;
        private string fileName;
        private bool inline;
        private DateTime modificationDate;
        private SerializeableCollection parameters;
        private DateTime readDate;
        private long size;

        /// <summary>
        /// Takes a snapshot at construction, so later changes to the source are not reflected.
        /// </summary>
        public SerializeableContentDisposition(ContentDisposition contentDisposition)
        {
            creationDate = contentDisposition.CreationDate;
            dispositionType = contentDisposition.DispositionType;
            fileName = contentDisposition.FileName;
            inline = contentDisposition.Inline;
            modificationDate = contentDisposition.ModificationDate;
            // ContentDisposition.Parameters is a StringDictionary, so the StringDictionary
            // overloads are used both here and in CopyTo.
            parameters = new SerializeableCollection(contentDisposition.Parameters);
            readDate = contentDisposition.ReadDate;
            size = contentDisposition.Size;
        }

        /// <summary>
        /// Restores onto an existing instance rather than creating one. Any of the target's
        /// parameters that are not captured here are kept. Dates and size that were never set
        /// (minimum date, size -1) are not written.
        /// </summary>
        public void CopyTo(ContentDisposition contentDisposition)
        {
            if (creationDate != DateTime.MinValue)
            {
                contentDisposition.CreationDate = creationDate;
            }
            // Type, file name and the inline flag have no unset marker, so they are always
            // written.
            contentDisposition.DispositionType = dispositionType;
            contentDisposition.FileName = fileName;
            contentDisposition.Inline = inline;
            if (modificationDate != DateTime.MinValue)
            {
                contentDisposition.ModificationDate = modificationDate;
            }
            if (readDate != DateTime.MinValue)
            {
                contentDisposition.ReadDate = readDate;
            }
            if (size != -1)
            {
                contentDisposition.Size = size;
            }

            // Parameters are applied last, so each captured parameter overwrites any same-named
            // entry already on the target.
            parameters.CopyTo(contentDisposition.Parameters);
        }
    }
}
