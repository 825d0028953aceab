/*
 * Captures a LinkedResource's content id, link, content type and transfer encoding, plus a full
 * in-memory copy of its content, so the resource can be rebuilt after the original is gone. The
 * constructor rewinds the source stream and copies it into a MemoryStream. GetLinkedResource wraps
 * that same buffered stream in a new LinkedResource. Dispose releases the buffered stream.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Diagnostics.CodeAnalysis;

namespace RFIDCardService.Models.Email.Serialization
{
    /// <summary>
    /// Copy of a LinkedResource with its content buffered in memory, rebuilt with
    /// GetLinkedResource.
    /// </summary>
    [Serializable]
    public class SerializeableLinkedResource : IDisposable
    {
        bool disposed;
        private string contentId;
        private Uri contentLink;
        private Stream contentStream;
        private SerializeableContentType contentType;
        private TransferEncoding transferEncoding;        

        public SerializeableLinkedResource(LinkedResource linkedResource)
        {
            this.contentId = linkedResource.ContentId;
            this.contentLink = linkedResource.ContentLink;
            this.contentType = new SerializeableContentType(linkedResource.ContentType);
            this.transferEncoding = linkedResource.TransferEncoding;

            // Setting Position needs a seekable source stream; a resource without a stream leaves
            // contentStream null.
            if (linkedResource.ContentStream != null)
            {
                // The whole content is copied from its start, whatever the stream's position.
                linkedResource.ContentStream.Position = 0;
                this.contentStream = new MemoryStream();
                linkedResource.ContentStream.CopyTo(this.contentStream);
                // Rewound so the first reader of a rebuilt resource starts at byte zero rather
                // than at the end left by CopyTo.
                this.contentStream.Position = 0;
            }
        }

        ~SerializeableLinkedResource()
        {
            // From the finalizer, disposing is false, so only the flag is set and the managed
            // stream is left to its own finalization.
            Dispose(false);
        }

        /// <summary>
        /// The returned resource shares this object's stream, so disposing this object leaves that
        /// resource without readable content.
        /// </summary>
        public LinkedResource GetLinkedResource()
        {
            return new LinkedResource(this.contentStream)
            {
                ContentId = this.contentId,
                ContentLink = this.contentLink,
                ContentType = this.contentType.GetContentType(),
                TransferEncoding = this.transferEncoding,
            };
        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "contentStream")]
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.contentStream?.Dispose();
                    // Together with the disposed flag, this makes any repeated Dispose call do
                    // nothing.
                    this.contentStream = null;
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Once disposed, the finalizer would only repeat finished work, so it is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
